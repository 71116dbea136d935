using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using SylaRiaFramework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does, on a copy of the content server and an empty persistent folder
/// in a temporary directory, and reads what the player sees.
/// </summary>
static class Play
{
    public static string Server, Data;
    static readonly StringWriter output = new StringWriter();

    /// <summary>What the game printed (ads, posts, URLs) since the boot.</summary>
    public static string Out { get { return output.ToString(); } }

    /// <summary>Boots the Loading scene and waits until loading is done; serve edits the server first.</summary>
    public static void Boot(Action serve = null, string data = null)
    {
        string dir = Directory.CreateTempSubdirectory("idle-battle-").FullName;
        Server = Path.Combine(dir, "server");
        Data = data ?? Path.Combine(dir, "data");
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "server"), "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(Server, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "server"), file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to);
        }
        Environment.SetEnvironmentVariable("APP_ROOT", "file://" + Server);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Data);
        if (serve != null) serve();
        Engine.Reset();
        StartController.instance = null;
        App.prod = App.prodSpeed = App.enemyGold = 0;
        App.loopcnt = App.winCnt = App.enemyEvo = App.enemyID = 0;
        App.tapCnt = 0;
        App.boostTimer = 0;
        App.isClearAnim = App.isGameOverAnim = false;
        User.chip = 0;
        output.GetStringBuilder().Clear();
        System.Console.SetOut(output);
        Host.Start();
        Host.Wait(1);
    }

    /// <summary>Boots, then taps Bt_Start into the game scene.</summary>
    public static void Main(Action serve = null)
    {
        Boot(serve);
        Tap("Canvas/Bt_Start");
    }

    public static void Bind(string key, string value)
    {
        File.AppendAllText(Path.Combine(Server, "bind.txt"), "\n" + key + "," + value + "\n");
    }

    public static void Tap(string path)
    {
        Assert.Null(Host.Tap(path));
    }

    public static string Text(string path)
    {
        return Host.Find(path).GetComponent<Text>().text.Replace(Environment.NewLine, " ");
    }

    public static bool Shown(string path)
    {
        Transform found = Host.Find(path);
        return found != null && found.gameObject.activeInHierarchy;
    }

    public static string Chips { get { return File.ReadAllText(Path.Combine(Data, "server_chip.txt")); } }

    public static void SetChips(int chips)
    {
        Directory.CreateDirectory(Data);
        File.WriteAllText(Path.Combine(Data, "server_chip.txt"), chips.ToString());
    }

    /// <summary>Kills the enemy on screen with a tap and waits for the clear to end.</summary>
    public static void Clear()
    {
        App.enemyHP = 1;
        Tap("MainView/Bt_Bg");
        Host.Wait(1);
    }

    /// <summary>Gives the player gold, and a frame for the party's buttons to follow it.</summary>
    public static void Gold(decimal gold)
    {
        App.prod = gold;
        Host.Wait(0.1f);
    }

    /// <summary>Sets a field the scene's inspector would set, private ones too.</summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>Puts the chara_popup archive, holding a 4x3 PNG 1_1.png, on the server split into
    /// two slices; slice.txt announces the given count.</summary>
    public static void Archive(int announced)
    {
        byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 4, 0, 0, 0, 3 };
        MemoryStream zip = new MemoryStream();
        using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
        using (Stream entry = archive.CreateEntry("1_1.png").Open())
        {
            entry.Write(png);
        }
        byte[] bytes = zip.ToArray();
        string dir = Path.Combine(Server, "zip", "chara_popup");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "slice.txt"), announced.ToString());
        File.WriteAllBytes(Path.Combine(dir, "chara_popup_1.downloadfile"), bytes[..(bytes.Length / 2)]);
        File.WriteAllBytes(Path.Combine(dir, "chara_popup_2.downloadfile"), bytes[(bytes.Length / 2)..]);
    }
}
