// Stand-in for the game server's content root: APP_ROOT and the binds in its bind.txt.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Server
{
    static string bindRoot;
    static Dictionary<string, string> binds = new Dictionary<string, string>();

    public static string APP_ROOT
    {
        get { return Environment.GetEnvironmentVariable("APP_ROOT") ?? "file://" + Path.Combine(AppContext.BaseDirectory, "server"); }
    }

    /// <summary>
    /// The bind's value, string.Empty when unknown; bind.txt is read again when APP_ROOT changes.
    /// </summary>
    public static string GetBind(string key)
    {
        if (bindRoot != APP_ROOT) LoadBinds();
        string value;
        return binds.TryGetValue(key, out value) ? value : string.Empty;
    }

    static void LoadBinds()
    {
        bindRoot = APP_ROOT;
        binds.Clear();
        using (WWW www = new WWW(bindRoot + "/bind.txt"))
        {
            if (www.error != null) { Debug.Log("bind.txt読み込み失敗"); return; }
            foreach (string l in www.text.Replace("\r", string.Empty).Split('\n'))
            {
                int i = l.IndexOf(',');
                if (i > 0) binds[l.Substring(0, i)] = l.Substring(i + 1);
            }
        }
    }
}
