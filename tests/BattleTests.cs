// Jobs 9-12 of issue 9 (battles won and lost, the six skills, a boss stage), then the battle rules they rest on.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /// <summary>
    /// Opens the battle screen and presses its start; every battle test's script begins with these
    /// two lines.
    /// </summary>
    const string ToBattle = "tap BattleBtn\npress MainManager BattleStart";

    // The monsters still marching (the spawner's children; a dead one moves under the battle manager).
    static List<MonsterBasic> Marching(GameHost host)
        => host.Find<MonsterSpawner>().GetComponentsInChildren<MonsterBasic>().Where(m => !m.dieFlag).ToList();

    /// <summary>
    /// The invariant culture makes the decimal point "." on any machine. dy shifts y: (1.5, 4) with
    /// dy -0.3 gives "1.5 3.7".
    /// </summary>
    static string At(Vector3 p, float dy = 0f)
        => string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.x, p.y + dy);

    [Fact]
    public void StageOneWonPaysGoldOnOk()
    {
        using var host = Play.NewPlayer();
        var p = host.Find<DataManager>().myPlayerData;
        // Gold and jewels before the battle, to measure what the win adds.
        int gold = p.gold, jewel = p.jewel;
        host.Run(ToBattle + "\nwait 60");
        var result = host.Find<BattleResult>();
        Assert.True(result.gameObject.activeSelf);
        Assert.True(result.okBtnObj.activeSelf);
        // The stage advances as soon as the result shows, but the next assert finds gold
        // unchanged: it is paid only when BattleEnd runs.
        Assert.Equal(2, p.stage);
        Assert.True(result.got_gold > 0);
        Assert.Equal(gold, p.gold);
        var screen = host.Run("press MainManager BattleEnd\nwait 2\nshow");
        // The gold added is read from the "+N" shown on the main screen: a line "topAddCoinText:
        // +35" means gold must now be the old value plus 35.
        Assert.Equal(gold + int.Parse(System.Text.RegularExpressions.Regex.Match(screen, @"topAddCoinText: \+(\d+)").Groups[1].Value), p.gold);
        Assert.Equal(jewel + result.got_jewel, p.jewel);
        Assert.Contains("stageText: 002", screen);
        Assert.Contains("goldText: " + p.gold, screen);
        host.Run("wait 2.7");   // shown for about 3.7 s: the +N fades from full after its 3.5 s delay
        // The range allows the fade to have begun but not to have gone past half.
        Assert.InRange(host.Find<MainManager>().topAddCoinText.color.a, 0.5f, 1f);
    }

    [Fact]
    public void BattleWithoutNinjaIsLostAndLeavesWallAtOne()
    {
        using var host = Play.NewPlayer();
        var p = host.Find<DataManager>().myPlayerData;
        // -1 in the first slot removes the starting ninja, so nothing kills the monsters and they
        // reach the wall.
        p.placed_shuriken[0] = -1;
        host.Run(ToBattle + "\nwait 70");
        var result = host.Find<BattleResult>();
        Assert.True(result.gameObject.activeSelf);
        Assert.True(result.okBtnObj.activeSelf);
        // A lost battle offers no ad bonus buttons.
        Assert.False(result.adsbonusBtnGroupTr.gameObject.activeSelf);
        Assert.Equal(1, p.stage);
        Assert.Equal(1, p.current_defensep);
        var screen = host.Run("press MainManager BattleEnd\nwait 2\ntap BattleBtn\nshow");
        // The battle screen shows the wall left at 1 out of 50.
        Assert.Contains("battleDurability_text: 1/50", screen);
    }

    [Fact]
    public void SixSkillsActInBattle()
    {
        using var host = Play.NewPlayer();
        var p = host.Find<DataManager>().myPlayerData;
        // Level 1 in each of the six active slots makes every skill castable.
        for (int i = 0; i < 6; i++) p.activeSkill[i] = 1;
        p.passiveSkill[2] = 255;   // 70 mana, enough for all six
        p.placed_shuriken[0] = -1; // no ninja: monsters die only by the skills
        var bm = host.Find<BattleManager>();
        // The 20 s let monsters march onto the field, so the freeze and the attacks have targets.
        host.Run(ToBattle + "\nwait 20");
        // Runs the cast; mana goes down by the skill's cost (give or take the regeneration of the cast's frames).
        // Returns the monsters that marched before it.
        List<MonsterBasic> Cast(string commands, float cost)
        {
            var marching = Marching(host);
            float mana = bm.currentMana;
            host.Run(commands);
            // The slack covers mana regained during the cast's frames. With cost 10, a drop from
            // 70 to 60.1 passes: 9.9 lies within 9.7 to 10.01.
            Assert.InRange(mana - bm.currentMana, cost - 0.3f, cost + 0.01f);
            return marching;
        }

        // Index 0 sets the critical buff.
        Cast("press BattleManager CastingSkill 0", 10);
        Assert.True(bm.criticalFlag);
        // Index 3 speeds up the battle and the placed ninja.
        Cast("press BattleManager CastingSkill 3", 13);
        Assert.True(bm.fastFlag);
        Assert.True(host.Find<ShurikenNinja>().fastflag);
        // Index 2 freezes the monsters then marching.
        Cast("press BattleManager CastingSkill 2", 12);
        var frozen = Marching(host);
        var ys = frozen.Select(m => m.transform.position.y).ToList();
        host.Run("wait 1");
        Assert.NotEmpty(frozen);
        Assert.All(frozen, m => Assert.True(m.absolutelystopFlag));
        // Frozen monsters keep exactly the same y for the whole second.
        Assert.Equal(ys, frozen.Select(m => m.transform.position.y));

        // Lightning (index 4) is a tap 0.3 below the first marcher; some monster that was marching
        // before the cast must now be dead.
        Assert.Contains(Cast("press BattleManager CastingSkill 4\ntap " + At(Marching(host)[0].transform.position, -0.3f), 6), m => m.dieFlag);
        var x = Marching(host)[0].transform.position.x.ToString(CultureInfo.InvariantCulture);
        // The cut (index 5) is a zero-length drag at that monster's x and y 15; it must kill a
        // marcher and also set stopFlag.
        Assert.Contains(Cast("press BattleManager CastingSkill 5\ndrag " + x + " 15 " + x + " 15", 20), m => m.dieFlag);
        Assert.True(bm.stopFlag);
        for (int i = 0; i < 10 && Marching(host).Count == 0; i++) host.Run("wait 0.5");   // the cut may have taken them all
        // The storm (index 1) is dragged from -10.25, 15 to a marcher; its kills come later, so
        // they are checked only after the 1.1 s wait.
        var stormed = Cast("press BattleManager CastingSkill 1\ndrag -10.25 15 " + At(Marching(host)[0].transform.position), 8);
        host.Run("wait 1.1");
        Assert.Contains(stormed, m => m.dieFlag);
    }

    [Fact]
    public void FastSkillMarksEveryPlacedNinjaTheStartingShurikenToo()
    {
        using var host = Play.NewPlayer();
        var p = host.Find<DataManager>().myPlayerData;
        p.activeSkill[3] = 1;
        p.passiveSkill[2] = 255;
        var zilpung = host.Find<BattleManager>().zilpungGroupObj.transform;
        host.Run(ToBattle + "\nwait 20\npress BattleManager CastingSkill 3");
        // Slot 0 still holds ninja 0, the starting one the fast skill must mark too.
        Assert.Equal(0, p.placed_shuriken[0]);
        Assert.True(zilpung.GetChild(0).gameObject.activeSelf);
        Assert.False(zilpung.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void BossCallsItsPackAndItsDeathWins()
    {
        using var host = Play.NewPlayer();
        var p = host.Find<DataManager>().myPlayerData;
        // Stage 20 is set both as progress and as the stage to play, which makes the next battle
        // the boss stage.
        p.stage = p.current_stage = 20;
        p.placed_shuriken[0] = -1;   // no ninja: the boss lives to call its pack
        p.activeSkill[5] = 1;
        // Only the cut is given, and just enough mana for it.
        p.passiveSkill[2] = 5;       // 20 mana for the timespace cut
        var mm = host.Find<MainManager>();
        host.Run(ToBattle + "\nwait 4");
        // About 4 s in, a warning panel announces the boss.
        Assert.True(mm.warningPanel.activeSelf);
        host.Run("wait 25.5");
        var boss = Marching(host).Single(m => m.BossFlag);
        // By 29.5 s the boss has called its pack: 21 monsters of number 68 march with it.
        Assert.Equal(21, Marching(host).Count(m => m.monsterNum == 68));
        var x = boss.transform.position.x.ToString(CultureInfo.InvariantCulture);
        // One cut at the boss's x must kill the boss and leave nothing marching.
        host.Run("press BattleManager CastingSkill 5\ndrag " + x + " 15 " + x + " 15");
        Assert.True(boss.dieFlag);
        Assert.Empty(Marching(host));
        host.Run("wait 2.5");
        // 2.5 s later the success title shows, and the stage has moved on to 21.
        Assert.True(host.Find<BattleManager>().successTitleObj.activeSelf);
        Assert.Equal(21, p.stage);
    }

    // The rules those jobs rest on.

    [Fact]
    public void SkillsRefusedOrCancelledSpendNothingAndBuffsEnd()
    {
        using var host = Play.NewPlayer();
        var p = host.Find<DataManager>().myPlayerData;
        for (int i = 0; i < 6; i++) p.activeSkill[i] = 1;
        p.passiveSkill[2] = 130;   // 45 mana
        p.placed_shuriken[0] = -1;
        var bm = host.Find<BattleManager>();
        host.Run("press BattleManager CastingSkill 0");
        Assert.False(bm.criticalFlag);   // no battle
        // The storm dropped on the wall, the cut outside the field, the lightning on no monster.
        host.Run(ToBattle + "\nwait 10\npress BattleManager CastingSkill 1\ndrag -10.25 15 -10.25 5\n"
            + "press BattleManager CastingSkill 5\ndrag -10.25 15 -5 15\npress BattleManager CastingSkill 4\ntap -10.25 9");
        // Each of the three drops was refused, so no mana was spent and the cancel banner shows.
        Assert.Equal(bm.maxMana, bm.currentMana);
        Assert.True(bm.cancelBannerObj.activeSelf);
        // The second critical is cooling down; the cut (20) finds 10 mana left.
        host.Run("press BattleManager CastingSkill 0\npress BattleManager CastingSkill 0\npress BattleManager CastingSkill 3\n"
            + "press BattleManager CastingSkill 2\npress BattleManager CastingSkill 5");
        // Spent: critical 10 + fast 13 + freeze 12 = 35, leaving 10, too little for the cut's 20;
        // the 0.2 of slack covers regeneration.
        Assert.InRange(bm.currentMana, bm.maxMana - 35, bm.maxMana - 34.8f);
        // The refused cut leaves the skill state back at 0.
        Assert.Equal(0, bm.skillState);
        var frozen = Marching(host);
        Assert.NotEmpty(frozen);
        host.Run("wait 3.5");
        // After 3.5 s the critical, fast and stop buffs have all ended, and the freeze with them.
        Assert.False(bm.criticalFlag || bm.fastFlag || bm.stopFlag || host.Find<ShurikenNinja>().fastflag);
        Assert.All(frozen, m => Assert.False(m.absolutelystopFlag));
    }

    [Fact]
    public void BackPanelStopsTimeAndCancelLoses()
    {
        using var host = Play.NewPlayer();
        var p = host.Find<DataManager>().myPlayerData;
        p.placed_shuriken[0] = -1;
        var bm = host.Find<BattleManager>();
        // Escape opens the back panel, and time stops while it is open.
        host.Run(ToBattle + "\nwait 12\nkey Escape");
        Assert.True(bm.battleBackPanel.activeSelf);
        var monster = Marching(host)[0].transform;
        float y = monster.position.y;
        host.Run("wait 1");
        Assert.Equal(y, monster.position.y);
        // A second Escape closes the panel and the marching resumes.
        host.Run("key Escape\nwait 1");
        Assert.False(bm.battleBackPanel.activeSelf);
        Assert.True(monster.position.y < y);
        // Cancelling from the panel loses: timeScale is back to 1 and the result ends like the
        // lost battle above, with stage 1 and the wall at 1.
        host.Run("key Escape\npress BattleManager battleCancel\nwait 5");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(host.Find<BattleResult>().gameObject.activeSelf);
        Assert.Equal(1, p.stage);
        Assert.Equal(1, p.current_defensep);
    }

    [Fact]
    public void LastMonsterHittingStandingWallWins()
    {
        using var host = Play.NewPlayer();
        var p = host.Find<DataManager>().myPlayerData;
        p.placed_shuriken[0] = -1;
        // A high wall level and a durability of 100 let the wall outlast every monster of stage 1
        // with no ninja.
        p.defenseLevel[0] = 50;
        p.current_defensep = 100;
        host.Run(ToBattle + "\nwait 75");
        var result = host.Find<BattleResult>();
        Assert.True(result.okBtnObj.activeSelf);
        Assert.Equal(2, p.stage);
        // With no kills there is no gold, and a win in which monsters hit the wall is not perfect.
        Assert.Equal(0, result.got_gold);
        Assert.False(result.perfectFlag);
    }

    [Fact]
    public void ReplayedStageSkipsEventAndKeepsStage()
    {
        using var host = Play.NewPlayer();
        var p = host.Find<DataManager>().myPlayerData;
        // With stage 4 reached, BattleStartPrev plays the stage before it, 3.
        p.stage = 4;
        p.shurikenLevel[0] = 20;   // one hit a monster
        host.Run("tap BattleBtn\npress MainManager BattleStartPrev\nwait 8");
        Assert.Equal(3, p.current_stage);
        Assert.True(host.Find<MainManager>().battlePanel.activeSelf);   // no stage-3 event dialog first
        host.Run("wait 45");
        Assert.True(host.Find<BattleResult>().got_gold > 0);
        // Replaying an earlier stage leaves the progress at 4.
        Assert.Equal(4, p.stage);
        host.Run("press MainManager BattleEnd\nwait 2");
        // After BattleEnd the stage to play is back to the reached one.
        Assert.Equal(4, p.current_stage);
    }
}
