// The builder of MainScene: the village, the battlefield above it, the UI panels, the prefabs and the inspector numbers.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // World x of the village's middle: the camera sits there (local x 0) and the recycle land at local x -15.63, as
    // MainManager.showRecycleLand moves it; BattleManager's timespace skill takes x from -14.8 to -5.7 on the field.
    const float X0 = -10.25f;

    // Village buildings MainManager.Update matches by name: name, x, y (local to the world's middle).
    const string Town = "PassiveStore -3.5 4|ActiveStore 0 4|DefenseStore 3.5 4|ShurikenStore -3.5 1|GoldStore 0 1|SamuraiStore 3.5 1|"
        + "Pandaru -3.5 -2|Catman -1.2 -2|Dangni 1.2 -2|Kkakku 3.5 -2|GoldenGoose -3.5 -4.5|goose_fence_front -1.5 -4.5|Post 1.5 -4.5|BattleBtn 3.5 -4.5";

    /// <summary>
    /// Builds the main scene in a fixed order: it reads the tables, makes the root objects and
    /// managers, sets the inspector numbers, builds the panels, the world and then the prefabs, and
    /// finally lets Collect and Wire fill every reference still unset. The prefabs are made after
    /// all scene objects, so Collect, which keeps the first instance of each script type, picks the
    /// scene's copies and not the templates.
    /// </summary>
    static void BuildMain()
    {
        // A fresh PlayerData supplies the array lengths that size the shuriken slots (ninjas,
        // Zilpung children, both Slots groups) and the treasure groups below.
        var player = new PlayerData();
        int slots = player.placed_shuriken.Length, treasures = player.treasuresFlag.Length;
        // A missing table comes back as an empty object whose arrays are null, so each `??` gives
        // an empty array and the Many calls that read its length build nothing.
        var monsters = Table<MonsterInformData>("monster").monsters ?? new MonsterInform[0];
        var bosses = Table<BossInformData>("boss").bosses ?? new BossInform[0];
        var shurikens = Table<ShurikenData>("shuriken").shurikens ?? new Shuriken[0];
        var dialog = Table<DialogData>("dialog");
        var events = Table<EventInformData>("event").events ?? new EventInform[0];
        // One past the largest id, so a sprite array indexed by id has room for every entry; for
        // example, ids 0, 3 and 5 give 6, and a null or empty array gives 1.
        int Ids(IntroContent[] a) => a == null || a.Length == 0 ? 1 : a.Max(x => x.id) + 1;

        var managers = Go("Managers").transform;
        // The static sound group must be set before any Wire call, because Make puts every
        // AudioSource it creates under it.
        sounds = Go("Sounds").transform;
        var canvas = Go("Canvas").transform;
        var world = Go("World", null, true, X0).transform;
        // Prefab templates live under this inactive root, so they stay inactive in the hierarchy
        // until they are copied.
        var prefabs = Go("Prefabs", null, false).transform;

        var mm = Add<MainManager>("MainManager", managers);
        var dm = Add<DataManager>("DataManager", managers);
        var bm = Add<BattleManager>("BattleManager", managers);
        var dlg = Add<DialogManager>("DialogManager", managers);
        var em = Add<EventManager>("EventManager", managers);
        var admob = Add<Admob1N1Manager>("Admob1N1Manager", managers);
        var store = Add<Purchaser>("Purchaser", managers);
        Add<RealtimeDatabase>("RealtimeDatabase", managers);
        Add<Firebase1N1Manager>("Firebase1N1Manager", managers);
        // The URL is the one the host set before the load: its own time server, or an unused
        // loopback port when offline.
        Add<ServerTime>("ServerTime", managers).timeServerUrl = TimeServerUrl;
        mm.townBGM = Add<AudioSource>("townBGM", managers);
        mm.soundGroupTr = sounds;

        // Inspector numbers.
        mm.activeSkillOpenPrices = new[] { 500, 1000, 2000, 5000, 10000, 30000 };
        bm.skill_mana_amount = new[] { 10f, 8f, 12f, 13f, 6f, 20f };   // critical, storm, stop, fast, lightning, timespace
        store.OnceConsumableIDs = new[] { "starterpack_1", "starterpack_2", "removeads", "goldpack_1", "goldpack_2" };
        store.ConsumableIDs = new[] { "jewel_10", "jewel_30", "jewel_100", "jewel_250", "jewel_500", "jewel_1000", "removeads_3days" };
        admob.adUnitId_Reward_Android = "ca-app-pub-3940256099942544/5224354917";   // the ad network's published test units
        admob.adUnitId_Reward_iOS = "ca-app-pub-3940256099942544/1712485313";

        // UI panels that carry a script or a helper.
        GameObject Panel(string name, Transform parent = null, bool active = false) => Go(name, parent ?? canvas, active);
        // Panels start inactive unless asked otherwise, and all of them hang under the canvas
        // unless a parent is given.
        mm.playPanel = Panel("playPanel");
        mm.battlePanel = Panel("battlePanel");
        var battleUi = mm.battlePanel.transform;
        var intro = Panel("introPanel").AddComponent<IntroManager>();
        var tutorial = Panel("tutorialPanel").AddComponent<TutorialManager>();
        var option = Panel("optionPanel").AddComponent<OptionManager>();
        var stages = Panel("battleSelectStagePanel").AddComponent<BattleSelectStage>();
        var result = Panel("resultPanel").AddComponent<BattleResult>();
        var eventResult = Panel("eventResultPanel").AddComponent<EventResult>();
        var stat = Panel("allStatPanel").AddComponent<PreciousStat>();
        stat.precousStatActiveColor = Color.white;
        stat.precousStatDeactiveColor = new Color(0.5f, 0.5f, 0.5f);
        mm.introPanel = intro.gameObject; mm.tutorialPanel = tutorial.gameObject; mm.optionPanel = option.gameObject;
        mm.battleSelectStagePanel = stages.gameObject; mm.resultPanel = result.gameObject;
        mm.eventResultPanel = eventResult.gameObject; mm.allStatPanel = stat.gameObject;
        mm.warningPanel = Banner("warningPanel", canvas, 1.36f, true);
        mm.battleIntroPanel = Banner("battleIntroPanel", canvas, 2.36f, true);
        mm.splashPanel = Banner("splashPanel", canvas, 1f, false);
        var top = Panel("villageTopPanel", mm.playPanel.transform, true).transform;
        mm.villageTopPanel = top.gameObject;
        mm.goldText = Add<Text>("goldText", top);
        // The CoinManager on the gold text is added but switched off.
        mm.goldText.gameObject.AddComponent<CoinManager>().enabled = false;
        mm.topAddCoinText = Add<Text>("topAddCoinText", top, false);
        mm.topAddJewelText = Add<Text>("topAddJewelText", top, false);
        mm.topAddCoinText.gameObject.AddComponent<FadeOutUIFont>();
        mm.topAddJewelText.gameObject.AddComponent<FadeOutUIFont>();
        bm.successTitleObj = Banner("successTitle", battleUi, 2.36f, true);
        bm.faildTitleObj = Banner("faildTitle", battleUi, 2.36f, true);
        bm.cancelBannerObj = Banner("cancelBanner", battleUi, 1f, false);

        // The skill buttons, each with its cooldown overlay (child 0) and its no-mana overlay (child 1).
        var cooldowns = new[] { 3f, 2f, 30f, 3f, 1f, 50f };   // by panel: storm, critical, stop, fast, lightning, timespace
        bm.ActiveBtnGroupTr = Go("ActiveBtnGroup", battleUi).transform;
        for (int i = 0; i < cooldowns.Length; i++)
        {
            var b = Go("Skill" + i, bm.ActiveBtnGroupTr).transform;
            Add<CoolTimeHide>("CoolTime", b, false).targetCooltime = cooldowns[i];
            Go("NoMana", b, false);
        }

        // The world: camera, village, recycle land, castle wall, battlefield.
        var cam = Add<Camera>("Main Camera", world);
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0f, 0f, -10f);
        // Each entry "name x y" becomes a 1.5 by 1.5 box collider under the world; "Post 1.5
        // -4.5", for example, sits at local (1.5, -4.5). Names must be unique, or ToDictionary
        // throws.
        var town = Town.Split('|').Select(s => s.Split(' ')).ToDictionary(p => p[0], p => Box(p[0], world, float.Parse(p[1]), float.Parse(p[2])));
        // These four buildings start hidden; EventManager receives them as its objects further
        // down.
        foreach (var n in new[] { "Dangni", "Kkakku", "SamuraiStore", "GoldenGoose" }) town[n].SetActive(false);
        mm.postBox = town["Post"];
        Go("Mark", mm.postBox.transform, false);
        mm.battleBtn = town["BattleBtn"];
        mm.exclusionMarkObj = Go("exclusionMark", town["Pandaru"].transform, false);
        mm.questionMarkObj = Go("questionMark", town["Pandaru"].transform, false);
        town["GoldenGoose"].AddComponent<GoldenGooseManager>();
        // Four weather objects, all hidden: rain goes under Weather1 and snow under Weather3.
        mm.weatherObjsArray = Many(4, i => Go("Weather" + i, world, false));
        mm.rainObj = Go("Rain", mm.weatherObjsArray[1].transform, false);
        mm.snowObj = Go("Snow", mm.weatherObjsArray[3].transform, false);

        // Local -15.63 under a world at X0 puts the recycle land at world x -25.88.
        var land = Go("RecycleLand", world, true, -15.63f).transform;
        var trash = land.gameObject.AddComponent<TrashManager>();
        trash.leftX = -4f;
        trash.rightX = 4f;
        // The pickers start at x -4 and step down from y -3: -3, -3.5, -4 and -4.5.
        trash.trashPickers = Many(4, i => Go("Picker" + i, land, false, -4f, -3f - i * 0.5f));
        em.dangniObj = town["Dangni"]; em.kkyakkyuObj = town["Kkakku"]; em.samuraiObj = town["SamuraiStore"];
        em.goldgooseObj = town["GoldenGoose"]; em.recycleLandObj = land.gameObject;
        em.recycleGrandpaObj = Box("GrandRecycleMan", land, 0f, 2f, active: false);
        em.recycleWardObj = Box("RecycleWard", land, 0f, 2f);

        var ads = Box("AdsMon", world, 6f, -7.5f, 1.2f, 1.2f, false);
        ads.AddComponent<Animator>();
        var admon = ads.AddComponent<AdmonManager>();
        admon.startPos = new Vector3(6f, -7.5f, 0f);
        admon.leftX = -6f;
        mm.adsMonObj = ads;

        // The collider spans 12 by 1 across the top of the village, at y 5.5.
        var wall = Box("CastleWall", world, 0f, 5.5f, 12f, 1f);
        wall.tag = "CastleWall";
        // Only Wall0, the model for capacity level 0, starts active.
        for (int i = 0; i < 4; i++) Go("Wall" + i, wall.transform, i == 0);   // child i is the model of capacity level i
        mm.castleWallTr = wall.transform;
        bm.castleAnimator = wall.AddComponent<Animator>();

        var ninja = Add<ShurikenNinja>("Ninjas", world, true, 0f, 6.2f);
        // The ninjas are centred on the Ninjas object: with five slots, x = i - 2 gives -2, -1, 0,
        // 1, 2.
        ninja.ninjaObjs = Many(slots, i => Go("Ninja" + i, ninja.transform, false, i - (slots - 1) / 2f));
        ninja.shuriken_parent_tr = Go("Shurikens", world).transform;
        // One child per slot, at the same height as the ninjas.
        bm.zilpungGroupObj = Group("Zilpung", world, slots, false, 0f, 6.2f);
        bm.samuraiArray = Many(3, i =>
        {
            var s = Add<SamuraiManager>("Samurai" + i, world, false);
            for (int k = 0; k < 3; k++) Go("Look" + k, s.transform);
            return s;
        });
        // The three samurai spawn at x -3, 0 and 3, all at y 6.8.
        bm.samuraiSpawnPos = Many(3, i => new Vector3(i * 3f - 3f, 6.8f, 0f));
        // Each area is a hidden child of an always-active anchor, at y 14 and y 13.6 respectively.
        bm.dragAreaObj = Go("DragArea", Go("DragAnchor", world, true, 0f, 14f).transform, false);
        bm.verticalAreaObj = Go("VerticalArea", Go("VerticalAnchor", world, true, 0f, 13.6f).transform, false);
        bm.timespaceSkillObj = Go("Timespace", world, false, 0f, 13.6f);
        Add<TimespaceNinja>("TimespaceNinja", bm.timespaceSkillObj.transform);
        bm.stoppitEffect = Effect("StopEffect", world, false);
        bm.crititEffect = Effect("CriticalEffect", world, false);
        bm.zilpungEffect = Effect("FastEffect", world, false);

        // The spawner sits at y 21 and parents its own monsters; its spawn x range runs from -4.5
        // to 4.5.
        var spawner = Add<MonsterSpawner>("MonsterSpawner", world, true, 0f, 21f);
        spawner.monsterPTr = spawner.transform;
        spawner.spawnLeftX = -4.5f;
        spawner.spawnRightX = 4.5f;

        // Prefabs: kept under an inactive object, copied by Instantiate.
        spawner.monsterPrefabs = Many(monsters.Length, i => Monster("Monster" + i, prefabs, false));
        spawner.bossPrefabs = Many(bosses.Length, i => Monster("Boss" + i, prefabs, true));
        // The packs summoning bosses call (skillNum 2 calls pack 0 and on): monster and count as CalculateManager counts them.
        bm.spawnPackMonsterArray = new[] { 68, 69, 27, 44, 67 };
        // Each count lines up with the monster at the same index of spawnPackMonsterArray, and the
        // two arrays must have equal length.
        var packSizes = new[] { 21, 20, 7, 5, 6 };
        bm.spawnPackPrefabs = Many(packSizes.Length, k =>
        {
            var pack = Go("Pack" + k, prefabs);
            // Members are active under the inactive pack and laid out seven to a row, 1.2 apart: i
            // % 7 - 3 gives x from -3.6 to 3.6, and i / 7 picks the row. Pack 0's 21 members
            // therefore fill three rows.
            for (int i = 0; i < packSizes[k]; i++) Monster("Monster" + bm.spawnPackMonsterArray[k], pack.transform, false, false, (i % 7 - 3f) * 1.2f, i / 7 * 1.2f);
            return pack;
        });
        bm.dmgPrefab = Number("Damage", prefabs);
        bm.cdmgPrefab = Number("CriticalDamage", prefabs);
        var coin = Go("CoinText", prefabs);
        coin.AddComponent<CoinText>();
        coin.AddComponent<ClimbAndDestroy>();
        Add<Text>("Gold", coin.transform);
        Add<Text>("Jewel", coin.transform);
        bm.coinTextPrefab = coin;
        var area = Go("AreaAttack", prefabs);
        // The area attack shares the damage and critical-damage number prefabs with BattleManager.
        var attack = area.AddComponent<AreaAttack>();
        attack.dmgPrefab = bm.dmgPrefab;
        attack.cdmgPrefab = bm.cdmgPrefab;
        area.AddComponent<CircleCollider2D>().radius = 1.5f;
        bm.areaAttackPrefab = area;
        bm.shurikenStormPrefab = Go("ShurikenStorm", prefabs);
        bm.shurikenStormPrefab.AddComponent<ShurikenStorm>().dmgPrefab = bm.dmgPrefab;
        ninja.shurikenPrefab = Go("Shuriken", prefabs);
        bm.slowEffectPrefab = Go("SlowEffect", prefabs);
        bm.poisonEffectPrefab = Go("PoisonEffect", prefabs);
        bm.bleedEffectPrefab = Go("BleedEffect", prefabs);
        bm.criticalEffectPrefab = Go("CriticalMark", prefabs);
        bm.explosionEffectPrefab = Effect("Explosion", prefabs, true);
        bm.explosionEffectPrefab2 = Effect("Explosion2", prefabs, true);
        bm.iceExplosionEffectPrefab = Effect("IceExplosion", prefabs, true);
        bm.ghostExplosionEffectPrefab = Effect("GhostExplosion", prefabs, true);
        bm.thirtyPercentPrefab = Effect("ThirtyPercent", prefabs, true);
        bm.lightningEffectPrefab = Effect("Lightning", prefabs, true);
        bm.drainHPPrefab = Effect("DrainHP", prefabs, true);
        bm.drainMPPrefab = Effect("DrainMP", prefabs, true);

        // Every other reference, as the scene file holds it.
        Collect();
        // Fields without a placement hang under the canvas. For example,
        // "rankGroupTr,latestrankGroupTr=5" gives each of those transforms five children named 0
        // to 4, and "optionBtnObj!" makes that GameObject start active. Placement targets such as
        // playPanel are fields of mm that are already set, so Wire reuses them.
        Wire(mm, canvas, "villageTopPanel,optionBtnObj>playPanel optionBtnObj! "
            + "jewelText,stageText,rankText,rankGroupTr,ninjaCountText,new_treasure,TopMiddleGroup>villageTopPanel "
            + "battleDurability_text,battleDurability,latestrankText,latestrankGroupTr,lateststageText,battlePrevBtn>battlePopupPanel "
            + "rankGroupTr,latestrankGroupTr=5 battleStageText>battleIntroPanel battleBotTrs>battlePanel TopMiddleGroup,battleBotTrs=1 "
            + "preciousTitle,preciousContent,treasureGroupTr_Panel>preciousPanel treasureGroupTr_Room>preciousRoom "
            + "treasureGroupTr_Room,treasureGroupTr_Panel=" + treasures + " purchaseText>purchasePopupPanel "
            + "cashStoreScrollRect,starterPackBtnsTr,goldPackBtnsTr,removeadsPackBtnsTr>storePanel starterPackBtnsTr,goldPackBtnsTr,removeadsPackBtnsTr=2 "
            + "passivceScrollRect,passiveGroupTr>passivePanel activeScrollRect,activeGroupTr>activePanel passiveGroupTr,activeGroupTr=6 "
            + "defenseGroupTr>defensePanel samuraiGroupTr>samuraiPanel defenseGroupTr,samuraiGroupTr=3 gooseGroupTr>goosePanel gooseGroupTr=2 "
            + "recycleScollRect,recyleGroupTr>recyclePanel recyleGroupTr=5 tierGroupTr>battleSelectTierPanel tierGroupTr=11 "
            + "tabOffBtnArray,tabOnBtnArray,shurikenTabListArray,shurikenScollRects>shurikenPanel tabOffBtnArray,tabOnBtnArray,shurikenTabListArray,shurikenScollRects=4 "
            + "questTabOffBtnArray,questTabOnBtnArray,questTabListArray,questScrollRects,QuestNotYet>questPanel questTabOffBtnArray,questTabOnBtnArray,questTabListArray,questScrollRects=4 "
            + "placeScollRect,PlaceShurikenParent_temp,PlaceShurikenParent_sort>placePanel rewardGroupTr>rewardPanel rewardGroupTr=3 "
            + "npcSounds=7 BGMClips=8 townBGMClips=2 shurikenBackSprites=4 shurikenSprites=" + player.shurikenLevel.Length);
        // This needs the Wire call above to have built rewardGroupTr's three children; the
        // treasure group goes under the third.
        Group("Treasures", mm.rewardGroupTr.GetChild(2), treasures);
        // Shuriken rows on the tab of their grade; quest rows three a tab (silver, gold, platinum, common).
        mm.shurikenGroupTrs = Many(player.shurikenLevel.Length, i => Go("Shuriken" + i,
            mm.shurikenTabListArray[Math.Min(i < shurikens.Length ? shurikens[i].grade : 0, 3)].transform).transform);
        mm.shurikenPlaceGroupTrs = Many(player.shurikenLevel.Length, i => Go("Shuriken" + i, mm.PlaceShurikenParent_sort).transform);
        // Two sets of slots share the slot count: one on the place panel and one on the battle
        // popup.
        mm.shurikenSlotTrs = new[] { Group("Slots", mm.placePanel.transform, slots).transform, Group("Slots", mm.battlePopupPanel.transform, slots).transform };
        // Quests go three to a tab, so quest 7 lands on tab 2; with only four tabs, questState
        // must not exceed twelve entries.
        mm.questGroupTrs = Many(player.questState.Length, i => Go("Quest" + i, mm.questTabListArray[i / 3].transform).transform);
        Wire(bm, battleUi, "skillSounds=6");
        Wire(dlg, canvas, "talkerImage,nameText,dialogText,talkersGroupTr>dialogPanel talkerSprites="
            + (dialog.actors == null || dialog.actors.Length == 0 ? 1 : dialog.actors.Max(a => a.id) + 1));
        Wire(intro, intro.transform, "introSprites=" + Ids(dialog.intro_contents) + " endingSprites=" + Ids(dialog.ending_contents));
        Wire(tutorial, tutorial.transform, "pages=3");
        Wire(option, option.transform, "googleLoginBtn,facebookLoginBtn!");
        Wire(stages, stages.transform, "tierGroupTr=11 stageListTr=20");
        Wire(result, result.transform, "GotGoldText>GotGold BonusGoldText>Bonus GotJewelText>GotJewelObj PerfectGoldText>PerfectGoldObj adsbonusBtnGroupTr=3");
        Wire(eventResult, eventResult.transform, "goldText>Gold jewelText>Jewel eventImgs=8 shurikenSprites=17 skillSPrites="
            + Math.Max(1, events.Select(e => e.event_result_img_id).Where(id => id > 22 && id <= 100).DefaultIfEmpty(22).Max() - 22));
        Wire(admon, canvas, "AdsGoldText>AdsPopup AdsGoldResultText>AdsResultPopup/Gold AdsJewelResultText>AdsResultPopup/Jewel");
        Wire(stat, stat.transform, "preciousStats>Stats preciousStats=4");
        // With no spec, every reference field of EventManager that is still unset gets its own
        // object under the canvas, or the scene's script instance.
        Wire(em, canvas);
        // A final pass wires every scene script under its own object. Fields set earlier are kept,
        // so the specific Wire calls above win, and prefab templates are skipped.
        foreach (var g in Engine.Objects())
            if (!Under(g.transform, prefabs))
                foreach (var c in g.GetComponents<MonoBehaviour>()) Wire(c, c.transform);
    }

    static bool Under(Transform t, Transform ancestor)
    {
        // Walks up the parents, starting with t itself, so an object counts as under itself.
        for (; t != null; t = t.parent) if (t == ancestor) return true;
        return false;
    }

    /// <summary>
    /// Every box is a trigger target sized 1.5 by 1.5 unless given other dimensions.
    /// </summary>
    static GameObject Box(string name, Transform parent, float x, float y, float w = 1.5f, float h = 1.5f, bool active = true)
    {
        var g = Go(name, parent, active, x, y);
        g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return g;
    }

    // A banner or panel that hides itself after `seconds` (fading out unless onlyDeactive).
    static GameObject Banner(string name, Transform parent, float seconds, bool onlyDeactive)
    {
        // Banners start hidden; the fade script hides them again after the set time.
        var g = Go(name, parent, false);
        var fade = g.AddComponent<FadeOutCanvasGroupMe>();
        fade.targetTime = seconds;
        fade.onlyDeactive = onlyDeactive;
        return g;
    }

    // An effect: once made by a prefab copy it removes itself; in the scene it hides when its animation ends.
    static GameObject Effect(string name, Transform parent, bool prefab)
    {
        // The prefab flag also decides the starting state: templates are made active, so their
        // copies start shown, while scene effects start hidden.
        var g = Go(name, parent, prefab);
        if (prefab) g.AddComponent<DestroyMe>();
        else { g.AddComponent<Animator>(); g.AddComponent<AnimStopHide>(); }
        return g;
    }

    static GameObject Number(string name, Transform parent)
    {
        // A floating damage number: text, a Damage script, and a climb-then-destroy motion.
        var g = Go(name, parent);
        g.AddComponent<Text>();
        g.AddComponent<Damage>();
        g.AddComponent<ClimbAndDestroy>();
        return g;
    }

    // A monster or boss: child 0 is its health bar (shown at the first hit), whose child 0 is the fill.
    static GameObject Monster(string name, Transform parent, bool boss, bool active = true, float x = 0f, float y = 0f)
    {
        // Every monster and boss gets the same tag, so code that looks objects up by that tag
        // finds both kinds.
        var g = Go(name, parent, active, x, y);
        g.tag = "Monster_small";
        float size = boss ? 2f : 1f;
        // The health bar sits 0.7 times the size above the body, at 0.7 for a monster and 1.4 for
        // a boss. It starts hidden, with its fill as its only child.
        var hp = Go("HealthBar", g.transform, false, 0f, size * 0.7f);
        Go("Fill", hp.transform);
        // The collider is square and matches the body size: 1 for a monster, 2 for a boss.
        g.AddComponent<PolygonCollider2D>().size = new Vector2(size, size);
        g.AddComponent<Animator>();
        g.AddComponent<MonsterBasic>().BossFlag = boss;
        return g;
    }
}
