// The error paths beneath the jobs: failed ad loads, a coupon check that cannot read, the network lost while
// paused, purchases refused or unpaid. (A purse one short of a price: RuleTests.PricesStepAndCapAndAPurseOneShortIsRefused.)
using System;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.Engine;

public class ErrorPathTests
{
    static string Alert(MainManager mm) => mm.AlertPanel.activeSelf ? mm.AlertPanel.transform.GetChild(2).GetComponent<Text>().text : null;

    // After an ad is watched the next load fails. Without no-fill an ad asked for grants nothing and says the
    // network is unstable (the ad monster hides); after a no-fill failure it grants the reward anyway.
    // The wall's ad waits a minute between tries.
    [Fact]
    public void FailedAdLoadGrantsOnlyOnNoFill()
    {
        using var host = Play.NewPlayer();
        var mm = host.Find<MainManager>();
        var pd = host.Find<DataManager>().myPlayerData;
        var admob = host.Find<Admob1N1Manager>();
        void Wall(int hp, bool minutePassed) => Frame(() =>
        {
            pd.current_defensep = hp;
            mm.hideAlert();
            if (minutePassed) PlayerPrefs.SetString("defense_ads_time", DateTime.Now.AddMinutes(-1).ToString());
        });
        Frame(() => admob.adUnitId_Reward_Android = "");   // from now on every load fails (no unit id)
        Wall(10, false);
        Assert.Contains("HandleRewardedFail\nInvalid ad unit id", host.Run("press MainManager repairDefenseWallAds\nwait 0.2").Replace("\r", ""));
        Assert.Equal(50, pd.current_defensep);

        Wall(10, false);
        host.Run("press MainManager repairDefenseWallAds\nwait 0.2");
        Assert.Equal("아직 할수 없습니다! 1분뒤에 다시 시도해주세요", Alert(mm));
        Assert.Equal(10, pd.current_defensep);

        Wall(10, true);
        host.Run("press MainManager repairDefenseWallAds\nwait 0.2");
        Assert.Equal("네트워크가 불안정합니다.\n잠시 후 다시 시도해주세요.", Alert(mm));
        Assert.Equal(10, pd.current_defensep);
        Frame(() => { mm.hideAlert(); mm.adsMonObj.SetActive(true); });
        host.Run("tap AdsMon\npress AdmonManager showAds\nwait 0.2\npress MainManager hideAlert\nwait 0.1\ntap PassiveStore");
        Assert.False(mm.adsMonObj.activeSelf);
        Assert.False(mm.adsMonObj.GetComponent<AdmonManager>().AdsResultPopup.activeSelf);
        Assert.True(mm.passivePanel.activeSelf);   // the village answers again

        Wall(10, true);
        Frame(() => admob.HandleRewardedFail(RewardBasedVideoAd.Instance, new AdFailedToLoadEventArgs { Message = "Request Error: No fill." }));
        host.Run("press MainManager repairDefenseWallAds\nwait 0.2");
        Assert.Equal("현재 준비된 광고가 없습니다.", Alert(mm));
        Assert.Equal(50, pd.current_defensep);
    }

    // An unreadable database (the read fails) refuses the coupon with its own alert and pays nothing.
    // (Unknown and used coupons: ServiceTests.CouponFromTheCouponSceneIsRedeemedOnce.)
    [Fact]
    public void CouponCheckFailingToReadIsRefused()
    {
        var dir = Play.NewDir();
        using var host = Play.NewPlayer(dir);
        var mm = host.Find<MainManager>();
        var pd = host.Find<DataManager>().myPlayerData;
        int gold = pd.gold, jewel = pd.jewel;
        File.WriteAllText(Path.Combine(dir, "firebase-database.json"), "{\"coupons\":");
        host.Run("press RealtimeDatabase CouponValidCheck 001123456700001\nwait 0.2");
        Assert.Equal("Invalid Coupon2", Alert(mm));
        Assert.Equal((gold, jewel), (pd.gold, pd.jewel));
    }

    // The network lost while the game is in the background: on resume the connection check fails and the game
    // starts over from the first scene instead of unfreezing, where loading the player is refused.
    [Fact]
    public void ResumeWithoutNetworkReloadsAndRefusesToLoad()
    {
        using var host = Play.NewPlayer();
        var before = host.Find<MainManager>();
        host.Run("pause");
        Assert.Equal(0f, Time.timeScale);
        host.Dispose();   // stops the time server
        host.Run("resume\nwait 2\npress MainManager startBtnEvent\nwait 2");
        var mm = host.Find<MainManager>();
        Assert.True(before == null);   // the scene was loaded again
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("네트워크 연결을 확인하세요..", Alert(mm));
        Assert.False(mm.playPanel.activeSelf);
    }

    // The store sells one thing at a time; a pack already owned is not offered to the store again; an unpaid
    // answer grants nothing and frees the store for the next purchase; the store's answers are no buttons.
    [Fact]
    public void PurchasesRefusedWhileBusyOwnedOrUnpaid()
    {
        using var host = Play.NewPlayer();
        var mm = host.Find<MainManager>();
        var pd = host.Find<DataManager>().myPlayerData;
        int Asked(string log) => log.Split("Purchasing product asychronously").Length - 1;
        int gold = pd.gold, jewel = pd.jewel;

        var log = host.Run("press MainManager buyGoldPack 0\npress MainManager buyJewel 2");
        Assert.True(mm.buyingProcessPanel.activeSelf);
        log += host.Run("wait 0.5\npress MainManager buyGoldPackComplete");
        Assert.Equal(1, Asked(log));
        Assert.Contains("'goldpack_1'", log);
        Assert.Contains("OnPurchaseFailed", log);
        Assert.Contains("not a button: MainManager.buyGoldPackComplete", log);
        Assert.Equal((gold, jewel, false), (pd.gold, pd.jewel, pd.goldPackPurchased[0]));
        Assert.False(mm.buyingProcessPanel.activeSelf);

        Assert.Equal(1, Asked(host.Run("press MainManager buyJewel 2\nwait 0.5")));
        Frame(() =>
        {
            pd.goldPackPurchased[1] = true;
            pd.removePackPurchased[0] = true;
            pd.shurikenLevel[21] = 1;
        });
        log = host.Run("press MainManager buyGoldPack 1\npress MainManager buyRemovePack 1\npress MainManager buyStarterPack 1\nwait 0.5");
        Assert.Equal(0, Asked(log));
        Assert.False(mm.buyingProcessPanel.activeSelf);
        Assert.Equal((gold, jewel), (pd.gold, pd.jewel));
    }
}
