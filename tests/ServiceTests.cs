// Issue 9, jobs 16, 17 and 20 to 24: the store, ads, coupons, the option switches, offline start and pause, and
// the two tool scenes, played through the host's scenes and commands.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ServiceTests
{
    /// <summary>
    /// Splits a host transcript into lines and trims a trailing '\r' from each, so whole-line
    /// checks with Assert.Contains on the array match whether the host ends lines with "\n" or
    /// "\r\n".
    /// </summary>
    static string[] Lines(string output) => output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();

    // A paid purchase, as only a test's own call makes one (a buy from a run ends unpaid: ErrorPathTests).
    [Fact]
    public void StorePurchaseIsGrantedOnceWhenPaid()
    {
        using var host = Play.NewPlayer();
        var p = host.Find<DataManager>().myPlayerData;
        host.Run("tap GoldStore\nwait 0.5");
        var store = host.Find<Purchaser>();
        // The purchase is made by calling ProcessPurchase inside Engine.Frame with product
        // "goldpack_1" and transaction "tx-1"; that transaction id is what must come back as the
        // single inappList entry's purchase_id.
        Engine.Frame(() => store.ProcessPurchase(new PurchaseEventArgs(new Product("goldpack_1", "tx-1"))));
        // A new player has 300 gold and 5 jewels (the other tests' totals show this), so one grant
        // adds 150000 gold and 30 jewels and marks pack 0 as bought.
        Assert.Equal((150300, 35, true), (p.gold, p.jewel, p.goldPackPurchased[0]));
        Assert.Equal("tx-1", Assert.Single(p.inappList).purchase_id);
        // Once goldPackPurchased[0] is set, pressing the buy button again must not start a
        // purchase: the transcript has no "Purchasing product" line, and gold stays at 150300.
        Assert.DoesNotContain("Purchasing product", host.Run("press MainManager buyGoldPack 0\nwait 0.5"));
        Assert.Equal(150300, p.gold);
    }

    // The amount a result row shows, 0 while the row is hidden.
    static int Shown(Text t) => t.transform.parent.gameObject.activeSelf ? int.Parse(t.text) : 0;

    [Fact]
    public void AdsPayTheAdMonsterTheResultBonusAndTheWallRepair()
    {
        // Play.Returning lets the test edit the saved player before the start; here the wall
        // begins at 10 defence points, so the ad repair has damage to restore.
        using var host = Play.Returning(p => p.current_defensep = 10);
        var p = host.Find<DataManager>().myPlayerData;
        // The repair ad restores the wall to 50/50 without taking gold, which the next line checks
        // stays at 300.
        Assert.Contains("성벽 피해 상황 50/50", host.Run("tap DefenseStore\nwait 0.5\npress MainManager repairDefenseWallAds\nwait 0.5\nshow"));
        Assert.Equal((50, 300), (p.current_defensep, p.gold));
        host.Run("press MainManager hideDefensePanel\nwait 1");

        // The ad monster comes out 3 to 5 minutes after the start and walks a while before it leaves.
        var admon = host.Find<AdmonManager>();
        // Waits in 5-second steps until the ad monster's object is active, at most 120 steps,
        // which is 600 seconds of game time and covers the 3 to 5 minute window.
        for (int i = 0; i < 120 && !admon.gameObject.activeSelf; i++) host.Run("wait 5");
        host.Run("tap AdsMon\nwait 0.5\npress AdmonManager showAds\nwait 0.5");
        // Either result row may be hidden, and Shown counts a hidden row as 0, so at least one of
        // them must show a positive amount.
        int gold = Shown(admon.AdsGoldResultText), jewel = Shown(admon.AdsJewelResultText);
        Assert.True(gold + jewel > 0);
        host.Run("press AdmonManager getAdsResult\nwait 1");
        // The payout adds exactly the amounts shown to the starting 300 gold and 5 jewels, for
        // example 300 + 40 gold if only the gold row shows 40.
        Assert.Equal((300 + gold, 5 + jewel), (p.gold, p.jewel));

        // A won stage-1 battle: the result's ad button pays its shown bonus instead of the OK payout.
        var result = host.Run("tap BattleBtn\nwait 0.5\npress MainManager BattleStart\nwait 60\nshow");
        // Takes the first number shown under the result panel's ad-bonus group. The pattern
        // depends on that hierarchy, so if the layout changes the match is empty and int.Parse
        // below throws.
        var bonus = Regex.Match(result, @"adsbonusBtnGroupTr/\d/0/0/0: (\d+)").Groups[1].Value;
        host.Run("press BattleResult showAdsGetAddResult\nwait 0.5");
        // The battle's ad reward is shown in the ad monster's gold result text, so that text must
        // show the same bonus.
        Assert.Equal(bonus, admon.AdsGoldResultText.text);
        gold = p.gold;
        host.Run("press AdmonManager getAdsResult\nwait 2");
        Assert.Equal(gold + int.Parse(bonus), p.gold);
        // Collecting the ad result also closes the battle's result panel.
        Assert.False(host.FindObject("resultPanel").activeSelf);
    }

    [Fact]
    public void CouponFromTheCouponSceneIsRedeemedOnce()
    {
        // The coupon tool and the player share this directory, so the coupon the tool writes is
        // there when the game checks it.
        var dir = Play.NewDir();
        string id;
        using (var tool = Play.Start("coupon", dir, offline: true))
        {
            // Fills the coupon form with 12, 700 gold, 7 jewels and 1 in the count field, then
            // creates the coupon in one run.
            var made = tool.Run("wait 0.1\nshow\ntype propertyText 12\ntype goldText 700\ntype jewelText 7\ntype countText 1\npress CouponCreater MakeCoupon");
            Assert.Contains("tempText: 0", made);   // no serial stored yet: it starts at 0
            // The coupon id is the first standalone 15-digit number in the tool's transcript.
            id = Regex.Match(made, @"\b\d{15}\b").Value;
        }
        using var host = Play.NewPlayer(dir);
        var p = host.Find<DataManager>().myPlayerData;
        // The check opens the reward panel, show dumps it, and hideRewardPanel closes it so the
        // next check starts with no panel open.
        var reward = Lines(host.Run("press RealtimeDatabase CouponValidCheck " + id + "\nwait 0.1\nshow\npress MainManager hideRewardPanel"));
        Assert.Contains("Canvas/rewardPanel/rewardGroupTr/0/1: 700 골드", reward);
        // Gold 300 + 700 = 1000. Jewels reach 12, the 12 typed into propertyText, which is also 5
        // + 7.
        Assert.Equal((1000, 12), (p.gold, p.jewel));
        // The same id a second time is reported as expired, and the alert is closed so the next
        // check can show its own message.
        Assert.Contains("Canvas/AlertPanel/2: Coupon Has Expired", Lines(host.Run("press RealtimeDatabase CouponValidCheck " + id + "\nwait 0.1\nshow\npress MainManager hideAlert")));
        // An id the tool never made is reported as invalid.
        Assert.Contains("Canvas/AlertPanel/2: Invalid Coupon", Lines(host.Run("press RealtimeDatabase CouponValidCheck 012000000000000\nwait 0.1\nshow")));
        // Neither failed check pays anything, so the totals from the first redemption hold.
        Assert.Equal((1000, 12), (p.gold, p.jewel));
    }

    [Fact]
    public void SoundAndMusicSwitchesMuteAndHoldAcrossARestart()
    {
        var dir = Play.NewDir();
        // The first run turns both sound and music off and closes the option panel. The second
        // start uses the same directory and must read both switches back.
        using (var host = Play.NewPlayer(dir))
            host.Run("press MainManager showOptionPanel\npress OptionManager switchSound\npress OptionManager switchMusic\npress MainManager hideOptionPanel");
        using (var host = Play.Start("main", dir))
        {
            host.Run("wait 1");
            var sounds = host.FindObject("Sounds").GetComponentsInChildren<AudioSource>();
            var music = host.Find<MainManager>().townBGM;
            // Every AudioSource under the Sounds object and the town music must come back muted.
            Assert.All(sounds, a => Assert.True(a.mute));
            Assert.True(music.mute);
            // Turning sound back on unmutes the effects but leaves the music muted, so the two
            // switches are stored and applied separately.
            host.Run("press OptionManager switchSound");
            Assert.All(sounds, a => Assert.False(a.mute));
            Assert.True(music.mute);
        }
    }

    [Fact]
    public void OfflineStartShowsTheNetworkAlertAndPauseFreezesTheGame()
    {
        var dir = Play.NewDir();
        // Creates a player in dir and disposes it at once, so the offline start below begins with
        // a saved player.
        Play.NewPlayer(dir).Dispose();
        using (var host = Play.Start("main", dir, offline: true))
        {
            // With the network off, the returning start shows the network alert, and the play
            // panel never opens.
            Assert.Contains("Canvas/AlertPanel/2: 네트워크 연결을 확인하세요..", Lines(host.Run(Play.Restart + "\nshow")));
            Assert.False(host.FindObject("playPanel").activeSelf);
        }
        using (var host = Play.Start("main", dir))
        {
            // Paused as the save is loaded: the play panel, due half a second after the start, waits for the resume.
            host.Run("wait 1\npress MainManager startBtnEvent\nwait 0.1\npause\nwait 2");
            var freeze = host.FindObject("freezeGamePanel");
            // While paused, time is stopped (scale 0), the freeze panel covers the screen, and the
            // play panel has not opened after 2 seconds.
            Assert.Equal((0f, true, false), (Time.timeScale, freeze.activeSelf, host.FindObject("playPanel").activeSelf));
            host.Run("resume\nwait 1");
            // After resume, time runs at scale 1, the freeze panel is gone, and the play panel
            // opens within a second.
            Assert.Equal((1f, false, true), (Time.timeScale, freeze.activeSelf, host.FindObject("playPanel").activeSelf));
        }
    }

    [Fact]
    public void CalculateSceneListsLeagueGoldAndPagesToTheNext()
    {
        using var host = Play.Start("calculate", offline: true);
        // Stage 1 sends ten of monster 0 (5 gold); league 1 takes (int)(50 x 1.5) + 50 a monster.
        var bronze = host.Run("wait 0.5\nshow");
        Assert.Contains("leagueText: Bronze", bronze);
        Assert.Contains("listText: stage 1 : 50\\nstage 2 : 50\\nstage 3 : 55\\n", bronze);
        // The Bronze page lists 100 stage lines.
        Assert.Equal(100, Regex.Matches(bronze, @"stage \d+ : \d+").Count);
        // next moves to the next league's page, which begins at Silver 3.
        var silver = host.Run("press CalculateManager next\nshow");
        Assert.Contains("leagueText: Silver 3", silver);
        Assert.Contains("listText: stage 1 : 575\\n", silver);
    }

    [Fact]
    public void GafSceneAnswersSpace()
    {
        using var host = Play.Start("gaf", offline: true);
        // The Main load is triggered only by Space. Before the key the host reports no attempt to
        // load Main; after it, the host reports that no scene named Main exists.
        Assert.DoesNotContain("no scene named Main", host.Run("wait 0.5"));
        Assert.Contains("no scene named Main", host.Run("key Space\nwait 0.1"));
    }
}
