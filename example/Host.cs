using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: loads the Loading scene, steps frames at 1/30 s and takes typed commands.
/// </summary>
public static class Host
{
    public const float FrameTime = 1f / 30;

    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("Loading");
        Engine.Step(FrameTime);
    }

    /// <summary>Steps that much game time.</summary>
    public static void Wait(float seconds)
    {
        for (int i = 0; i < System.Math.Round(seconds / FrameTime); i++)
        {
            Engine.Step(FrameTime);
        }
    }

    /// <summary>Clicks the Button at path as a finger would, then steps a frame; null when it was pressed.</summary>
    public static string Tap(string path)
    {
        Button button = Find(path)?.GetComponent<Button>();
        if (button == null)
        {
            return "ボタンが見つかりません: " + path;
        }
        if (!button.gameObject.activeInHierarchy || !button.interactable)
        {
            return "押せません: " + path;
        }
        try
        {
            button.onClick.Invoke();
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
        Engine.Step(FrameTime);
        return null;
    }

    /// <summary>Each active Text, one line each, named by its path; then the buttons that can't be pressed.</summary>
    public static string Screen()
    {
        List<string> lines = Object.FindObjectsOfType<Text>()
            .Select(t => PathOf(t.transform) + ": " + t.text.Replace("\r", "").Replace("\n", " ")).ToList();
        lines.AddRange(Object.FindObjectsOfType<Button>().Where(b => !b.interactable).Select(b => "[押せない] " + PathOf(b.transform)));
        return string.Join("\n", lines);
    }

    /// <summary>Runs one typed command: `wait SECONDS` or `tap PATH`.</summary>
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        float seconds;
        if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
        {
            Wait(seconds);
        }
        else if (words[0] == "tap" && words.Length == 2)
        {
            string error = Tap(words[1].Trim());
            if (error != null)
            {
                return error;
            }
        }
        else
        {
            return "不明なコマンド: " + line + " (wait 秒 / tap パス)";
        }
        return Screen();
    }

    /// <summary>The object at path: names split on '/', the first an active object, the rest below it.</summary>
    public static Transform Find(string path)
    {
        string[] names = path.Split('/');
        Transform t = GameObject.Find(names[0])?.transform;
        foreach (string name in names.Skip(1))
        {
            t = t?.Cast<Transform>().FirstOrDefault(c => c.name == name);
        }
        return t;
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
