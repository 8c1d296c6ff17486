// Jobs 1-8 of issue 9: starting, logging in, the save, the village's panels, upgrades and placing shurikens.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void AnonymousLogInGoesThroughIntroAndTutorial()
    {
        var dir = Play.NewDir();
        using var host = Play.Start("main", dir);
        // A first start with no saved player shows the login panel after the start button, not the
        // intro.
        host.Run("wait 1\npress MainManager startBtnEvent\nwait 1");
        var mm = host.Find<MainManager>();
        Assert.True(mm.loginPanel.activeSelf);   // a new player is asked to log in
        Assert.False(mm.introPanel.activeSelf);
        // Anonymous login leads to the intro, and the play panel stays closed until the intro is
        // passed.
        host.Run("press MainManager loginWithAnonymous\nwait 2");
        Assert.True(mm.introPanel.activeSelf);
        Assert.False(mm.playPanel.activeSelf);
        // Play.ToPlayPanel steps the player through the intro to the play panel. No tutorial panel
        // is left open, and the starting gold is 300.
        var screen = host.Run(Play.ToPlayPanel + "\nshow");
        Assert.True(mm.playPanel.activeSelf);
        Assert.False(mm.tutorialPanel.activeSelf);
        Assert.Contains("goldText: 300", screen);
        Assert.True(host.Find<DataManager>().myPlayerData.showedIntro);
        // The showedIntro flag is written to firebase-database.json in the test directory, not
        // only kept in memory.
        Assert.Contains("\"showedIntro\":true", File.ReadAllText(Path.Combine(dir, "firebase-database.json")));
    }

    [Fact]
    public void SecondStartLoadsSavedPlayer()
    {
        var dir = Play.NewDir();
        using (var first = Play.NewPlayer(dir))
            first.Run("tap DefenseStore\npress MainManager upgradeDefense 0");   // 300 - 100 gold, saved
        using var host = Play.Start("main", dir);
        // Play.Restart drives a returning player's start. A saved player goes straight to the play
        // panel with neither login nor intro.
        var screen = host.Run(Play.Restart + "\nshow");
        var mm = host.Find<MainManager>();
        Assert.True(mm.playPanel.activeSelf);
        Assert.False(mm.introPanel.activeSelf);
        Assert.False(mm.loginPanel.activeSelf);
        Assert.Contains("goldText: 200", screen);
        // The upgrade from the first run comes back with the save: 200 gold and defence level 1.
        Assert.Equal(1, host.Find<DataManager>().myPlayerData.defenseLevel[0]);
    }

    [Fact]
    public void WindowsEditorKeepsEncryptedLocalSave()
    {
        var dir = Play.NewDir();
        // With the WindowsEditor platform the save is written to playerdata.json instead of
        // firebase-database.json.
        using (var first = Play.NewPlayer(dir, "WindowsEditor"))
            first.Run("tap DefenseStore\npress MainManager upgradeDefense 0");
        var code = File.ReadAllText(Path.Combine(dir, "playerdata.json"));
        Assert.DoesNotContain("\"gold\"", code);   // base64, not JSON
        // The file decrypts with DataManager.Decrypt and the key "key" into JSON that JsonUtility
        // reads back as a PlayerData.
        var saved = JsonUtility.FromJson<PlayerData>(DataManager.Decrypt(code, "key"));
        Assert.Equal(200, saved.gold);
        Assert.True(saved.showedIntro);
        // On this platform no database file is written at all.
        Assert.False(File.Exists(Path.Combine(dir, "firebase-database.json")));
        // A restart on the same platform reads the local save, so the play panel opens with 200
        // gold.
        using var host = Play.Start("main", dir, "WindowsEditor");
        var screen = host.Run(Play.Restart + "\nshow");
        Assert.True(host.Find<MainManager>().playPanel.activeSelf);
        Assert.Contains("goldText: 200", screen);
    }

    [Fact]
    public void ProviderLogInStartsAndLinkHidesButtons()
    {
        using var host = Play.Start();
        // Google login on a new player leads to the intro, as the anonymous login does.
        host.Run("wait 1\npress MainManager startBtnEvent\nwait 1\npress MainManager loginWithGoogle\nwait 2");
        Assert.True(host.Find<MainManager>().introPanel.activeSelf);
        var firebase = host.Find<Firebase1N1Manager>();
        // The user id from the first login is kept so the Facebook login can be checked against
        // it.
        var id = firebase.user.UserId;
        // The Facebook login is pressed from the option panel while the player is already signed
        // in.
        host.Run(Play.ToPlayPanel + "\npress MainManager showOptionPanel\npress MainManager loginWithFacebook\nwait 2");
        var option = host.Find<OptionManager>();
        // Once the account is linked, both login buttons are hidden.
        Assert.False(option.googleLoginBtn.activeSelf);
        Assert.False(option.facebookLoginBtn.activeSelf);
        Assert.Equal(id, firebase.user.UserId);   // linked to the same user, not a new sign-in
    }

    [Fact]
    public void VillageTapsOpenPanelsAndEscapeClosesInOrder()
    {
        using var host = Play.NewPlayer();
        var mm = host.Find<MainManager>();
        var dialog = host.Find<DialogManager>().dialogPanel;
        // Each building is paired with the panel a tap should open. Post opens the alert panel,
        // and Catman and Pandaru both open the dialog panel.
        foreach (var (building, panel) in new[] { ("PassiveStore", mm.passivePanel), ("ActiveStore", mm.activePanel),
            ("DefenseStore", mm.defensePanel), ("ShurikenStore", mm.shurikenPanel), ("GoldStore", mm.storePanel),
            ("BattleBtn", mm.battlePopupPanel), ("Post", mm.AlertPanel), ("Catman", dialog), ("Pandaru", dialog) })
        {
            host.Run("tap " + building + "\nwait 2");
            Assert.True(panel.activeSelf, building);
            // A single Escape must close the panel the tap opened.
            host.Run("key Escape\nwait 0.1");
            Assert.False(panel.activeSelf, building);
        }
        // With every panel closed, showingUI is back to false.
        Assert.False(mm.showingUI);
        // With the option panel open over the passive panel, Escape closes only the top panel.
        host.Run("tap PassiveStore\npress MainManager showOptionPanel\nkey Escape");
        Assert.False(mm.optionPanel.activeSelf);
        Assert.True(mm.passivePanel.activeSelf);
        host.Run("key Escape");
        Assert.False(mm.passivePanel.activeSelf);
        Assert.False(mm.quitPanel.activeSelf);
        // With nothing open, Escape opens the quit panel, and a second Escape closes it.
        host.Run("key Escape");
        Assert.True(mm.quitPanel.activeSelf);
        host.Run("key Escape");
        Assert.False(mm.quitPanel.activeSelf);
    }

    [Fact]
    public void UpgradesTakeCurrencyInEachPanel()
    {
        // A returning player at stage 50 with ample gold and jewels, so each upgrade in the table
        // can be paid for.
        using var host = Play.Returning(p => { p.stage = p.current_stage = 50; p.gold = 1000000; p.jewel = 1000; });
        var p = host.Find<DataManager>().myPlayerData;
        // building, upgrade, the level it raises, the currency it takes
        foreach (var (building, upgrade, level, jewel) in new (string, string, Func<int>, bool)[] {
            ("PassiveStore", "upgradePassiveSkill 0", () => p.passiveSkill[0], true),
            ("DefenseStore", "upgradeDefense 0", () => p.defenseLevel[0], false),
            ("ActiveStore", "upgradeActive 0", () => p.activeSkill[0], false),
            ("SamuraiStore", "upgradeSamurai 1", () => p.samuraiSkill[1], false),
            ("GoldenGoose", "upgradeGoose 0", () => p.gooseLevel[0], true),
            ("ShurikenStore", "upgradeShuriken 0", () => p.shurikenLevel[0], false),
            ("GrandRecycleMan", "upgradeRecycle 4", () => p.recycleLevel[4], true) })
        {
            // Snapshots the level and both currencies before the upgrade.
            int before = level(), gold = p.gold, jewels = p.jewel;
            // GrandRecycleMan is tapped only after showRecycleLand has been pressed. Every other
            // building is tapped directly.
            host.Run((building == "GrandRecycleMan" ? "press MainManager showRecycleLand\n" : "") + "tap " + building + "\npress MainManager " + upgrade);
            Assert.Equal(before + 1, level());
            // The upgrade's own currency must drop and the other must stay unchanged. The upgrade
            // string names the failing case.
            Assert.True(jewel ? p.jewel < jewels && p.gold == gold : p.gold < gold && p.jewel == jewels, upgrade);
            // Escape closes the panel before the next building is tapped.
            host.Run("key Escape\nwait 0.1");
        }
    }

    [Fact]
    public void WallNinjasFollowEquippedShurikens()
    {
        using var host = Play.NewPlayer();
        // ninjaObjs is indexed like placed_shuriken, so wall ninja i is shown only while slot i
        // holds a shuriken.
        var ninjas = host.Find<ShurikenNinja>().ninjaObjs;
        var slots = host.Find<DataManager>().myPlayerData.placed_shuriken;
        // A new player starts with a shuriken in slot 0, so ninja 0 is shown.
        Assert.True(ninjas[0].activeSelf);
        // Unequipping slot 0 sets it to -1 and hides every ninja.
        host.Run("tap BattleBtn\npress MainManager showPlacePanel\npress MainManager unequipmentEvent 0\npress MainManager hidePlacePanel");
        Assert.Equal(-1, slots[0]);
        Assert.DoesNotContain(ninjas, n => n.activeSelf);
        // Equips shuriken 0 and places it in slot 2, which shows ninja 2 only and counts 1 of 3
        // slots used.
        var screen = host.Run("press MainManager showPlacePanel\npress MainManager equipmentEvent 0\npress MainManager selectEquipPlace 2\n"
            + "press MainManager hidePlacePanel\nshow");
        Assert.Equal(0, slots[2]);
        Assert.True(ninjas[2].activeSelf);
        Assert.False(ninjas[0].activeSelf);
        Assert.Contains("ninjaCountText: 1 / 3", screen);
    }
}
