// Stand-in for the game server's account API: the chip balance, kept in a file in the persistent folder.
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using SylaRiaFramework;

public class ServerManager
{
    static ServerManager ins;
    public static ServerManager instance { get { return ins ?? (ins = new ServerManager()); } }

    public bool isServerInited;
    static string BalanceFile { get { return Application.persistentDataPath + "/server_chip.txt"; } }

    ServerManager()
    {
        Server.GetBind(string.Empty);
        isServerInited = true;
    }

    /// <summary>
    /// Sets User.chip to the server's balance.
    /// </summary>
    public IEnumerator ServerToLocal(bool flag)
    {
        yield return null;
        int chip = 0;
        if (File.Exists(BalanceFile)) int.TryParse(File.ReadAllText(BalanceFile), out chip);
        User.chip = chip;
    }

    /// <summary>
    /// Stores User.chip as the server's balance, then calls back.
    /// </summary>
    public IEnumerator LocalToServer(Action callback = null)
    {
        File.WriteAllText(BalanceFile, User.chip.ToString());
        yield return null;
        if (callback != null) callback();
    }
}
