// Issue 9, jobs 13, 14, 15, 18 and 19: an event after its stage, a quest, treasures, the goose egg and an
// achievement, played through the host's main scene and commands.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Play;

public class ProgressTests
{
    const string Next = "press DialogManager DisplayNextSentence\nwait 1\n";
    const string Battle = "tap BattleBtn\nwait 0.5\npress MainManager BattleStart\n";

    // A player at that stage with a strong shuriken on the wall (15 at level 200 hits for 17954) who already has
    // the achievements of the events behind it (Dangni, Kkakku, the samurai), as such a player's save holds them.
    static void At(PlayerData p, int stage)
    {
        p.stage = p.current_stage = stage;
        p.shurikenLevel[15] = 200;
        p.placed_shuriken[0] = 15;
        if (stage > 3) p.achiveCnt[0] = p.achiveCnt[1] = p.achiveCnt[6] = 999;
    }

    [Fact]
    public void StageThreeEventPlaysItsDialogsResultAndUnlocksDangni()
    {
        using var host = Returning(p => At(p, 3));
        var p = host.Find<DataManager>().myPlayerData;
        Assert.Contains("dialogPanel/nameText: Dangni", host.Run(Battle + "wait 4\nshow"));
        // The start dialog's two lines and its end, then the battle, then the end dialog.
        Assert.Contains("dialogPanel/dialogText: The wall held. Stay.", host.Run(Next + Next + Next + "wait 40\nshow"));
        Assert.False(host.FindObject("Dangni").activeSelf);
        Assert.Contains("eventResultPanel/resultText: Dangni moved into the village.", host.Run(Next + Next + Next + "show"));
        Assert.Contains("achieveRewardPopup/2/0/1: 200", host.Run("press MainManager finishEvent\nwait 1\nshow"));
        Assert.True(host.FindObject("Dangni").activeSelf);
        Assert.Equal(4, p.stage);
    }

    [Fact]
    public void KillQuestIsAcceptedAdvancedByKillsAndPaidWithItsTreasure()
    {
        // Slot 0 at part 3: "Defeat 30 of monster 27" in stages 201-300, treasure 102 (treasure 2, a slot of
        // tier 0). Stage 242 sends 14 of monster 27 and 10 of monster 25, which don't count.
        using var host = Returning(p =>
        {
            At(p, 242);
            p.questState[0].current_part_index = 3;
            p.questState[0].current_amount = 16;
        });
        var p = host.Find<DataManager>().myPlayerData;
        Assert.Contains("Quest0/7/0: 진행 중\\n16/30", host.Run("tap Pandaru\nwait 0.5\npress MainManager acceptQuest 0\nshow"));
        host.Run("press MainManager hideQuestPanel\nwait 1\n" + Battle + "wait 60\npress MainManager BattleEnd\nwait 2");
        Assert.Equal(30, p.questState[0].current_amount);
        int gold = p.gold, jewel = p.jewel;
        Assert.Contains("rewardGroupTr/2/1: Treasure 3", host.Run("tap Pandaru\nwait 0.5\npress MainManager getRewardQuest 0\nshow"));
        Assert.True(p.treasuresFlag[2]);
        host.Run("press MainManager hideRewardPanel");
        Assert.Equal((gold + 4000, jewel + 20, 4), (p.gold, p.jewel, p.questState[0].current_part_index));
    }

    [Fact]
    public void AnyMonsterQuestCountsEachKillOfABattleOnce()
    {
        // Slot 0 at part 0: "Defeat 50 of any monster" (999) in stages 101-200. The end of the spawning counts no kill.
        using var host = Returning(p => At(p, 151));
        var p = host.Find<DataManager>().myPlayerData;
        host.Run("tap Pandaru\nwait 0.5\npress MainManager acceptQuest 0\npress MainManager hideQuestPanel\nwait 1\n" + Battle + "wait 60");
        Assert.Equal(152, p.stage);
        int spawned = host.Find<DataManager>().myStageData.stageSpawns[50].monsterSpawns.Sum(m => m.spawnCount);
        Assert.Equal(spawned, p.questState[0].current_amount);
    }

    [Fact]
    public void TreasureRoomPanelAndAllStatPanelFollowOwnedTreasures()
    {
        using var host = Returning(p => { for (int i = 0; i < 12; i += 2) p.treasuresFlag[i] = true; });
        host.Run("press MainManager showPreciousRoom");
        var room = host.FindObject("treasureGroupTr_Room").transform;
        Assert.Equal("10101010101000000000", string.Concat(Enumerable.Range(0, room.childCount).Select(i => room.GetChild(i).gameObject.activeSelf ? 1 : 0)));
        Assert.Contains("preciousPanel/preciousTitle: Treasure 5", host.Run("press MainManager showPreciousPanel 4\nshow"));
        // Six treasures: +10 % attack (from 6) and 5 more stamina (from 3); the stat rows of 3 and 6 light up.
        var stat = host.Run("press MainManager hidePreciousPanel\npress MainManager showAllStatPanel\nshow");
        Assert.Contains("공격력 : +11%", stat);
        Assert.Contains("기력 최대치 : 24", stat);
        var rows = host.Find<PreciousStat>();
        Assert.Equal(new[] { true, true, false, false }, rows.preciousStats.Select(t => t.color == rows.precousStatActiveColor));
    }

    [Fact]
    public void GooseLaysAnEggThatIsShownAndPaidOnce()
    {
        // The goose comes with event 15 (stage 38); the save's wait of 1800 s is over.
        using var host = Returning(p =>
        {
            At(p, 40);
            p.raygoldtype = -1;
            p.raygoldtime = DateTime.Now.AddSeconds(-1800).ToString();
        });
        var p = host.Find<DataManager>().myPlayerData;
        var goose = host.Find<GoldenGooseManager>();
        Assert.True(goose.eggObj.activeSelf);
        int gold = p.gold, jewel = p.jewel;
        // Row 0 of the egg panel holds gold, row 1 jewels; which one the goose laid is left to chance.
        var egg = Regex.Match(host.Run("tap GoldenGoose\nshow"), @"eggPanel/3/([01])/0: (\d+)");
        Assert.True(egg.Success);
        int n = int.Parse(egg.Groups[2].Value);
        host.Run("press MainManager hideEggPanel\nwait 1\ntap GoldenGoose\nwait 0.5");
        Assert.Equal(egg.Groups[1].Value == "0" ? (gold + n, jewel) : (gold, jewel + n), (p.gold, p.jewel));
        Assert.False(goose.eggObj.activeSelf);
        Assert.Equal(-1, p.raygoldtype);
    }

    [Fact]
    public void ThirtiethStoreVisitUnlocksAnAchievementPaidOnce()
    {
        using var host = Returning(p => p.achiveCnt[4] = 29);
        var p = host.Find<DataManager>().myPlayerData;
        Assert.Contains("achieveRewardPopup/2/0/1: 600", host.Run("tap GoldStore\nwait 0.5\nshow"));
        Assert.Equal(300, p.gold);
        var again = host.Run("press MainManager hideAchieveRewardPopup\npress MainManager hideStorePanel\nwait 1\ntap GoldStore\nwait 0.5\nshow");
        Assert.DoesNotContain("achieveRewardPopup", again);
        Assert.Equal((900, 999), (p.gold, p.achiveCnt[4]));
    }
}
