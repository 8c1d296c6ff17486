/*
 * Shows the reward popup after a battle and offers an ad-boosted version of the reward.
 * InitBattleResult stores the gold, jewel and perfect values, fills the texts, rolls a random ad
 * multiplier, hides every row, and then starts one of two coroutines that reveal the rows one by
 * one at half-second steps. GetBonusGoldAmount returns the reward without the ad multiplier.
 * showAdsGetAddResult either goes straight to showAdsGetAddResultComplete or asks the ad manager
 * for a rewarded ad, and the complete method passes ads_gold and ads_jewel to the popup. All of
 * these read the fields that InitBattleResult sets, so it has to run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleResult : MonoBehaviour {
    public  AdmonManager    _admonM;
    public  Admob1N1Manager _admobM;

    public DataManager  _dM;
    public GameObject   GotJewelObj;
    public GameObject   PerfectGoldObj;

    public Transform    adsbonusBtnGroupTr;
    public GameObject   okBtnObj;

    public Text         GotGoldText;
    public Text         GotJewelText;
    public Text         BonusGoldText;
    public Text         PerfectGoldText;

    public int          got_gold;
    /// <summary>
    /// Gold offered for watching an ad: base plus the 10% bonus, plus the perfect bonus when set,
    /// times the rolled multiplier.
    /// </summary>
    public int          ads_gold;



    public int          got_jewel;
    public int          ads_jewel;
    public bool         perfectFlag;

    /*  Sound FX  */
    public AudioSource  battleResultSound;
    public AudioSource  battleResultPopupSound;




   public void InitBattleResult(int target_gold, int target_jewel, bool target_flag, bool win_flag){
        got_gold        = target_gold;
        got_jewel       = target_jewel;
        perfectFlag     = target_flag;

        GotGoldText.text    = got_gold.ToString();

        // The bonus and perfect rows both show 10% of the base gold, so 250 gold shows 25 on each
        // row.
        BonusGoldText.text  = ((float)got_gold * 0.1f).ToString("0");
        PerfectGoldText.text = ((float)got_gold * 0.1f).ToString("0");

        // Each 10% part is truncated by its int cast. For example, 255 gold with perfect gives 255
        // + 25 + 25 = 305 before the multiplier.
        ads_gold    = got_gold + (int)((float)got_gold * 0.1f) + (perfectFlag?(int)((float)got_gold * 0.1f):0);
        ads_jewel   = got_jewel;

        // Every bonus button is hidden first so only the chosen one stays visible, and children 0,
        // 1 and 2 must be the x2, x3 and x5 buttons.
        for (int i = 0; i < adsbonusBtnGroupTr.childCount; i++){
            adsbonusBtnGroupTr.GetChild(i).gameObject.SetActive(false);
        }

        // The int overload returns 0 to 99, so the split below is 75% for x2 (0-74), 20% for x3
        // (75-94) and 5% for x5 (95-99).
        int tmpRand = UnityEngine.Random.Range(0, 100);

        int abonusNum = 0;
        if (tmpRand < 75){
            ads_gold *= 2;
            ads_jewel *= 2;
            abonusNum = 0;
        }
        else if (tmpRand < 95){
            ads_gold *= 3;
            ads_jewel *= 3;
            abonusNum = 1;
        }
        else{
            ads_gold *= 5;
            ads_jewel *= 5;
            abonusNum = 2;
        }

        adsbonusBtnGroupTr.GetChild(abonusNum).gameObject.SetActive(true);
        // The gold label is found by the child path 0/0/0 under the chosen button, and the jewel
        // row by 0/1, so reordering that hierarchy breaks these lookups.
        adsbonusBtnGroupTr.GetChild(abonusNum).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = ads_gold.ToString("0");

        if (got_jewel > 0){
            adsbonusBtnGroupTr.GetChild(abonusNum).GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = ads_jewel.ToString();
            adsbonusBtnGroupTr.GetChild(abonusNum).GetChild(0).GetChild(1).gameObject.SetActive(true);
        }
        else{
            adsbonusBtnGroupTr.GetChild(abonusNum).GetChild(0).GetChild(1).gameObject.SetActive(false);
        }
        


        // All rows and both buttons start hidden so the coroutine can reveal them in order.
        GotGoldText.transform.parent.gameObject.SetActive(false);
        GotJewelObj.SetActive(false);
        BonusGoldText.transform.parent.gameObject.SetActive(false);
        PerfectGoldObj.SetActive(false);
        adsbonusBtnGroupTr.gameObject.SetActive(false);
        okBtnObj.SetActive(false);

        // A loss plays no popup sound and uses the shorter sequence, which never shows the bonus,
        // perfect or ad rows.
        if (win_flag){
            battleResultPopupSound.Play();
            StartCoroutine(initBattleResult());
        }
        else{
            StartCoroutine(initBattleResult_lose());
        }
    }

    /// <summary>
    /// Rows appear at 0.5 s steps with a click each, and the optional steps add time. With jewels
    /// and perfect, gold shows at 0.5 s, jewels at 1.0, bonus at 1.5, perfect at 2.0, and the ad
    /// and OK buttons at 2.5.
    /// </summary>
    IEnumerator initBattleResult(){
        yield return new WaitForSeconds(0.5f);
        GotGoldText.transform.parent.gameObject.SetActive(true);
        battleResultSound.Play();



        if (got_jewel > 0){
            yield return new WaitForSeconds(0.5f);
            battleResultSound.Play();

            GotJewelObj.SetActive(true);
            GotJewelText.text = got_jewel.ToString();
        }
        else{
            GotJewelObj.SetActive(false);
        }


        yield return new WaitForSeconds(0.5f);
        battleResultSound.Play();
        BonusGoldText.transform.parent.gameObject.SetActive(true);


        if (perfectFlag){
            yield return new WaitForSeconds(0.5f);
            battleResultSound.Play();

            PerfectGoldObj.SetActive(true);
        }
        else{
            PerfectGoldObj.SetActive(false);
        }

        yield return new WaitForSeconds(0.5f);
        battleResultSound.Play();
        adsbonusBtnGroupTr.gameObject.SetActive(true);
        okBtnObj.SetActive(true);
    }

    /// <summary>
    /// The loss sequence shows gold, then jewels if there are any, and then only the OK button
    /// after another 0.5 s.
    /// </summary>
    IEnumerator initBattleResult_lose(){
        yield return new WaitForSeconds(0.5f);
        GotGoldText.transform.parent.gameObject.SetActive(true);
        battleResultSound.Play();



        if (got_jewel > 0){
            yield return new WaitForSeconds(0.5f);
            battleResultSound.Play();

            GotJewelObj.SetActive(true);
            GotJewelText.text = got_jewel.ToString();
        }
        else{
            GotJewelObj.SetActive(false);
        }


        yield return new WaitForSeconds(0.5f);
        battleResultSound.Play();

        okBtnObj.SetActive(true);
    }

    /// <summary>
    /// Returns {gold, jewels} without the ad multiplier. For example, 200 gold gives 220, or 240
    /// with perfect.
    /// </summary>
    public int[] GetBonusGoldAmount(){
        int[] tmpGetGold = {
            (int)((float)got_gold * 1.1f), 
            0
        };
        
        tmpGetGold[0] += (perfectFlag?(int)((float)got_gold * 0.1f):0);
        tmpGetGold[1] = got_jewel;


        return tmpGetGold;
    }

    IEnumerator PlayBattleResult(){
        yield return new WaitForSeconds(0.1f);
        
    }




    public void showAdsGetAddResult(){
        // The bonus buttons are hidden so they can't be pressed again while the ad or reward popup
        // runs.
        adsbonusBtnGroupTr.gameObject.SetActive(false);

        // The ad is skipped and the reward shown at once on the macOS player or editor, when the
        // first remove-pack flag is set, or when getadstimestate returns true.
        if(
            Application.platform == RuntimePlatform.OSXPlayer || 
            Application.platform == RuntimePlatform.OSXEditor ||
            _dM.myPlayerData.removePackPurchased[0] || _dM.getadstimestate()
        ){
            showAdsGetAddResultComplete();
        }
        else{
            _admobM.ShowRewardAd(1);
        }
    }

    /// <summary>
    /// Shows whatever totals the last InitBattleResult call computed.
    /// </summary>
    public void showAdsGetAddResultComplete(){
        _admonM.showAdsResultPopup(ads_gold, ads_jewel);
    }
}
