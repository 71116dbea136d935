// Stand-in for the sound player: loads each sound file once and prints what it plays.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SoundManager
{
    public static readonly SoundManager instance = new SoundManager();
    public static long soundAmountSize;
    Dictionary<string, byte[]> clips = new Dictionary<string, byte[]>();

    /// <summary>
    /// Plays persistentDataPath/path; a missing file is logged.
    /// </summary>
    public void Play(string path, bool loop)
    {
        if (!clips.ContainsKey(path))
        {
            string file = Application.persistentDataPath + "/" + path;
            if (!File.Exists(file)) { Debug.Log("sound missing: " + file); return; }
            clips[path] = File.ReadAllBytes(file);
            soundAmountSize += clips[path].Length;
        }
        System.Console.WriteLine("SoundManager.Play: " + path + (loop ? " (loop)" : string.Empty));
    }
}
