/*
 * Turns image files under persistentDataPath into sprites, with an optional per-path cache and a
 * running byte count.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SylaRiaFramework
{
    public static class Util
    {
        public static Vector2 center = new Vector2(0.5f, 0.5f);
        public static long texAmountSize;
        static Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();

        /// <summary>
        /// A sprite of the image at persistentDataPath/path, or null while the file is missing.
        /// </summary>
        public static Sprite GetSprite(string path, Vector2 pivot, bool isCache)
        {
            Sprite sprite;
            // A cached path returns its sprite without reading the file again, even if the file
            // has since been deleted.
            if (cache.TryGetValue(path, out sprite)) return sprite;
            string file = Application.persistentDataPath + "/" + path;
            if (!File.Exists(file)) return null;
            byte[] bytes = File.ReadAllBytes(file);
            // Adds bytes on every uncached read, so with isCache false the same file adds its size
            // on each call.
            texAmountSize += bytes.Length;
            Texture2D tex = new Texture2D(2, 2);
            tex.LoadImage(bytes);
            sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), pivot);
            if (isCache) cache[path] = sprite;
            return sprite;
        }
    }
}
