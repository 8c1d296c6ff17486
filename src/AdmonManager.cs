/*
 * Runs a character that walks across the screen and, when tapped, offers a gold or jewel reward
 * for watching an ad. OnEnable, OnWalkComplete and restartWalk form a loop. The character walks,
 * rests six seconds, then walks again until it leaves at leftX and deactivates. showAdsPopup must
 * run before the parameterless showAdsResultPopup, because it sets the minGold/maxGold range that
 * the roll uses. Both result popups fill add_gold/add_jewel, and getAdsResult credits them through
 * mainManager. The mainManager.showingUI flag blocks taps while any UI is open; it is set when the
 * offer opens and released when the popup is declined or the reward is collected.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase;
using Firebase.Database;
using System;

public class AdmonManager : MonoBehaviour {
    public MainManager mainManager;

    public GameObject AdsPopup;
    public Text AdsGoldText;

    public Text AdsGoldResultText;
    public Text AdsJewelResultText;
    public GameObject AdsResultPopup;

    public Vector3 startPos;
    public float leftX;

    /// <summary>
    /// Fetched in OnEnable, so the walk methods expect the object to have been enabled first.
    /// </summary>
    private Animator myAnim;

    /// <summary>
    /// Reward range for the parameterless showAdsResultPopup; it stays 0 until showAdsPopup has run
    /// once.
    /// </summary>
    private int minGold = 0;
    private int maxGold = 0;

    /// <summary>
    /// Pending reward, written by either showAdsResultPopup overload and paid out by getAdsResult.
    /// </summary>
    private int add_jewel = 0;
    private int add_gold= 0;

    void OnEnable(){
		myAnim = GetComponent<Animator> ();
        transform.localPosition = startPos;
		// Each enable restarts from startPos and walks to a random x at least 3 units inside both
		// leftX and the start.
		iTween.MoveTo (gameObject, iTween.Hash ("x", UnityEngine.Random.Range(leftX + 3f, startPos.x - 3f), "speed", 0.63f, "easetype", iTween.EaseType.linear, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "OnWalkComplete"));
        myAnim.SetBool ("isWalk", true);
    }

    public void OnWalkComplete(){
        myAnim.SetBool("isWalk", false);
        // Rests six seconds before restartWalk decides on the next leg.
        Invoke("restartWalk", 6f);
    }

	public void restartWalk(){
		// The loop stops while a walk is running or the offer is open; hideAdsPopup schedules it
		// again.
		if (myAnim.GetBool ("isWalk") || AdsPopup.activeSelf) {
			return;
		}
		iTween.Stop (gameObject);
		// During a battle or on the result screen, the character waits at startPos and checks
		// again every 3.6 seconds.
		if (mainManager._bM.battleFlag || mainManager.resultPanel.activeSelf) {
			transform.localPosition = startPos;
			Invoke ("restartWalk", 3.6f);
			return;
		}

		myAnim.SetBool ("isWalk", true);
        // From the right half it takes one more random leg ending left of centre. From x ≤ 0 it
        // exits to leftX, and hideMe deactivates it.
        if (transform.localPosition.x > 0)
        {
            iTween.MoveTo(gameObject, iTween.Hash("x", UnityEngine.Random.Range(leftX + 3f, 0f), "speed", 0.63f, "easetype", iTween.EaseType.linear, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "OnWalkComplete"));
        }
        else {
            iTween.MoveTo(gameObject, iTween.Hash("x", leftX, "speed", 0.63f, "easetype", iTween.EaseType.linear, "islocal", true, "oncompletetarget", gameObject, "oncomplete", "hideMe"));
        }
	}

	private void StopAdsMon(){
		iTween.Stop (gameObject);
		myAnim.SetBool ("isWalk", false);
	}

    private void OnMouseDown()
    {
        if (mainManager.showingUI)
        {
            return;
        }
        if (!AdsPopup.activeSelf)
        {
            StopAdsMon();
            showAdsPopup();
        }
    }

    public void showAdsPopup()
    {
        // League index is (stage-1)/100, capped at 10. Stage 250 gives 1, and stage 1200 would
        // give 11, which is capped to 10, so leagues needs at least 11 entries.
        int current_league = Mathf.Min((mainManager._dM.myPlayerData.stage - 1) / 100, 10);
        float multiply_gold = mainManager._dM.myLeagueData.leagues[current_league].multiply_gold;
        // This local shadows the add_gold field and only scales the range here.
        int add_gold = mainManager._dM.myLeagueData.leagues[current_league].add_gold*20;
        // Picks the quarter of the current 100-stage block, 0 to 3. For example, stage 250 gives
        // 50/25 = 2.
        int randomResult = (mainManager._dM.myPlayerData.stage % 100) / 25;

        StopAdsMon();
        AdsPopup.SetActive(true);
        mainManager.showingUI = true;
        if (randomResult == 0)
        {
            // Worked example for quarter 0, with multiply_gold 1.5 and league add_gold 2 (local
            // value 40): min = 1350 + 120 = 1470 and max = 1950 + 120 = 2070.
            minGold = (int)(900*multiply_gold) + add_gold*3;
            maxGold = (int)(1300 * multiply_gold) + add_gold * 3;
        }
        else if (randomResult == 1)
        {
            minGold = (int)(1100 * multiply_gold) + add_gold * 3;
            maxGold = (int)(1500 * multiply_gold) + add_gold * 3;

        }
        else if (randomResult == 2)
        {
            minGold = (int)(1300 * multiply_gold) + add_gold * 3;
            maxGold = (int)(1800 * multiply_gold) + add_gold * 3;
        }
        else
        {
            minGold = (int)(1700 * multiply_gold) + add_gold * 3;
            maxGold = (int)(2200 * multiply_gold) + add_gold * 3;
        }

        AdsGoldText.text = minGold.ToString() + " ~ " + maxGold.ToString();
        // Counts achievement 7 on every opening of the offer.
        mainManager._dM.AddAchieve(7);
        mainManager.admonSound.Play();
    }


    public void showAdsResultPopup()
    {
        // Integer draw in 0..99, so values under 10 give the 10% jewel branch.
        int raynum = UnityEngine.Random.RandomRange(0, 100);

        if (raynum < 10) // 10% win jewel
        {
            // The integer upper bound is exclusive, so the draw gives 1 to 3 jewels.
            add_jewel = UnityEngine.Random.Range(1, 4);
            add_gold = 0;
            AdsJewelResultText.text = add_jewel.ToString();

            AdsJewelResultText.transform.parent.gameObject.SetActive(true);
            AdsGoldResultText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // maxGold itself is never drawn because the upper bound is exclusive. If both bounds
            // are 0, the gold is 0 and getAdsResult credits nothing.
            add_gold = UnityEngine.Random.Range(minGold, maxGold);
            add_jewel = 0;
            AdsGoldResultText.text = add_gold.ToString();

            AdsGoldResultText.transform.parent.gameObject.SetActive(true);
            AdsJewelResultText.transform.parent.gameObject.SetActive(false);
        }
        AdsResultPopup.SetActive(true);
        hideAdsmon();
    }

    /// <summary>
    /// Leaves showingUI set; getAdsResult releases it after the result popup closes.
    /// </summary>
    public void hideAdsmon()
    {
        AdsPopup.SetActive(false);
        hideMe();
    }
    public void hideAdsmon2() {
        AdsPopup.SetActive(false);
        mainManager.DelayHideShowingUIFunc();
        hideMe();
    }


    /// <summary>
    /// Takes amounts from the caller, always shows the gold box, and shows the jewel box only for a
    /// positive count. Unlike the other overload, it does not hide the character.
    /// </summary>
    public void showAdsResultPopup(int m_addGold, int m_addJewel)
    {
        add_gold = m_addGold;
        add_jewel = m_addJewel;

        AdsGoldResultText.text = add_gold.ToString();
        AdsGoldResultText.transform.parent.gameObject.SetActive(true);
        if (add_jewel > 0)
        {
            AdsJewelResultText.text = add_jewel.ToString();
            AdsJewelResultText.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            AdsJewelResultText.transform.parent.gameObject.SetActive(false);
        }
        AdsResultPopup.SetActive(true);
    }

    /// <summary>
    /// Credits only positive amounts, then releases showingUI through mainManager. If the battle
    /// result panel is still open, it resumes the battle-end flow.
    /// </summary>
    public void getAdsResult(){
        if (add_gold > 0)
        {
            mainManager.AddGold_Top(add_gold); 
        }
        if(add_jewel> 0)
        {
            mainManager.AddJewel_Top(add_jewel); 
        }
        AdsResultPopup.SetActive(false);
        mainManager.DelayHideShowingUIFunc();

        if (mainManager.resultPanel.activeSelf) {
            mainManager.BattleEndAfterAds();
        }
    }

    /// <summary>
    /// Declining the offer frees the UI and resumes walking after three seconds.
    /// </summary>
    public void hideAdsPopup(){
        AdsPopup.SetActive(false);
        Invoke("restartWalk", 3f);
        mainManager.showingUI = false;
    }

    /// <summary>
    /// Hides the offer and the character. On macOS, with removePackPurchased[0], or when
    /// getadstimestate is true, the reward is granted directly; otherwise rewarded ad 0 is
    /// requested.
    /// </summary>
    public void showAds()//admob
    {
        AdsPopup.SetActive(false);
        gameObject.SetActive(false);

        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor ||
            mainManager._dM.myPlayerData.removePackPurchased[0] || mainManager._dM.getadstimestate())
        {
            showAdsResultPopup();
            return;
        }

        mainManager._admobM.ShowRewardAd(0);
    }


    /// <summary>
    /// Also used by name as the iTween completion callback for the exit leg.
    /// </summary>
    void hideMe()
    {
        gameObject.SetActive(false);
    }
}
