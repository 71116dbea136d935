/*
 * Runs the startup loading: the first instance keeps itself across scene loads and starts Init,
 * and later copies destroy their own object. Init waits for LoadCSV, which waits for server
 * initialisation, then downloads the language file, three zipped asset sets and several tables.
 * Each table is parsed into static App fields, with bundled Resources copies used when its
 * download fails. InitAppData then sizes per-character and per-item arrays from those tables and
 * sets starting values before user data is applied. progress counts completed steps.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using SylaRiaFramework;

public class StartController : MonoBehaviour {
    ServerManager SM;

    public int progress;
    public int progressMax = 106;

    public static StartController instance = null;

    private void Start()
    {
        // Destroying the whole GameObject of a duplicate stops a second load sequence from
        // running.
        if (instance != null) { Destroy(this.gameObject); return; }
        instance = this; DontDestroyOnLoad(this.gameObject); StartCoroutine(Init());
    }

    /// <summary>
    /// Downloads one asset set, split into numbered parts, into a folder under persistent data and
    /// unzips it. The part count comes from slice.txt; if that fails or does not parse, it stays 0,
    /// no parts are fetched, and Zipper.UnZip is called with 0.
    /// </summary>
    IEnumerator DownloadZIP(string filename)
    {
        string path = "/zip/" + filename;

        //slice.txt DL
        int sliceMax = 0;
        if (!Directory.Exists(Application.persistentDataPath + path)) Directory.CreateDirectory(Application.persistentDataPath + path);
        using (WWW www = new WWW(Server.APP_ROOT + path + "/slice.txt"))
        {
            yield return www;
            if(www.error != null) { Debug.Log("slice.txt読み込み失敗"); } else { int.TryParse(www.text, out sliceMax); }
        }
        progress ++;

        //zip
        if(File.Exists(Application.persistentDataPath + path + "/"+ filename +".zip")) {
            // A complete .zip already on disk is unzipped directly with a part count of 0,
            // skipping all part downloads.
            Zipper.UnZip(Application.persistentDataPath + path + "/" + filename, 0);
            yield break;
        }

        //資材DL
        for (int i = 0; i < sliceMax; i++)
        {
            // Parts already saved are skipped, so an interrupted run resumes, but skipped parts do
            // not advance progress. For a sliceMax of 3 the names are filename_1 to filename_3
            // with the .downloadfile suffix.
            if (File.Exists(Application.persistentDataPath + path + "/" + filename + "_" + (i + 1) + ".downloadfile")) continue;

            using (WWW www = new WWW(Server.APP_ROOT + path + "/" + filename + "_" + (i + 1) + ".downloadfile"))
            {
                yield return www;
                // The first failed part stops the loop, but unzipping below still runs with the
                // full sliceMax.
                if (www.error != null) { Debug.Log(filename + "_" + (i+1) + ".downloadfile読み込み失敗"); break; } else { File.WriteAllBytes(Application.persistentDataPath + path + "/" + filename + "_" + (i + 1) + ".downloadfile", www.bytes); }
            }

            progress ++;
        }

        //解凍
        Zipper.UnZip(Application.persistentDataPath + path + "/"+ filename, sliceMax);
    }

    IEnumerator LoadCSV()
    {
        SM = ServerManager.instance;
        while (!SM.isServerInited) yield return new WaitForSeconds(0.1f);

        //language.txt
        if (!Directory.Exists(Application.persistentDataPath + "/" + App.LANGUAGE_ROOT)) { Directory.CreateDirectory(Application.persistentDataPath + "/" + App.LANGUAGE_ROOT); }
        string data = string.Empty;
        using (WWW www = new WWW(Server.APP_ROOT + "/" + App.LANGUAGE_ROOT + "/" + App.LANGUAGE_ROOT + ".txt"))
        {
            yield return www;
            // The language file is cached to persistent data and applied only on success. On
            // failure no language entries are updated and no bundled copy is used.
            if (www.error != null) { Debug.Log(App.LANGUAGE_ROOT + "読み込み失敗"); } else { File.WriteAllText(Application.persistentDataPath + "/" + App.LANGUAGE_ROOT + "/" + App.LANGUAGE_ROOT + ".txt", www.text); data = www.text; LoadLanguageCSV(data); }
        }
        progress ++;

        //zip
        yield return StartCoroutine(DownloadZIP("chara_popup"));
        // Each asset set finishes downloading and unzipping before the next one starts.
        yield return StartCoroutine(DownloadZIP("se"));
        yield return StartCoroutine(DownloadZIP("stage"));

        //in_game_const.txt
        string filename = "in_game_const.txt";
        using (WWW www = new WWW(Server.APP_ROOT + "/" + filename))
        {
            yield return www;
            // On a download error, the table text comes from the bundled TextAsset of the same
            // name instead. The same pattern follows for each table below, which is read from
            // under the language folder.
            if (www.error != null) { Debug.Log("in_game_const読み込み失敗"); data = Resources.Load<TextAsset>("in_game_const").text; } else { data = www.text; } LoadInGameConstCSV(data);
        }
        progress ++;

        //tableItem.txt
        using (WWW www = new WWW(Server.APP_ROOT + "/" + App.LANGUAGE_ROOT + "/tableItem.txt"))
        {
            yield return www;
            if (www.error != null) { Debug.Log("tableItem読み込み失敗"); data = Resources.Load<TextAsset>(App.LANGUAGE_ROOT + "/tableItem").text; } else { data = www.text; } LoadItemCSV(data);
        }
        progress ++;

        //tableProd.txt
        using (WWW www = new WWW(Server.APP_ROOT + "/" + App.LANGUAGE_ROOT + "/tableProd.txt"))
        {
            yield return www;
            if (www.error != null) { Debug.Log("tableProd読み込み失敗"); data = Resources.Load<TextAsset>(App.LANGUAGE_ROOT + "/tableProd").text; } else { data = www.text; } LoadProdCSV(data);
        }
        progress ++;

        //tableFloor.txt
        using (WWW www = new WWW(Server.APP_ROOT + "/" + App.LANGUAGE_ROOT + "/tableFloor.txt"))
        {
            yield return www;
            if (www.error != null) { Debug.Log("tableFloor読み込み失敗"); data = Resources.Load<TextAsset>(App.LANGUAGE_ROOT + "/tableFloor").text; } else { data = www.text; } LoadFloorCSV(data);
        }
        progress ++;

        //tableSimplePopup.txt
        using (WWW www = new WWW(Server.APP_ROOT + "/" + App.LANGUAGE_ROOT + "/tableSimplePopup.txt"))
        {
            yield return www;
            if (www.error != null) { Debug.Log("tableSimplePopup読み込み失敗"); data = Resources.Load<TextAsset>(App.LANGUAGE_ROOT + "/tableSimplePopup").text; } else { data = www.text; } LoadSimplePopupCSV(data);
        }
        progress ++;
    }
	
    /// <summary>
    /// Rebuilds App.num from key,value lines; text with fewer than two lines leaves it empty. The
    /// first line is not skipped, and a value that fails to parse becomes 0, e.g. speed,abc stores
    /// 0 under speed.
    /// </summary>
    void LoadInGameConstCSV(string csv)
    {
        App.num = new Dictionary<string, float>();
        string[] lines = csv.Replace("\r", string.Empty).Split('\n'); if (lines.Length < 2) return;
        foreach(var l in lines)
        {
            string[] csvx = l.Split(',');
            if (csvx.Length < 2) continue;
            // The first occurrence of a key wins; later duplicates are ignored.
            if(App.num.ContainsKey(csvx[0])) continue;
            float value = 0;
            float.TryParse(csvx[1], out value);
            App.num.Add(csvx[0],value);
		}
    }

    /// <summary>
    /// Applies each key,text line through App.UpdateLang without clearing earlier entries. Lines
    /// with an empty key, such as a trailing blank line, are skipped.
    /// </summary>
    void LoadLanguageCSV(string csv)
    {
        string[] lines = csv.Replace("\r", string.Empty).Split('\n');
        foreach (var l in lines)
        {
            string[] csvx = l.Split(',');
            string target = csvx[0]; if (target == string.Empty) continue;
            App.UpdateLang(target, csvx[1]);
        }
    }

    void LoadItemCSV(string csv)
    {
        // Rows 1 through Length-2 are kept: the first line is treated as a header and the last is
        // dropped. Text h, a, b, each ending in a newline, splits into four pieces and yields rows
        // a and b. With fewer than two lines the old array is left unchanged.
        string[] lines = csv.Replace("\r", string.Empty).Split('\n'); if (lines.Length < 2) return; App.item = new string[lines.Length - 2][];
        for (int idx = 1; idx < lines.Length - 1; idx++)
        {
            App.item[idx - 1] = lines[idx].Split(',');
        }
    }

    void LoadProdCSV(string csv)
    {
        // Same row layout as the item table, stored in App.chara; InitAppData sizes the character
        // arrays from it.
        string[] lines = csv.Replace("\r", string.Empty).Split('\n'); if (lines.Length < 2) return; App.chara = new string[lines.Length - 2][];
        for (int idx = 1; idx < lines.Length - 1; idx++)
        {
            App.chara[idx - 1] = lines[idx].Split(',');
        }
    }

    void LoadTapCSV(string csv)
    {
        string[] lines = csv.Replace("\r", string.Empty).Split('\n');
        if (lines.Length < 2) return;
        foreach (var l in lines)
        {
            string[] csvx = l.Split(',');
            if (csvx.Length < 2) continue;
            int id = 0;
            int.TryParse(csvx[0], out id);
            App.tapUnlockList.Add(id, csvx[1]);
        }
    }

    void LoadFloorCSV(string csv)
    {
        string[] lines = csv.Replace("\r", string.Empty).Split('\n'); if (lines.Length < 2) return; App.stagedata = new string[lines.Length - 2][];
        for (int idx = 1; idx < lines.Length - 1; idx++)
        {
            App.stagedata[idx - 1] = lines[idx].Split(',');
        }
    }

    void LoadSimplePopupCSV(string csv)
    {
        // Maps each key to its whole row, with the key included at index 0. Duplicates are logged
        // and the first row is kept, and the dictionary is replaced even when the text is too
        // short to parse.
        App.simplePopup = new Dictionary<string, string[]>();
        string[] lines = csv.Replace("\r", string.Empty).Split('\n'); if (lines.Length < 2) return;
        foreach (var l in lines)
        {
            string[] csvx = l.Split(',');
            if (csvx.Length < 2) continue;
            if(App.simplePopup.ContainsKey(csvx[0])) { Debug.Log("simplepopup duplicate key:"+csvx[0]); continue; }
            App.simplePopup.Add(csvx[0],csvx);
        }
    }

    /// <summary>
    /// Must run after the product and item tables are parsed, since App.chara and App.item set the
    /// array sizes.
    /// </summary>
    void InitAppData()
    {
        //Chara
        App.charaNum = new int[App.chara.Length]; App.charaSpeed = new decimal[App.chara.Length];
        for (int i = 0; i < App.charaSpeed.Length; i++) App.charaSpeed[i] = new decimal(0);
        for (int idx = 0; idx < App.chara.Length; idx++)
        {
            int num = 0;
            // Rows with fewer columns than CHARA_CSV has names are skipped and keep a count of 0;
            // negative counts are clamped to 0.
            if (App.chara[idx].Length < Enum.GetNames(typeof(CHARA_CSV)).Length) continue;
            int.TryParse(App.chara[idx][(int)CHARA_CSV.NUM],out num)                                        ; if (num < 0 ) num = 0;
            App.charaNum[idx] = num;
        }
        // Tap power is derived through Calc.GetTapDamage from the count read for the STIEG row.
        App.touchPower          = Calc.GetTapDamage(App.charaNum[(int)CHARA.STIEG]);

        //Item
        App.itemNum = new int[App.item.Length];
        for (int idx = 0; idx < App.item.Length; idx++)
        {
            int num = 0;
            if (App.item[idx].Length < Enum.GetNames(typeof(ITEM_CSV)).Length) continue;
            int.TryParse(App.item[idx][(int)ITEM_CSV.NUM],out num)                                          ;
            App.itemNum[idx] = num;
        }

        //App
        App.isTutorial          = new bool[20];
        App.isAnnotation        = new bool[1];
        App.stageMax            = 1;
        App.floor               = 1;
        App.stage               = 1;
        App.touchID             = 0;
        App.spAttackID          = 1;
        App.backgroundID        = 1;
        // FriendMAXHP comes from the server bind boss_timer and defaults to 30 when that is
        // missing or not a decimal; friendHP starts full.
        if(!decimal.TryParse(Server.GetBind("boss_timer"),out App.FriendMAXHP)) App.FriendMAXHP = new decimal(30);
        App.friendHP            = App.FriendMAXHP;
        App.enemyHP             = new decimal(100);
        App.enemySize           = 1.0f;
        App.EnemyMAXHP          = new decimal(100);
        App.spAttackTimer       = 600;
        App.spAttackMax         = 600;
        App.isNegativeFeedBack  = false;
        App.tapCnt              = 0;
        App.prodBoostSpeed      = new decimal(1);
        Debug.Log("stage:"+App.stage);
    }

    IEnumerator Init()
    {
		// Loading must finish before InitAppData, and UserToApp runs last, after the starting
		// values are set.
		yield return StartCoroutine(LoadCSV());
		InitAppData();
		UserDataManager.instance.UserToApp();
	}
}
