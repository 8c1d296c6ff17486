// The rules the jobs rest on: prices, league scaling, quest billing, reward packing, stage pages, the ad
// monster's tiers, the result bonus, achievements, the save's format, coupon ids, treasure bonuses, wall damage.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.Engine;
using Object = UnityEngine.Object;

public class RuleTests
{
    static string Label(Transform row, int a, int b) => row.GetChild(a).GetChild(b).GetComponent<Text>().text;

    // Each case: the list, the row, the level set, the price charged and its label. A purse one short is
    // refused with its popup; the exact price buys one level.
    [Fact]
    public void PricesStepAndCapAndAPurseOneShortIsRefused()
    {
        using var host = Play.NewPlayer();
        var mm = host.Find<MainManager>();
        var pd = host.Find<DataManager>().myPlayerData;
        // Each list: the save's levels, the group of its rows, paid in jewels, its buy method and (at level 0) its open method.
        var lists = new System.Collections.Generic.Dictionary<string, (string save, string group, bool jewel, string buy, string open)>
        {
            ["Passive"] = ("passiveSkill", "passiveGroupTr", true, "upgradePassiveSkill", null),
            ["Active"] = ("activeSkill", "activeGroupTr", false, "upgradeActive", "openActive"),
            ["Shuriken"] = ("shurikenLevel", null, false, "upgradeShuriken", "craftShuriken"),
            ["Defense"] = ("defenseLevel", "defenseGroupTr", false, "upgradeDefense", null),
            ["Samurai"] = ("samuraiSkill", "samuraiGroupTr", false, "upgradeSamurai", null),
            ["Recycle"] = ("recycleLevel", "recyleGroupTr", true, "upgradeRecycle", "openRecycle"),
            ["Goose"] = ("gooseLevel", "gooseGroupTr", true, "upgradeGoose", null),
        };
        var cases = new (string list, int i, int level, int price, string label)[]
        {
            ("Passive", 0, 144, 29, "X 29"),
            ("Passive", 0, 150, 30, "X 30"),
            ("Passive", 3, 5, 2, "X 2"),
            ("Active", 0, 19, 500, "500 GOLD"),
            ("Active", 0, 20, 800, "800 GOLD"),
            ("Active", 1, 4, 500, "500 GOLD"),
            ("Active", 1, 5, 1000, "1000 GOLD"),
            ("Active", 2, 99, 20000, "20000 GOLD"),
            ("Active", 3, 5, 6000, "6000 GOLD"),
            ("Active", 4, 20, 4500, "4500 GOLD"),
            ("Active", 5, 20, 13000, "13000 GOLD"),
            ("Active", 3, 0, 5000, "5000 GOLD\n배우기"),
            ("Shuriken", 1, 4, 30, "30 GOLD"),
            ("Shuriken", 1, 5, 36, "36 GOLD"),
            ("Shuriken", 2, 0, 300, "300 GOLD\n제작하기"),
            ("Defense", 0, 9, 100, "100 GOLD"),
            ("Defense", 0, 10, 200, "200 GOLD"),
            ("Defense", 1, 0, 1000, "1000 GOLD"),
            ("Defense", 1, 1, 5000, "5000 GOLD"),
            ("Samurai", 0, 9, 900, "900 GOLD"),
            ("Samurai", 1, 10, 1800, "1800 GOLD"),
            ("Samurai", 2, 2, 60000, "60000 GOLD"),
            ("Recycle", 0, 4, 1, "X 1 강화"),
            ("Recycle", 0, 5, 2, "X 2 강화"),
            ("Recycle", 3, 5, 5, "X 5 강화"),
            ("Recycle", 4, 2, 7, "X 7 강화"),
            ("Recycle", 3, 0, 9, null),
            ("Goose", 1, 49, 1, "X 1"),
        };
        foreach (var c in cases)
        {
            var (save, group, jewel, buy, open) = lists[c.list];
            if (c.level == 0 && open != null) buy = open;
            var levels = (int[])typeof(PlayerData).GetField(save).GetValue(pd);
            var popup = jewel ? mm.noJewelPopupPanel : mm.noGoldPopupPanel;
            Frame(() =>
            {
                levels[c.i] = c.level;
                if (c.list == "Defense" && c.i == 1) pd.defenseLevel[0] = c.level * 10 + 9;   // capacity n needs durability (n + 1) * 10 - 1
                pd.gold = pd.jewel = c.price - 1;
                popup.SetActive(false);
            });
            host.Run("press MainManager refresh" + c.list + "List");
            var row = group == null ? mm.shurikenGroupTrs[c.i] : ((Transform)typeof(MainManager).GetField(group).GetValue(mm)).GetChild(c.i);
            if (c.label != null) Assert.Equal(c.label, Label(row, buy == open ? 7 : 5, 0));
            host.Run("press MainManager " + buy + " " + c.i);
            Assert.True(popup.activeSelf, buy + " at " + c.level + " with one short");
            Assert.Equal(c.level, levels[c.i]);
            Assert.Equal(c.price - 1, jewel ? pd.jewel : pd.gold);
            Frame(() => { pd.gold = pd.jewel = c.price; popup.SetActive(false); });
            host.Run("press MainManager " + buy + " " + c.i);
            Assert.False(popup.activeSelf, buy + " at " + c.level);
            Assert.Equal(c.level + 1, levels[c.i]);
            Assert.Equal(0, jewel ? pd.jewel : pd.gold);
        }

        // Caps show the maxed view (child 6) instead of the button (child 5): passive 1 past 100, active 2 at 100,
        // durability at 99, capacity at 3; capacity below its durability level is locked (child 7).
        Frame(() =>
        {
            pd.passiveSkill[1] = 100; pd.passiveSkill[0] = 501; pd.activeSkill[2] = 100;
            pd.defenseLevel[0] = 99; pd.defenseLevel[1] = 3;
        });
        host.Run("press MainManager refreshPassiveList\npress MainManager refreshActiveList\npress MainManager refreshDefenseList");
        bool Maxed(Transform row) => row.GetChild(6).gameObject.activeSelf && !row.GetChild(5).gameObject.activeSelf;
        Assert.False(Maxed(mm.passiveGroupTr.GetChild(1)));
        Assert.True(Maxed(mm.passiveGroupTr.GetChild(0)));
        Assert.True(Maxed(mm.activeGroupTr.GetChild(2)));
        Assert.True(Maxed(mm.defenseGroupTr.GetChild(0)));
        Assert.True(Maxed(mm.defenseGroupTr.GetChild(1)));
        Assert.Equal("최대 인원 9명", Label(mm.defenseGroupTr, 1, 4));
        Frame(() => { pd.defenseLevel[0] = 18; pd.defenseLevel[1] = 1; });
        host.Run("press MainManager refreshDefenseList");
        Assert.False(mm.defenseGroupTr.GetChild(1).GetChild(5).gameObject.activeSelf);
        Assert.Equal("내구도 강화\n레벨 20필요", Label(mm.defenseGroupTr.GetChild(1), 7, 0));

        // Wall repair: 10 gold a missing point, times stage / 15 + 1 (12 missing of 50).
        foreach (var (stage, price) in new[] { (14, 120), (15, 240), (40, 360) })
        {
            Frame(() => { pd.defenseLevel[0] = 0; pd.stage = stage; pd.current_defensep = 38; pd.gold = price - 1; mm.noGoldPopupPanel.SetActive(false); });
            host.Run("press MainManager refreshDefenseList");
            Assert.Equal(price + " GOLD", Label(mm.defenseGroupTr.GetChild(2), 5, 0));
            host.Run("press MainManager repairDefenseWall");
            Assert.True(mm.noGoldPopupPanel.activeSelf);
            Assert.Equal(38, pd.current_defensep);
            Frame(() => pd.gold = price);
            host.Run("press MainManager repairDefenseWall");
            Assert.Equal((50, 0), (pd.current_defensep, pd.gold));
        }
        Assert.True(mm.defenseGroupTr.GetChild(2).GetChild(6).gameObject.activeSelf);   // a whole wall offers no repair
    }

    // Monsters and bosses take league (stage - 1) / 100 from the table up to league 10; past it, league 10's
    // entry scaled by half per league more, and the extra gem chance grows 1.5 a league up to 30.
    [Fact]
    public void MonstersAndBossesScaleByLeagueAndPastLeagueTen()
    {
        using var host = Play.NewPlayer();
        var dm = host.Find<DataManager>();
        var bm = host.Find<BattleManager>();
        var sp = host.Find<MonsterSpawner>();
        Frame(() => dm.myPlayerData.passiveSkill[4] = 10);   // gold rate 1.1
        host.Run("press BattleManager refreshSkillData");
        MonsterBasic Make(int stage, int boss)
        {
            MonsterBasic m = null;
            Frame(() =>
            {
                dm.myPlayerData.current_stage = stage;
                m = Object.Instantiate(boss < 0 ? sp.monsterPrefabs[0] : sp.bossPrefabs[boss]).GetComponent<MonsterBasic>();
                if (boss < 0) m.InitMonster(bm, dm.myMonsterData.monsters[0]);
                else m.InitMonster(bm, dm.myBossData.bosses[boss]);
                Object.Destroy(m.gameObject);
            });
            return m;
        }
        // monster 0: health 20, speed 8, gold 5, tier 0
        foreach (var (stage, hp, speed, gold, gem) in new[] {
            (1, 20f, 0.728f, 5, 1f), (1000, 17210f, 1.0556f, 524, 10f), (1001, 20120f, 1.092f, 583, 11f),
            (1101, 30180f, 1.092f, 874, 12.5f), (1201, 40240f, 1.092f, 1166, 14f), (2901, 211260f, 1.092f, 6121, 39.5f), (3101, 231380f, 1.092f, 6704, 41f) })
        {
            var m = Make(stage, -1);
            Assert.Equal((hp, gold, gem), (m.maxHealth, m.hasGold, m.jewel_rate));
            Assert.Equal(speed, m.speed, 3);
        }
        // bosses: 0 (health 150, gold 100) with the boss bonus, 10 and 15 with tier 1's and 3's; no gem bonus
        foreach (var (stage, boss, hp, gold) in new[] {
            (1000, 0, 86325f, 1100), (1001, 0, 100900f, 1210), (1101, 0, 151350f, 1815), (1001, 10, 25200f, 4642), (1101, 15, 49200f, 15675) })
        {
            var b = Make(stage, boss);
            Assert.Equal((hp, gold, 1f, 300 + boss), (b.maxHealth, b.hasGold, b.jewel_rate, b.monsterNum));
        }
        Assert.Equal((1, 1.2f), (Make(1101, 15).skillNum, Make(1101, 15).skillActionDelay));
    }

    // Treasures: 3 or more add 5 to the mana maximum, 9 or more add 0.3 to the gold rate; the skill levels set
    // the buff times and damages, and only learnt skills get their buttons.
    [Fact]
    public void SkillDataTakesTreasureBonusesAtThreeAndNine()
    {
        using var host = Play.NewPlayer();
        var pd = host.Find<DataManager>().myPlayerData;
        var bm = host.Find<BattleManager>();
        foreach (var (treasures, mana, gold) in new[] { (2, 21f, 1.2f), (3, 26f, 1.2f), (8, 26f, 1.2f), (9, 26f, 1.5f) })
        {
            Frame(() =>
            {
                pd.passiveSkill[2] = 10; pd.passiveSkill[3] = 10; pd.passiveSkill[4] = 20; pd.passiveSkill[5] = 10;
                pd.activeSkill = new[] { 3, 2, 0, 3, 2, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
                for (int i = 0; i < pd.treasuresFlag.Length; i++) pd.treasuresFlag[i] = i < treasures;
            });
            host.Run("press MainManager refreshPreciousBuff\npress BattleManager refreshSkillData");
            Assert.Equal(mana, bm.maxMana, 4);
            Assert.Equal(gold, bm.gold_rate, 4);
        }
        Assert.Equal(new[] { 0.3f, 0.8f, 2.2f, 2.93f, 3.5f }, new[] { bm.jewel_rate, bm.addMana, bm.criticalActivateTime, bm.stopActivateTime, bm.fastActivateTime }.Select(f => MathF.Round(f, 4)));
        Assert.Equal((80, 5300, 8500), (bm.shurikenStormDamage, bm.lightningDamage, bm.timespaceDamage));
        Assert.Equal("110111", string.Concat(Enumerable.Range(0, 6).Select(i => bm.ActiveBtnGroupTr.GetChild(i).gameObject.activeSelf ? 1 : 0)));
    }

    // A monster at the wall costs 6 plus 3 a full hundred stages; a boss breaks the wall, the battle is lost and
    // the wall is left at 1.
    [Fact]
    public void WallDamageGrowsByHundredStagesAndABossBreaksIt()
    {
        using var host = Play.NewPlayer();
        var dm = host.Find<DataManager>();
        var bm = host.Find<BattleManager>();
        var sp = host.Find<MonsterSpawner>();
        var wall = host.FindObject("CastleWall").transform;
        Frame(() => { dm.myPlayerData.defenseLevel[0] = 50; dm.myPlayerData.current_defensep = 100; });
        host.Run("press MainManager BattleStart\nwait 7");
        Assert.True(bm.battleFlag);
        void Drop(int stage, bool boss) => Frame(() =>
        {
            dm.myPlayerData.current_stage = stage;
            var go = Object.Instantiate(boss ? sp.bossPrefabs[0] : sp.monsterPrefabs[0]);
            go.transform.parent = sp.monsterPTr;
            if (boss) go.GetComponent<MonsterBasic>().InitMonster(bm, dm.myBossData.bosses[0]);
            else go.GetComponent<MonsterBasic>().InitMonster(bm, dm.myMonsterData.monsters[0]);
            go.transform.position = wall.position;
        });
        foreach (var (stage, left) in new[] { (100, 94), (101, 85), (201, 73), (1001, 37) })
        {
            Drop(stage, false);
            host.Run("wait 0.1");
            Assert.Equal((float)left, bm.currentDurability);
            Assert.Equal(left, dm.myPlayerData.current_defensep);
        }
        Assert.True(bm.battleFlag);
        Assert.False(bm.perfectFlag);
        Drop(1, true);
        host.Run("wait 1.5");
        Assert.False(bm.battleFlag);
        Assert.Equal((0f, 1), (bm.currentDurability, dm.myPlayerData.current_defensep));
        Assert.True(bm.faildTitleObj.activeSelf);
    }

    // Kills count for accepted monster quests (slots 0-8) only within the slot's band: tier base + 100 stages
    // chosen by league_level; 999 takes any monster, 399 any boss. Clears count with one listed ninja (type 1) or
    // the set number placed (type 2) within the quest's stages; common quests copy levels, crafts and purse.
    [Fact]
    public void QuestBillingCountsWithinBandsAndWildcards()
    {
        using var host = Play.NewPlayer();
        var mm = host.Find<MainManager>();
        var pd = host.Find<DataManager>().myPlayerData;
        // slots 0 and 3: any monster (999), slot 1 and 4: any boss (399); slot 4 not accepted
        string Kill(int stage, int monster, int part0 = 0) { string r = null; Frame(() =>
        {
            foreach (var q in pd.questState) q.current_amount = 0;
            pd.questState[0].acceptFlag = pd.questState[1].acceptFlag = pd.questState[3].acceptFlag = true;
            pd.questState[0].current_part_index = part0;
            mm.refreshQuestType();
            pd.current_stage = stage;
            mm.checkMonsterBilling(monster);
            r = string.Concat(new[] { 0, 1, 3, 4 }.Select(i => pd.questState[i].current_amount));
        }); return r; }
        Assert.Equal(new[] { "0000", "1000", "1100", "0000", "0010", "0010" },
            new[] { Kill(100, 5), Kill(101, 5), Kill(200, 300), Kill(201, 305), Kill(401, 7), Kill(500, 300) });
        // slot 0 at part 1: monster 5 only; at part 2: league level 2, stages 201-300
        Assert.Equal(new[] { "1000", "0000", "0000", "1000" }, new[] { Kill(150, 5, 1), Kill(150, 6, 1), Kill(150, 5, 2), Kill(300, 5, 2) });

        // slot 2, part 0: one ninja of shuriken 0-2, stages 101-120; part 1: three placed, stages 101-150
        int Clear(int part, int stage, bool accepted, params int[] placed) { int r = 0; Frame(() =>
        {
            pd.questState[2] = new QuestSaveData { current_part_index = part, acceptFlag = accepted };
            for (int i = 0; i < 3; i++) pd.placed_shuriken[i] = i < placed.Length ? placed[i] : -1;
            mm.refreshQuestType();
            pd.current_stage = stage;
            mm.checkClearBilling();
            r = pd.questState[2].current_amount;
        }); return r; }
        Assert.Equal(new[] { 0, 1, 1, 0, 0, 0, 0 }, new[] { Clear(0, 100, true, 2), Clear(0, 101, true, 2), Clear(0, 120, true, 0),
            Clear(0, 121, true, 0), Clear(0, 110, true, 0, 1), Clear(0, 110, true, 3), Clear(0, 110, false, 0) });
        Assert.Equal(new[] { 1, 0, 0 }, new[] { Clear(1, 150, true, 0, 1, 2), Clear(1, 150, true, 0, 1), Clear(1, 151, true, 0, 1, 2) });

        // common: slot 9 the top recycle level of 0-3 (part 0) or goose level of 0-2 (part 1), slot 10 crafts, slot 11 gold or jewel
        string Common(int part) { string r = null; Frame(() =>
        {
            pd.questState[9].current_part_index = pd.questState[11].current_part_index = part;
            pd.recycleLevel = new[] { 2, 7, 1, 3, 50, 0, 0, 0, 0, 0 };
            pd.gooseLevel = new[] { 4, 9, 0, 30, 0 };
            pd.shurikenLevel[1] = 3; pd.shurikenLevel[2] = 0;
            pd.gold = 4321; pd.jewel = 21;
            mm.refreshQuestType();
            mm.checkCommonQuestBilling();
            r = string.Join(",", new[] { 9, 10, 11 }.Select(i => pd.questState[i].current_amount));
        }); return r; }
        Assert.Equal("7,2,4321", Common(0));
        Assert.Equal("9,2,21", Common(1));
    }

    // A coupon's reward is a record of its own: a quest shown before it keeps the table's reward. Slots 0 and 6
    // share a record (1000 gold, 5 jewels); slot 6 pays it five times.
    [Fact]
    public void CouponRewardLeavesTheQuestRecordShownBeforeIt()
    {
        using var host = Play.NewPlayer();
        var mm = host.Find<MainManager>();
        var pd = host.Find<DataManager>().myPlayerData;
        host.Run("press MainManager getRewardQuest 0\npress MainManager hideRewardPanel");
        Frame(() => mm.showCouponReward(500, 7));
        host.Run("press MainManager hideRewardPanel");
        int gold = pd.gold, jewel = pd.jewel;
        var shown = host.Run("press MainManager getRewardQuest 6\nshow\npress MainManager hideRewardPanel");
        Assert.Contains("rewardGroupTr/0/1: 5000 골드", shown);
        Assert.Equal((gold + 5000, jewel + 25), (pd.gold, pd.jewel));
    }

    // An event's result id above 100 packs its reward: jewels id % 100, gold id / 10 * 10 from 200 on; below
    // 100 it names a picture (0-5 their own, 6-22 a shuriken, 23 on a skill).
    [Fact]
    public void EventRewardsPackJewelAndGoldInTheId()
    {
        using var host = Play.NewPlayer();
        var mm = host.Find<MainManager>();
        var dm = host.Find<DataManager>();
        var er = host.Find<EventResult>();
        string Result(int id)
        {
            Frame(() => { mm.eventResultPanel.SetActive(true); er.ResultInit(id, "result text"); });
            var shown = host.Run("show");
            var lines = shown.Split('\n').Where(l => l.Contains("eventResultPanel/Gold") || l.Contains("eventResultPanel/Jewel")).Select(l => l.Trim().Substring(l.LastIndexOf('/') + 1));
            var image = Enumerable.Range(0, er.eventImgs.Length).Where(i => er.eventImgs[i].activeSelf);
            return string.Join(" ", lines.Concat(image.Select(i => "img" + i)));
        }
        Assert.Equal("jewelText: 50", Result(150));
        Assert.Equal("goldText: 200 jewelText: 5", Result(205));
        Assert.Equal("goldText: 1010 jewelText: 15", Result(1015));
        Assert.Equal("goldText: 300", Result(300));
        Assert.Equal("", Result(100));
        Assert.Equal("img5", Result(5));
        Assert.Equal("img6", Result(21));
        Assert.Same(er.shurikenSprites[15], er.eventImgs[6].GetComponent<Image>().sprite);
        Assert.Equal("img7", Result(23));
        Assert.Same(er.skillSPrites[0], er.eventImgs[7].GetComponent<Image>().sprite);

        // The victory after the event pays what the id packs (events of stages 12, 67 and 3: ids 205, 1015, 0).
        foreach (var (ev, gold, jewel) in new[] { (5, 200, 5), (24, 1010, 15), (1, 0, 0) })
        {
            var pd = dm.myPlayerData;
            Frame(() =>
            {
                pd.stage = pd.current_stage = dm.myEventData.events[ev].stage;
                pd.gold = pd.jewel = 0;
                mm.current_event = dm.myEventData.events[ev];
                mm.ShowVictoryResult();
            });
            Assert.Equal((gold, jewel), (pd.gold, pd.jewel));
        }
    }

    // Stage lists: tier t, page p, slot i is stage i + 20p + 100t + 1, shown without the tier's hundreds; only
    // stages reached show; below tier 10 a tier has five pages, tier 10 goes on.
    [Fact]
    public void StageListNumbersPagesAndTiers()
    {
        using var host = Play.NewPlayer();
        var mm = host.Find<MainManager>();
        var pd = host.Find<DataManager>().myPlayerData;
        var sel = host.Find<BattleSelectStage>();
        string Page() => string.Join(",", Enumerable.Range(0, 20).Where(i => sel.stageListTr.GetChild(i).gameObject.activeSelf)
            .Select(i => sel.stageListTr.GetChild(i).GetChild(1).GetComponent<Text>().text)) + (sel.prevBtn.activeSelf ? " <" : "") + (sel.nextBtn.activeSelf ? " >" : "");
        string Tiers() => string.Concat(Enumerable.Range(0, 11).Select(i => mm.tierGroupTr.GetChild(i).GetComponent<Button>().enabled ? 1 : 0));

        Frame(() => pd.stage = 1);
        host.Run("press MainManager showBattleSelectTierPanel");
        Assert.Equal("10000000000", Tiers());
        Frame(() => pd.stage = 145);
        host.Run("press MainManager showBattleSelectTierPanel\npress MainManager showBattleSelectStagePanel 0\npress BattleSelectStage nextStageList\npress BattleSelectStage nextStageList\npress BattleSelectStage nextStageList\npress BattleSelectStage nextStageList");
        Assert.Equal("11000000000", Tiers());
        Assert.Equal(string.Join(",", Enumerable.Range(81, 20)) + " <", Page());
        host.Run("press MainManager showBattleSelectStagePanel 1");
        Assert.Equal(string.Join(",", Enumerable.Range(1, 20)) + " >", Page());
        host.Run("press BattleSelectStage nextStageList\npress BattleSelectStage nextStageList");
        Assert.Equal("41,42,43,44,45 <", Page());
        host.Run("press MainManager BattleStart 4");
        Assert.Equal((145, "045", "3"), (pd.current_stage, mm.stageText.text, mm.rankText.text));

        Frame(() => pd.stage = 1300);
        host.Run("press MainManager showBattleSelectTierPanel\npress MainManager showBattleSelectStagePanel 10\n" + string.Concat(Enumerable.Repeat("press BattleSelectStage nextStageList\n", 5)));
        Assert.Equal("11111111111", Tiers());
        Assert.Equal(string.Join(",", Enumerable.Range(101, 20)) + " < >", Page());
        Assert.Equal(1101, sel.getSelectStage(0));
    }

    // The ad monster offers gold by the quarter of the stage within its league, scaled by the league (capped at 10).
    [Fact]
    public void AdMonsterGoldTiersByStageQuarterAndLeague()
    {
        using var host = Play.NewPlayer();
        var pd = host.Find<DataManager>().myPlayerData;
        var admon = host.Find<MainManager>().adsMonObj;
        foreach (var (stage, offer) in new[] { (24, "900 ~ 1300"), (25, "1100 ~ 1500"), (50, "1300 ~ 1800"), (75, "1700 ~ 2200"),
            (100, "900 ~ 1300"), (101, "4350 ~ 4950"), (1101, "35400 ~ 37800"), (1175, "40200 ~ 43200") })
        {
            Frame(() => { pd.stage = stage; admon.SetActive(true); });
            Assert.Contains("AdsPopup/AdsGoldText: " + offer + "\n", host.Run("tap AdsMon\nshow\npress AdmonManager hideAdsPopup").Replace("\r", ""));
        }
    }

    // A won battle's result: 10 % bonus, 10 % more when perfect, the jewels as got; the ad button offers the
    // whole times 2, 3 or 5 (the shown button says which); OK pays gold * 1.1 (+ 0.1 perfect) and the jewels.
    [Fact]
    public void BattleResultPaysBonusAndPerfectBonus()
    {
        using var host = Play.NewPlayer();
        var mm = host.Find<MainManager>();
        var pd = host.Find<DataManager>().myPlayerData;
        var result = host.Find<BattleResult>();
        foreach (var (got, jewel, perfect, bonus, offer, paid) in new[] { (1000, 2, true, "100", 1200, 1200), (1234, 0, false, "123", 1357, 1357) })
        {
            Frame(() =>
            {
                pd.gold = pd.jewel = 0;
                mm.resultPanel.SetActive(true);
                result.InitBattleResult(got, jewel, perfect, true);
            });
            var shown = host.Run("wait 3\nshow");
            Assert.Contains("GotGold/GotGoldText: " + got, shown);
            Assert.Contains("Bonus/BonusGoldText: " + bonus, shown);
            Assert.Equal(perfect, shown.Contains("PerfectGoldObj/PerfectGoldText: " + bonus));
            Assert.Equal(jewel > 0, shown.Contains("GotJewelObj/GotJewelText: " + jewel));
            int k = Enumerable.Range(0, 3).Single(i => result.adsbonusBtnGroupTr.GetChild(i).gameObject.activeSelf);
            var button = result.adsbonusBtnGroupTr.GetChild(k).GetChild(0);
            Assert.Equal((offer * new[] { 2, 3, 5 }[k]).ToString(), button.GetChild(0).GetChild(0).GetComponent<Text>().text);
            Assert.Equal(jewel > 0, button.GetChild(1).gameObject.activeSelf);
            host.Run("press MainManager BattleEnd\nwait 1.5");
            Assert.Equal((paid, jewel), (pd.gold, pd.jewel));
            Assert.False(mm.resultPanel.activeSelf);
        }
    }

    // Achievements count up to their thresholds (3: 50, 7 and 8: 100, 9: 15; 0, 1, 5, 6 at once; 2 and 4 at 30:
    // ProgressTests), unlock once, and pay their reward when the popup closes; then they are done (999).
    [Fact]
    public void AchievementsUnlockAtTheirThresholdsOnce()
    {
        using var host = Play.NewPlayer();
        var mm = host.Find<MainManager>();
        var pd = host.Find<DataManager>().myPlayerData;
        var popup = mm.achieveRewardPopup;
        foreach (var (n, threshold, gold, jewel) in new[] { (3, 50, 500, 0), (7, 100, 1500, 0), (9, 15, 0, 10), (5, 1, 0, 5) })
        {
            Frame(() => { pd.achiveCnt[n] = Math.Max(0, threshold - 2); pd.gold = pd.jewel = 0; });
            if (threshold > 1)
            {
                host.Run("press DataManager AddAchieve " + n + "\nwait 0.1");
                Assert.False(popup.activeSelf, "achievement " + n + " one short");
                Assert.Equal(threshold - 1, pd.achiveCnt[n]);
            }
            host.Run("press DataManager AddAchieve " + n + "\nwait 0.1");
            Assert.True(popup.activeSelf, "achievement " + n);
            Assert.Equal(999, pd.achiveCnt[n]);
            Assert.Equal((gold > 0, jewel > 0), (popup.transform.GetChild(2).GetChild(0).gameObject.activeSelf, popup.transform.GetChild(2).GetChild(1).gameObject.activeSelf));
            Assert.Equal(Math.Max(gold, jewel).ToString(), popup.transform.GetChild(2).GetChild(gold > 0 ? 0 : 1).GetChild(1).GetComponent<Text>().text);
            host.Run("press MainManager hideAchieveRewardPopup\npress DataManager AddAchieve " + n + "\nwait 0.1");
            Assert.False(popup.activeSelf);
            Assert.Equal((gold, jewel, 999), (pd.gold, pd.jewel, pd.achiveCnt[n]));
        }
    }

    // The local save (WindowsEditor) is AES-128-CBC, PKCS7, key and IV the crypt key's bytes padded to 16, in
    // Base64: a save written here is loaded by the game of a player logged in on this machine.
    [Fact]
    public void LocalSaveWrittenOutsideIsLoaded()
    {
        var dir = Play.NewDir();
        Play.NewPlayer(dir, "WindowsEditor").Dispose();
        var aes = Aes.Create();
        aes.Key = aes.IV = Encoding.UTF8.GetBytes("key").Concat(new byte[13]).ToArray();
        var json = JsonUtility.ToJson(new PlayerData { gold = 12345, jewel = 77, stage = 345, current_stage = 345, showedIntro = true });
        File.WriteAllText(Path.Combine(dir, "playerdata.json"), Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(json), aes.IV)));
        using var host = Play.Start("main", dir, "WindowsEditor");
        var shown = host.Run(Play.Restart + "\nshow");
        Assert.Contains("goldText: 12345", shown);
        Assert.Contains("jewelText: 77", shown);
        Assert.Contains("stageText: 045", shown);
    }

    // Coupon ids: property (3 digits), a random number (7), the serial (5); the serial goes on from the
    // database's coupon_latest_num, one a coupon, and is stored back for the next batch.
    [Fact]
    public void CouponIdsCarryPropertyAndRunningSerial()
    {
        var dir = Play.NewDir();
        File.WriteAllText(Path.Combine(dir, "firebase-database.json"), "{\"coupon_latest_num\":41}");
        string Make(string property, int count)
        {
            using var host = Play.Start("coupon", dir);
            return host.Run("wait 0.2\ntype countText " + count + "\ntype goldText 100\ntype jewelText 3\ntype propertyText " + property
                + "\npress CouponCreater MakeCoupon\nwait 0.2");
        }
        var ids = Regex.Matches(Make("7", 2), @"^\d{15,}$", RegexOptions.Multiline).Select(m => m.Value).ToArray();
        Assert.Equal(2, ids.Length);
        Assert.Matches(@"^007\d{7}00041$", ids[0]);
        Assert.Matches(@"^007\d{7}00042$", ids[1]);
        var db = File.ReadAllText(Path.Combine(dir, "firebase-database.json"));
        Assert.Contains("\"coupon_latest_num\":43", db);
        Assert.Contains("\"" + ids[1] + "\":{\"gold\":100,\"jewel\":3,\"use_id\":\"empty\"}", db);
        Assert.Matches(@"(?m)^1234\d{7}00043\r?$", Make("1234", 1));
    }
}
