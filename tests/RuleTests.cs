/*
 * Boots the game through Play on a fresh copy of the server and persistent folder, edits server
 * files or App's static fields, then drives taps and frame waits. Each fact asserts on App's
 * state, files under Play.Data, UI text or the printed output. Every fact boots afresh because
 * Play.Boot resets the shared statics.
 */
using System.IO;
using SylaRiaFramework;
using Xunit;

/// <summary>The rules and error paths that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void FailedDownloadsFallBackToBundledTablesAndAMissingSliceJoinsNothing()
    {
        // slice.txt announces three slices while only two are written, so neither a joined zip nor
        // an unpacked folder may appear, yet the chara and stage tables still load.
        Play.Boot(() => Play.Archive(3));
        Assert.Equal("見習い剣士|剣士|剣聖", App.chara[0][1]);
        Assert.Equal(11, App.stagedata.Length);
        Assert.False(File.Exists(Path.Combine(Play.Data, "zip", "chara_popup", "chara_popup.zip")));
        Assert.False(Directory.Exists(Path.Combine(Play.Data, "chara_popup")));
    }

    [Fact]
    public void TheNextStartRestoresTheSaveAndUnpacksTheArchiveOnDisk()
    {
        Play.Main(() =>
        {
            // Two announced slices match the two written, so this archive can be joined and
            // unpacked.
            Play.Archive(2);
            Play.Bind("admode", "0");
        });
        // Two clears take the save from floor 1 to the floor 3 checked after the restart.
        Play.Clear();
        Play.Clear();
        // With the unpacked folder gone, the check on 1_1.png can pass only if the second start
        // unpacks the archive again.
        Directory.Delete(Path.Combine(Play.Data, "chara_popup"), true);
        // Reusing Play.Data keeps the save, while the server is copied afresh.
        Play.Boot(null, Play.Data);
        Assert.Equal(3L, App.floor);
        Assert.Equal(12m, App.prod);
        Assert.Equal(170m, App.EnemyMAXHP);
        Assert.True(File.Exists(Path.Combine(Play.Data, "chara_popup", "1_1.png")));
    }

    [Fact]
    public void PurchasesWithoutEnoughGoldOrChipsAreRefused()
    {
        Play.Main(() => Play.SetChips(10));
        Play.Gold(20);
        // Setting prod without waiting a frame leaves the buttons as they were at 20 gold, so the
        // refusal must come from the purchase itself.
        App.prod = 19;
        Play.Tap("PartyView/AutoProd_1/Root_Buy/Bt_Buy");
        Assert.Equal(0, App.charaNum[1]);
        Assert.Equal(19m, App.prod);
        Play.Tap("MainView/Bt_Boost");
        Host.Wait(0.1f);
        // Dropping to 9 chips after the view opened tests the check made at the tap, which must
        // leave the chips, the timer and the view unchanged.
        Play.SetChips(9);
        Play.Tap("BoostView/Bt_Free_1");
        Host.Wait(0.2f);
        Assert.Equal(0f, App.boostTimer);
        Assert.Equal("9", Play.Chips);
        Assert.True(Play.Shown("Canvas/BoostView"));
    }

    [Fact]
    public void TapsDuringAClearAreIgnoredAndTheWinCountsOnce()
    {
        Play.Main();
        Play.Gold(20);
        Play.Tap("PartyView/AutoProd_1/Root_Buy/Bt_Buy");
        // The party alone kills this enemy within the 0.04 second wait.
        App.enemyHP = 0.01m;
        Host.Wait(0.04f);
        // The party's kill leaves taps open until the next frame; that tap must not count a second win.
        Play.Tap("MainView/Bt_Bg");
        Play.Tap("MainView/Bt_Bg");
        Assert.Equal(1L, App.tapCnt);
        Assert.Equal(1, App.winCnt);
    }

    [Fact]
    public void TheLastFloorWrapsTheLoopAndABossGameOverRewindsToThePreviousLoop()
    {
        Play.Main(() => Play.Bind("admode", "0"));
        // Stage 10 of floor 10 is the last of the first loop; clearing it gives floor 11, stage 1
        // and loop 1.
        App.stage = 10;
        App.floor = 10;
        App.LoadFloorData();
        Play.Clear();
        Assert.Equal(11L, App.floor);
        Assert.Equal(1, App.stage);
        Assert.Equal(1, App.loopcnt);
        Assert.Equal(2, App.stageMax);
        Assert.Equal(200m, App.EnemyMAXHP);
        Assert.Equal("バトル 2", Play.Text("MainView/Text_Stage"));
        App.stage = 10;
        App.floor = 20;
        App.LoadFloorData();
        // With 0.1 HP the party falls to the floor 20 boss within a second, which rewinds to floor
        // 1 and loop 0 and restores friendHP to 30.
        App.friendHP = 0.1m;
        Host.Wait(1);
        Assert.Equal(1L, App.floor);
        Assert.Equal(0, App.loopcnt);
        Assert.Equal(30m, App.friendHP);
    }

    [Fact]
    public void WithoutAFloorIntervalInterstitialsFollowTheWins()
    {
        Play.Main(() =>
        {
            // With no floor interval and a win interval of 2, the first clear shows no
            // interstitial and the second does.
            Play.Bind("floor_interval_interstitial_cnt", "0");
            Play.Bind("destroy_interval_interstitial_cnt", "2");
            Play.Bind("is_review_popup_disp", "0");
        });
        Play.Clear();
        Assert.DoesNotContain("ShowInterstitial", Play.Out);
        Play.Clear();
        Assert.Contains("AdManager.ShowInterstitial: start_inter", Play.Out);
    }
}
