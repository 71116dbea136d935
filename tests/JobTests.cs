/*
 * Drives the game end to end through the Play and Host helpers. Each test starts it with Play.Boot
 * or Play.Main, sometimes passing a setup action that binds server values, builds an archive or
 * sets chips. It then taps objects by hierarchy path and advances game time with Host.Wait.
 * Assertions read App's static fields, the text of UI objects, saved PlayerPrefs, and the console
 * lines the stubs print, gathered in Play.Out. Scene loads, Start calls and coroutine steps happen
 * only in Engine.Step, so the tests wait before reading their results.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SylaRiaFramework;
using Xunit;

/// <summary>One test a job, through the game's scripts as the start joins them.</summary>
public class JobTests
{
    /// <summary>
    /// Path of the buy button in party slot AutoProd_1, used by several tests to hire; its
    /// Text_Cost child shows the next price.
    /// </summary>
    const string BuyArcher = "PartyView/AutoProd_1/Root_Buy/Bt_Buy";

    [Fact]
    public void StartUpDownloadsJoinsUnpacksAndBuildsTheStartingState()
    {
        Play.Boot(() =>
        {
            Play.Archive(2);
            // Writes tableProd.txt into the server's ja folder after Play.Archive(2) in the same
            // setup action: a header line and a single row with ID 1.
            File.WriteAllText(Path.Combine(Play.Server, "ja", "tableProd.txt"), "ID,NAME,DETAIL,LV,COST,COSTUP,DAMAGE,NUM\n1,勇者,d,-1,10,1.1,7,2\n");
        });
        // language 1, chara_popup 1 + 2 slices, se 1, stage 1, five tables
        Assert.Equal("11/106", Play.Text("Canvas/LoadingView/Text_Progress"));
        Assert.True(File.Exists(Path.Combine(Play.Data, "chara_popup", "1_1.png")));
        Assert.Equal("データをダウンロードしています。しばらくお待ちください。", App.GetLang("download_annotation"));
        Assert.Equal(14m, App.touchPower);
        Assert.Equal(1L, App.floor);
        Assert.Equal(30m, App.friendHP);
    }

    [Fact]
    public void BattleDrainsTheEnemyAndAClearPaysGoldAdvancesAndSaves()
    {
        Play.Main(() => Play.Bind("admode", "0"));
        Play.Gold(20);
        Play.Tap(BuyArcher);
        Host.Wait(1);
        // One second at the 5 per second shown on Text_Dps takes about 5 HP off, so the check
        // allows a range rather than one value.
        Assert.InRange(App.enemyHP, 94m, 95m);
        Assert.Equal("メートル/秒 5", Play.Text("MainView/Text_Dps"));
        Play.Clear();
        Play.Clear();
        Assert.Equal(12m, App.prod);
        Assert.Equal(3L, App.floor);
        Assert.Equal("3/10", Play.Text("MainView/Text_Floor"));
        Assert.Equal("ゴールド: 12G", Play.Text("MainView/Text_Coin"));
        Assert.Equal(2, Host.Find("MainView/Effect_Gold").childCount);
        // The stub PlayerPrefs keep every value as text, so the saved floor reads back through
        // GetString as "3" whether it was stored with SetInt or SetString.
        Assert.Equal("3", PlayerPrefs.GetString("user_floor"));
    }

    [Fact]
    public void ATapHitsTheEnemyAndPlaysItsDamageAnimation()
    {
        Play.Main();
        Play.Tap("MainView/Bt_Bg");
        // The character popup test shows 10 per tap for the starting character, so one tap from
        // 100 leaves the 90 shown here.
        Assert.Equal("あと90メートル", Play.Text("MainView/Text_HP"));
        UtilAnimation[] anims = Host.Find("MainView/Img_Enemy").GetComponents<UtilAnimation>();
        // Index 1 runs right after the tap, and within 0.2 s it has stopped while index 0 runs, so
        // the order of the UtilAnimation components on Img_Enemy matters.
        Assert.True(anims[1].isAnimating);
        Host.Wait(0.2f);
        Assert.True(anims[0].isAnimating);
        Assert.False(anims[1].isAnimating);
    }

    [Fact]
    public void TheBossTimerRunsDownAndGameOverRewinds()
    {
        Play.Main(() => Play.Bind("admode", "0"));
        App.stage = 10;
        App.floor = 10;
        // Stage and floor are assigned directly, so LoadFloorData is called to set floor 10 up
        // from them; Root_5 with its timer shows after the wait.
        App.LoadFloorData();
        Host.Wait(1);
        Assert.True(Play.Shown("MainView/Root_5"));
        // 29.0 is left after the one-second wait. The 29.5 s wait below runs past those 29
        // seconds, and the rewind puts both floor and stage back to 1.
        Assert.Equal("29.0 Sec", Play.Text("MainView/Root_5/Text_Timer"));
        Host.Wait(29.5f);
        Assert.Equal(1L, App.floor);
        Assert.Equal(1, App.stage);
        Assert.False(Play.Shown("MainView/Root_5"));
    }

    [Fact]
    public void GoldHiresAndLevelsAndCostsRise()
    {
        Play.Main();
        Play.Gold(100);
        Play.Tap(BuyArcher);
        Assert.Equal("費用: 23G", Play.Text(BuyArcher + "/Text_Cost"));
        Play.Tap(BuyArcher);
        // 57 = 100 − 20 − 23: the first hire took 20, and the second took the 23 that Text_Cost
        // showed before it.
        Assert.Equal(57m, App.prod);
        Assert.Equal("弓使い lv.2", Play.Text("PartyView/AutoProd_1/Text_Title"));
        Assert.Equal("10 メートル/秒", Play.Text("PartyView/AutoProd_1/Text_Dps"));
        Play.Gold(0);
        // With no gold the button cannot be pressed, and Host.Tap returns this message instead of
        // tapping.
        Assert.Equal("押せません: " + BuyArcher, Host.Tap(BuyArcher));
        App.charaNum[4] = 50;
        Play.Gold(1e12m);
        Play.Tap("PartyView/AutoProd_4/Root_Buy/Bt_Buy");
        // Even with 1e12 gold, a tap on slot 4's buy button leaves a count of 50 unchanged.
        Assert.Equal(50, App.charaNum[4]);
    }

    [Fact]
    public void ABoostIsPaidWithChipsAndSpeedsThePartyUntilItExpires()
    {
        Play.Main(() => Play.SetChips(30));
        Play.Gold(20);
        Play.Tap(BuyArcher);
        Play.Tap("MainView/Bt_Boost");
        Host.Wait(0.1f);
        Assert.False(Host.Find("BoostView/Bt_Free_4").GetComponent<Button>().interactable);
        Play.Tap("BoostView/Bt_Free_1");
        Host.Wait(0.2f);
        // Chips fall from the 30 given in the setup action to 20, so Bt_Free_1 costs 10.
        Assert.Equal("20", Play.Chips);
        Assert.False(Play.Shown("Canvas/BoostView"));
        Assert.Equal(2m, App.prodBoostSpeed);
        // Read 0.2 s after the purchase, the timer already shows 00:59. The 61 s wait then
        // outlasts the boost, and the speed, timer and DPS text return to their earlier values.
        Assert.Equal("ブースト残り時間 00:59", Play.Text("MainView/Text_BoostTimer"));
        // The one-archer party that shows 5 per second elsewhere reads 10 while prodBoostSpeed is
        // 2.
        Assert.Equal("メートル/秒2倍中 10", Play.Text("MainView/Text_Dps"));
        Host.Wait(61);
        Assert.Equal(1m, App.prodBoostSpeed);
        Assert.Equal(string.Empty, Play.Text("MainView/Text_BoostTimer"));
        Assert.Equal("メートル/秒 5", Play.Text("MainView/Text_Dps"));
    }

    [Fact]
    public void TheCharacterPopupShowsTheCharacterAndSharesItsPicture()
    {
        Play.Boot(() => Play.Archive(2));
        Play.Tap("Canvas/Bt_Start");
        Play.Tap("PartyView/AutoProd_0/Bt_Chara");
        Assert.Equal("見習い剣士 lv.1", Play.Text("CharaPopupView/Text_Title"));
        Assert.Equal("10 メートル/タップ", Play.Text("CharaPopupView/Text_Param"));
        Assert.StartsWith("タップで敵を斬る主人公。\n", Host.Find("CharaPopupView/Text_Detail").GetComponent<Text>().text);
        Host.Wait(0.6f);
        // The sprite is checked only after 0.6 s; its width of 4 is read from the PNG header by
        // the stub's Texture2D.LoadImage.
        Assert.Equal(4, Host.Find("CharaPopupView/Img_Chara").GetComponent<Image>().sprite.texture.width);
        Play.Tap("CharaPopupView/Bt_Facebook");
        Assert.Contains("chara_popup/1_1.png (exists)", Play.Out);
        Play.Tap("CharaPopupView/Bt_Close");
        Assert.False(Play.Shown("Canvas/CharaPopupView"));
    }

    [Fact]
    public void ShareButtonsPostToTwitterFacebookAndLine()
    {
        Play.Main();
        Play.Tap("MainView/Bt_Share");
        Play.Tap("ShareView/Bt_Twitter");
        Play.Tap("ShareView/Bt_Facebook");
        Play.Tap("MainView/Bt_Share_Line");
        // The lines keep the order they were written in, so posts[0], [1] and [2] follow the
        // Twitter, Facebook and LINE taps.
        string[] posts = Play.Out.Split('\n').Where(l => l.StartsWith("SNSManager")).ToArray();
        Assert.Equal(3, posts.Length);
        Assert.Contains("PostToTwitter: タップで敵を倒して塔を登ろう！ https://example.com/ image " + Play.Data + "/Img/src.png", posts[0]);
        Assert.Contains("PostToFacebook", posts[1]);
        Assert.Contains("PostToLINE", posts[2]);
    }

    [Fact]
    public void TheReviewRewardIsGrantedOnceAndTheDialogAfterAClearOpensTheReview()
    {
        Play.Main();
        Play.Tap("MainView/Bt_Review");
        Host.Wait(1.2f);
        Play.Tap("MainView/Bt_Review");
        Host.Wait(1.2f);
        // Two taps on Bt_Review, each followed by a wait, still give 10 chips, not 20: the reward
        // is paid once.
        Assert.Equal("10", Play.Chips);
        Play.Clear();
        Assert.Equal("レビューを書いてくれたらチップを10枚プレゼント！", Play.Text("Dialog/Text_Message"));
        Play.Tap("Dialog/Bt_Yes");
        Host.Wait(1.2f);
        Assert.Equal("20", Play.Chips);
        Assert.Null(GameObject.Find("Dialog"));
        // Splitting on the URL gives one more part than it has occurrences: three opens, from the
        // two Bt_Review taps and the dialog's Yes.
        Assert.Equal(3, Play.Out.Split("OpenURL: https://example.com/review").Length - 1);
    }

    [Fact]
    public void AdsShowByFloorAndNoticesAndOfferWalls()
    {
        Play.Main(() =>
        {
            Play.Bind("floor_interval_interstitial_cnt", "2");
            Play.Bind("careward_stage", "1");
            Play.Bind("tapjoy_stage_cpe", "2");
            Play.Bind("is_review_popup_disp", "0");
        });
        Play.Clear();
        Assert.Contains("AD_IGAWorks.FirstTimeExperience: NotifyPid", Play.Out);
        // With the interstitial interval bound to 2, the first clear shows no interstitial and the
        // second one does.
        Assert.DoesNotContain("ShowInterstitial", Play.Out);
        Play.Clear();
        Assert.Contains("AdManager.ShowInterstitial: start_inter", Play.Out);
        Assert.Contains("TapjoyLib.NotifyPid: cpe_floor_8", Play.Out);
        Play.Tap("MainView/Bt_Free");
        Assert.Equal("無料でチップをもらおう！", Play.Text("FreeView/Text_Title"));
        Assert.False(Play.Shown("FreeView/Root_Wall_2"));
        Play.Tap("FreeView/Root_Wall_1/Bt_Noah");
        Assert.Contains("AD_NoahManager.OpenWall", Play.Out);
        SceneManager.LoadScene("GameMain");
        // LoadScene only marks the scene as pending, and the engine builds it at the start of the
        // next step, so the wait is needed before tapping in the new scene.
        Host.Wait(0.1f);
        Play.Tap("MainView/Bt_Free");
        Play.Tap("FreeView/Root_Wall_2/Bt_Tapjoy");
        Assert.Contains("TapjoyLib.GetShowOffers", Play.Out);
    }

    [Fact]
    public void UtilButtonChangesSceneSendsMessagesAndCreatesObjects()
    {
        Play.Boot();
        UtilButton button = new GameObject("Tool").AddComponent<UtilButton>();
        button.nextSceneName = "GameMain?from=test";
        button.OnTapForTransScene();
        // The scene requested with the "?from=test" suffix is likewise built only during this
        // wait.
        Host.Wait(0.1f);
        Assert.True(Play.Shown("Canvas/MainView"));
        button = new GameObject("Tool").AddComponent<UtilButton>();
        button.findObjectName = "MainView";
        button.sendMethod = "OnTouch";
        button.OnTapForSendMessage();
        // 90 is the same enemy HP that one tap on Bt_Bg gives, so OnTouch sent to MainView acts as
        // a tap.
        Assert.Equal(90m, App.enemyHP);
        button.parent = Host.Find("MainView/Effect_Gold");
        button.resourcePath = "Prefab/GameMain/MainView/Img_Gold";
        button.createObjectName = "Img_Gold";
        button.isOverWrite = true;
        button.pos = new Vector3(1, 2, 0);
        button.OnTapForCreateObject();
        // The object is created twice with isOverWrite, yet Effect_Gold keeps one child; the y of
        // 2 in pos becomes the copy's local y.
        button.OnTapForCreateObject();
        Transform gold = Host.Find("MainView/Effect_Gold/Img_Gold");
        Assert.Equal(1, button.parent.childCount);
        Assert.Equal(2f, gold.localPosition.y);
    }

    [Fact]
    public void TheServerBindsWarpAGameOverAtTheirFloor()
    {
        Play.Main(() =>
        {
            Play.Bind("admode", "0");
            Play.Bind("debug_warp_at_floor", "10");
            Play.Bind("debug_warp_goto_floor", "25");
            Play.Bind("debug_warp_getE", "500");
        });
        App.stage = 10;
        App.floor = 10;
        App.LoadFloorData();
        // With friendHP at 0.1, a game over happens during the one-second wait at floor 10, the
        // floor bound as debug_warp_at_floor.
        App.friendHP = 0.1m;
        Host.Wait(1);
        // Floor 25 and gold 500 match the bound debug_warp_goto_floor and debug_warp_getE.
        Assert.Equal(25L, App.floor);
        Assert.Equal(2, App.loopcnt);
        Assert.Equal(500m, App.prod);
        Assert.Equal(400m, App.EnemyMAXHP);
    }

    [Fact]
    public void SceneBehavioursDoTheirParts()
    {
        Play.Main();
        Transform main = Host.Find("Canvas/MainView");
        GameObject label = new GameObject("Label");
        label.SetActive(false);
        label.AddComponent<Text>();
        // The label is still inactive, so AddComponent runs no Awake or OnEnable; the private
        // fields set through Play.Set are in place when SetActive(true) runs them.
        Play.Set(label.AddComponent<LangText>(), "GetLangKey", "prod_name");
        Play.Set(label.GetComponent<LangText>(), "updateSec", 0.5f);
        label.SetActive(true);
        Host.Wait(0.1f);
        Assert.Equal("ゴールド", label.GetComponent<Text>().text);
        App.UpdateLang("prod_name", "コイン");
        // 0.6 s is more than the updateSec of 0.5, so by now the label shows the text changed by
        // UpdateLang.
        Host.Wait(0.6f);
        Assert.Equal("コイン", label.GetComponent<Text>().text);

        FollowObject follower = new GameObject("Follower").AddComponent<FollowObject>();
        // Awake and OnEnable have already run with default values, but Start runs only in the next
        // engine step, after these assignments.
        follower.followObjpath = "Img_Enemy";
        follower.followParentpath = "PartyView";
        follower.relativePos = new Vector3(1, 0, 0);
        Host.Find("MainView/Img_Enemy").position = new Vector3(5, 5, 0);
        Host.Wait(0.1f);
        // 6 = 5 from the moved Img_Enemy plus the 1 in relativePos; the follower also ends up as
        // the last child of Canvas/PartyView.
        Assert.Equal(6f, follower.transform.position.x);
        Assert.Equal("Follower", Host.Find("Canvas/PartyView").GetChild(Host.Find("Canvas/PartyView").childCount - 1).name);

        GameObject template = new GameObject("Template");
        template.transform.SetParent(main);
        ToolOnHierarchy tool = new GameObject("Tool").AddComponent<ToolOnHierarchy>();
        tool.targetObj = template;
        tool.objName = "Row_{0}";
        tool.loopCnt = 3;
        tool.dx = 10;
        Host.Wait(0.1f);
        // Row_3 sits at x 20, two steps of dx 10, and the Template object itself is gone
        // afterwards.
        Assert.Equal(20f, Host.Find("MainView/Row_3").localPosition.x);
        Assert.Null(Host.Find("MainView/Template"));

        ThrowSimulation sim = new GameObject("Thrower").AddComponent<ThrowSimulation>();
        sim.Projectile = new GameObject("Ball").transform;
        sim.Target = new GameObject("Target").transform;
        sim.Target.localPosition = new Vector3(-100, 20, 0);
        sim.isSim = true;
        Host.Wait(5);
        // After five seconds the ball must be within a few units of the target at (-100, 20).
        Assert.InRange(sim.Projectile.localPosition.x, -102f, -99f);
        Assert.InRange(sim.Projectile.localPosition.y, 17f, 23f);

        Assert.False(new GameObject("Glass").AddComponent<IgnoreTouch>().IsRaycastLocationValid(new Vector2(0, 0), null));

        PlayerPrefs.SetInt("tutorial_progress", 3);
        Text stats = new GameObject("Console").AddComponent<Text>();
        stats.gameObject.AddComponent<Console>();
        // Console fills the Text on its own object, and the saved tutorial_progress must still be
        // there afterwards.
        Host.Wait(2.1f);
        Assert.Contains("FPS ave", stats.text);
        Assert.True(PlayerPrefs.HasKey("tutorial_progress"));
    }
}
