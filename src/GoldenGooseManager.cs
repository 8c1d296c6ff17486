using UnityEngine;
using System;

/// <summary>
/// The golden goose of the village. Some time after raygoldtime it lays an egg of gold or jewels;
/// touching the goose while the egg waits opens the egg panel, and MainManager.hideEggPanel pays it,
/// clears RayedGoldFlag and restarts the wait. raygoldtype keeps the egg in the save: -1 while
/// waiting, otherwise the laid egg (EGG_GOLD, EGG_DOUBLE_GOLD or EGG_JEWEL).
/// </summary>
public class GoldenGooseManager : MonoBehaviour {
    public MainManager _mainM;
    public DataManager _dM;

    // The laid egg, shown beside the goose; the goose's own collider takes the touch.
    public GameObject eggObj;

    public bool RayedGoldFlag;

    // Seconds from raygoldtime until the egg is laid, and what an egg holds (a double gold egg holds
    // twice EGG_GOLD_AMOUNT).
    private const double EGG_WAIT_SECONDS = 1800;
    private const int EGG_GOLD_AMOUNT = 1000;
    private const int EGG_JEWEL_AMOUNT = 3;

    private const int EGG_GOLD = 0;
    private const int EGG_DOUBLE_GOLD = 1;
    private const int EGG_JEWEL = 2;

    void Update()
    {
        if (RayedGoldFlag)
        {
            return;
        }
        PlayerData playerData = _dM.myPlayerData;
        // A player with no time yet starts the wait now.
        if (string.IsNullOrEmpty(playerData.raygoldtime))
        {
            playerData.raygoldtype = -1;
            playerData.raygoldtime = DateTime.Now.ToString();
        }
        if (playerData.raygoldtype >= 0)
        {
            // An egg laid before a restart.
            showEgg();
            return;
        }
        // The egg was collected (hideEggPanel cleared the flag) or is not laid yet.
        eggObj.SetActive(false);
        if ((DateTime.Now - Convert.ToDateTime(playerData.raygoldtime)).TotalSeconds >= EGG_WAIT_SECONDS)
        {
            layEgg();
        }
    }

    void layEgg()
    {
        // The chances the goose panel prints: jewels 5 + 0.3 x gooseLevel[1] %, otherwise gold,
        // doubled with 1 + gooseLevel[0] %.
        int[] gooseLevel = _dM.myPlayerData.gooseLevel;
        if (UnityEngine.Random.Range(0f, 100f) < 5f + gooseLevel[1] * 0.3f)
        {
            _dM.myPlayerData.raygoldtype = EGG_JEWEL;
        }
        else if (UnityEngine.Random.Range(0f, 100f) < 1f + gooseLevel[0])
        {
            _dM.myPlayerData.raygoldtype = EGG_DOUBLE_GOLD;
        }
        else
        {
            _dM.myPlayerData.raygoldtype = EGG_GOLD;
        }
        _dM.SaveJson();
        showEgg();
    }

    void showEgg()
    {
        RayedGoldFlag = true;
        eggObj.SetActive(true);
    }

    private void OnMouseDown()
    {
        // Taps are ignored while other UI is showing. Without an egg the tap is left to
        // MainManager; with one, showEggPanel sets showingUI before MainManager's Update runs.
        if (_mainM.showingUI || !RayedGoldFlag)
        {
            return;
        }
        int raygoldtype = _dM.myPlayerData.raygoldtype;
        if (raygoldtype == EGG_JEWEL)
        {
            _mainM.showEggPanel(0, EGG_JEWEL_AMOUNT);
        }
        else
        {
            _mainM.showEggPanel(raygoldtype == EGG_DOUBLE_GOLD ? EGG_GOLD_AMOUNT * 2 : EGG_GOLD_AMOUNT, 0);
        }
    }
}
