/*
 * Shows rewarded video ads and turns each completed view into an in-game grant. Start attaches
 * four handlers to the shared reward video instance and requests the first ad. ShowRewardAd saves
 * the grant mode in ads_gubun, pauses the music and shows the ad. The rewarded handler later reads
 * ads_gubun to pick the grant, and the closed handler resumes the music and requests the next ad.
 * The load and fail handlers keep nofillFlag current, and that flag decides how a show request
 * with no loaded ad is answered.
 */
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine;

public class Admob1N1Manager : MonoBehaviour {
    public MainManager _mainM;
    public BattleResult _battleResult;

    public string adUnitId_Reward_iOS;
    public string adUnitId_Reward_Android;

    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Set only when an ad is actually shown, so the reward and close handlers act on the mode of
    /// the last shown ad.
    /// </summary>
    public int ads_gubun;//0:광고보고 치장구대량구매  1:보상두배 2:용병체력보충

    private bool nofillFlag;
    // Use this for initialization
    void Start () {
        rewardBasedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardedClosed;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardedFail;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        print("HandleRewardBasedVideoLoaded event received");
        // A successful load clears the no-fill state left by an earlier failed load.
        nofillFlag = false;
    }

    public void RequestRewardBasedVideo()
    {
        // This placeholder is passed as is on platforms other than Android and iOS.
        string adUnitId = "unused";
        if (Application.platform == RuntimePlatform.Android)
        {
            adUnitId = adUnitId_Reward_Android;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            adUnitId = adUnitId_Reward_iOS;
        }
        Debug.Log("@@:" + adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public void ShowRewardAd(int m_ads_gubun)
    {
        if (rewardBasedVideo.IsLoaded())
        {
            ads_gubun = m_ads_gubun;
            _mainM.BGMPause();
            rewardBasedVideo.Show();
        }
        else
        {
            // The flag read below is set by load callbacks, so it reflects the outcome of an
            // earlier load, not of this request.
            RequestRewardBasedVideo();
            // With no fill the player still gets the grant, as in the rewarded handler, and
            // analytics logs code 4, which is distinct from the 0–2 mode codes.
            if(nofillFlag)
            {
                if(m_ads_gubun == 0)
                {
                    _mainM.adsMonObj.GetComponent<AdmonManager>().showAdsResultPopup();
                }else if (m_ads_gubun == 1)
                {
                    _battleResult.showAdsGetAddResultComplete();
                }
                else if (m_ads_gubun == 2)
                {
                    _mainM.repair_ads_complete();
                }
                _mainM._firebaseM.adsAnalytics(4);
                _mainM.showAlert("현재 준비된 광고가 없습니다.");
            }else
            {
                // Any other failure grants nothing: mode 0 hides its ad prompt and a retry alert
                // is shown.
                if (m_ads_gubun == 0)
                {
                    _mainM.adsMonObj.GetComponent<AdmonManager>().hideAdsmon2();
                }
                _mainM.showAlert("네트워크가 불안정합니다.\n잠시 후 다시 시도해주세요.");
            }
        }
    }

    public void HandleRewardedClosed(object sender, System.EventArgs args)
    {
        Debug.Log("HandleRewardedClosed");
        if (ads_gubun == 0)
        {
            _mainM.adsMonObj.GetComponent<AdmonManager>().hideAdsmon2();
        }
        // Preloads the next ad so a later ShowRewardAd can find one ready.
        RequestRewardBasedVideo();
        _mainM.BGMResume();
    }

    public void HandleRewardedFail(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleRewardedFail");
        Debug.Log(args.Message);
        // Only these four letter cases of the no-fill text set the flag; any other failure message
        // clears it.
        if (args.Message.Contains("No fill") || args.Message.Contains("no fill") || args.Message.Contains("No Fill") || args.Message.Contains("NO FILL"))
            {
            nofillFlag = true;
        }else
        {
            nofillFlag = false;
        }

    }
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        Debug.Log("HandleRewardBasedVideoRewarded");
        // Dispatches on the mode saved by ShowRewardAd; the same mode number is then sent to
        // analytics.
        if(ads_gubun == 0)
        {
            _mainM.adsMonObj.GetComponent<AdmonManager>().showAdsResultPopup();
        }else if(ads_gubun == 1)
        {
            _battleResult.showAdsGetAddResultComplete();
        }else if(ads_gubun == 2)
        {
            _mainM.repair_ads_complete();
        }
        _mainM._firebaseM.adsAnalytics(ads_gubun);
    }
}
