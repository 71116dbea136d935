// Stand-in for the Unity engine (not Unity itself): the application, saved preferences, bundled
// resources, textures and downloads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The PERSISTENT_DATA_PATH setting, else a folder in the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".idle-battle");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only prints the URL; Unity hands it to the platform to open, typically in the browser.
        /// </summary>
        public static void OpenURL(string url) { System.Console.WriteLine("OpenURL: " + url); }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
    }

    /// <summary>Preferences kept in a file in the persistent folder, written on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                string file = FilePath;
                if (loadedFrom == file) return values;
                loadedFrom = file;
                values = new Dictionary<string, string>();
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() { File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value)); }
    }

    /// <summary>Reads the folder Resources beside the built game: .txt gives a TextAsset, .png a Sprite,
    /// a .prefab file a blank GameObject named after it.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".txt")) return new TextAsset(File.ReadAllText(file + ".txt")) { name = name };
            if (File.Exists(file + ".png"))
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(File.ReadAllBytes(file + ".png"));
                return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            if (File.Exists(file + ".prefab")) return new GameObject(name, true);
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Takes the size from PNG data; false for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47 };
            // Only the width and height are read from the PNG header and no pixels are decoded,
            // whereas Unity's LoadImage decodes PNG or JPG data into the texture.
            if (data == null || data.Length < 24 || !data.Take(4).SequenceEqual(signature)) return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture.name };
        }
    }

    /// <summary>A download over file:// or http://, finished when it is made; error is null on success.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        public byte[] bytes { get; } = new byte[0];
        public string error { get; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public WWW(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile) { bytes = File.ReadAllBytes(uri.LocalPath); return; }
                // The request blocks until the whole body has been read, unlike Unity's WWW, which
                // downloads in the background and sets isDone once it has finished.
                using (HttpResponseMessage response = http.Send(new HttpRequestMessage(HttpMethod.Get, uri)))
                {
                    if (!response.IsSuccessStatusCode) { error = (int)response.StatusCode + " " + response.ReasonPhrase; return; }
                    bytes = response.Content.ReadAsByteArrayAsync().Result;
                }
            }
            catch (Exception e) { error = e.Message; }
        }

        public void Dispose() { }
    }
}
