/*
 * Runs the village screen, its shops and the battle flow from one MonoBehaviour. Start sizes the
 * camera for the screen ratio, calls LoadJson and InitAuth, and a later login result leads to
 * StartGame, which fills the UI and shows the intro or the village. In Update, taps on village
 * objects are raycast and sent by object name to show methods. Those set showingUI, and hide
 * methods clear it a frame later. Battles run as a chain of Invoke and iTween callbacks, from
 * BattleStart to BattleEnd2, sharing current_event and battleFlag. Shop, purchase and quest
 * methods change _dM.myPlayerData, call SaveJson and redraw their panel.
 */
using System.Collections;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Text;
using UnityEngine.Networking;
using UnityEngine.iOS;
using GooglePlayGames;

/// <summary>
/// Several methods here are reached only by name, through Invoke or iTween's oncomplete:
/// loginSuccess2, showIntroPanel, showPlayPanel, BattleStart2, VictoryBattle2, showResult,
/// showStageTitle, BattleRealStart, BattleDefeat2, BattleEnd2, TestAdsmonSpawn, InvokesetPlaceNinja
/// and the buy*2 steps. Renaming one of them does not cause a compile error; the call that names it
/// simply stops reaching it.
/// </summary>
public class MainManager : MonoBehaviour
{
    /// <summary>
    /// Gets OnPauseApp and OnFocusApp from OnApplicationPause. GetNetworkTime is asked for when the
    /// store closes, or when a remove-pack purchase is refused because of the device clock.
    /// </summary>
    public ServerTime serverTime;

    /// <summary>
    /// Collaborators assigned in the Inspector. Player, stage, shuriken, quest and treasure data
    /// are all read through _dM. A reference left unassigned throws NullReferenceException only
    /// when a method that uses it runs.
    /// </summary>
    public Firebase1N1Manager _firebaseM;
    public RealtimeDatabase _realtimeDB;
    public Purchaser _purchaser;
    public Admob1N1Manager _admobM;
    public BattleManager _bM;
    public DataManager _dM;
    public DialogManager _dialogM;
    public ShurikenNinja _snM;
    public BattleSelectStage _battleSelect;
    public MonsterSpawner _monsterSpawner;
    public TrashManager _tM;
    public EventManager _eventM;

    /// <summary>
    /// Screens and popups, switched with SetActive. Much of the code below reaches their contents
    /// by child index (GetChild(n)), so reordering children in the scene changes which object gets
    /// toggled or receives text.
    /// </summary>
    public GameObject blackPanel;
    public GameObject loadingPanel;
    public GameObject loginPanel;
    public GameObject mainPanel;
    public GameObject introPanel;
    public GameObject tutorialPanel;
    public GameObject playPanel;
    public GameObject battlePanel;
    public GameObject battleIntroPanel;
    public GameObject battleSelectTierPanel;
    public GameObject battleSelectStagePanel;
    public GameObject optionPanel;
    public GameObject storePanel;
    public GameObject passivePanel;
    public GameObject activePanel;
    public GameObject defensePanel;
    public GameObject samuraiPanel;
    public GameObject goosePanel;
    public GameObject shurikenPanel;
    public GameObject recyclePanel;
    public GameObject placePanel;
    public GameObject warningPanel;
    public GameObject resultPanel;
    public GameObject eventResultPanel;
    public GameObject villageTopPanel;
    public GameObject questPanel;
    public GameObject rewardPanel;
    public GameObject preciousRoom;
    public GameObject preciousPanel;
    public GameObject allStatPanel;
    public GameObject achieveRewardPopup;
    public GameObject splashPanel;
    public GameObject quitPanel;
    public GameObject QuestNotYet;
    public GameObject purchasePopupPanel;
    public GameObject noJewelPopupPanel;
    public GameObject noGoldPopupPanel;
    public GameObject battlePopupPanel;
    public GameObject craftShurikenPanel;
    public GameObject eggPanel;


    /// <summary>
    /// Parallel tab arrays. showTabList uses index i of tabOffBtnArray, tabOnBtnArray,
    /// shurikenTabListArray and shurikenScollRects together, and showQuestTabList does the same
    /// with the quest arrays. Each group needs matching length and order.
    /// </summary>
    public GameObject[] tabOffBtnArray;
    public GameObject[] tabOnBtnArray;
    public GameObject[] questTabOffBtnArray;
    public GameObject[] questTabOnBtnArray;
    /// <summary>
    /// Moved down 63 units in Start when the screen is taller than 1.8:1.
    /// </summary>
    public GameObject[] TopMiddleGroup;
    public GameObject[] shurikenTabListArray;
    public GameObject[] questTabListArray;
    /// <summary>
    /// Indexed by the weather number 0..3 from weatherChange, so it needs at least four entries.
    /// </summary>
    public GameObject[] weatherObjsArray;

    /// <summary>
    /// Set by checkQuestMark. The exclamation mark flags an unlocked quest not yet accepted. The
    /// question mark flags an accepted quest that has reached its target amount.
    /// </summary>
    public GameObject exclusionMarkObj;
    public GameObject questionMarkObj;
    /// <summary>
    /// Input blockers. freezeGamePanel is shown by AppicationPause and hidden by ApplicationResume.
    /// freezeGamePanelLogin covers the screen from a login button press until inLoginingEnd.
    /// </summary>
    public GameObject freezeGamePanel;
    public GameObject freezeGamePanelLogin;
    public GameObject AlertPanel;
    /// <summary>
    /// Active exactly while buyingProcess is true; every assignment to buyingProcess in this class
    /// is followed by SetActive(buyingProcess).
    /// </summary>
    public GameObject buyingProcessPanel;
    public GameObject ratePopup;

    public Transform passiveGroupTr;
    public Transform defenseGroupTr;
    public Transform activeGroupTr;
    public Transform samuraiGroupTr;
    public Transform gooseGroupTr;
    public Transform recyleGroupTr;
    public Transform tierGroupTr;
    public Transform rewardGroupTr;
    /// <summary>
    /// Child i of each treasure group stands for treasure i. refreshPreciousRoom pairs it with
    /// treasuresFlag[i], and showPreciousPanel with the index that was clicked.
    /// </summary>
    public Transform treasureGroupTr_Room;
    public Transform treasureGroupTr_Panel;
    /// <summary>
    /// getRewardQuest turns new_treasure on when it grants a treasure, and showPreciousRoom turns
    /// it off. postBox child 0 goes on in ShowVictoryResult when stage equals 25, and off when the
    /// rate popup opens.
    /// </summary>
    public GameObject new_treasure;
    public GameObject postBox;

    /// <summary>
    /// Store buttons as refreshStorePanel reads them. starterPackBtnsTr[i] follows shurikenLevel[20
    /// + i], and goldPackBtnsTr[i] follows goldPackPurchased[i]. removeadsPackBtnsTr[0] is the
    /// permanent pack and [1] the timed one.
    /// </summary>
    public Transform[] starterPackBtnsTr;
    public Transform[] goldPackBtnsTr;
    public Transform[] removeadsPackBtnsTr;

    /// <summary>
    /// shurikenGroupTrs and shurikenPlaceGroupTrs are indexed by shuriken number. Each transform in
    /// shurikenSlotTrs has one child per placement slot, matched to placed_shuriken by child index.
    /// questGroupTrs is indexed by quest slot 0..11.
    /// </summary>
    public Transform[] shurikenGroupTrs;
    public Transform[] shurikenPlaceGroupTrs;
    public Transform[] shurikenSlotTrs;
    public Transform[] questGroupTrs;

    /// <summary>
    /// Moved up 63 units in Start on tall screens, the mirror of the TopMiddleGroup shift.
    /// </summary>
    public Transform[] battleBotTrs;
    /// <summary>
    /// Parents used by refreshPlaceList. Hidden entries are parked under _temp, and shown ones are
    /// appended under _sort to fix their order.
    /// </summary>
    public Transform PlaceShurikenParent_temp;
    public Transform PlaceShurikenParent_sort;
    public Transform castleWallTr;
    public Transform rankGroupTr;
    public Transform latestrankGroupTr;
    public Transform soundGroupTr;

    public GameObject optionBtnObj;

    public GameObject adsMonObj;
    public GameObject battleBtn;
    public GameObject battlePrevBtn;
    public GameObject rainObj;
    public GameObject snowObj;

    /// <summary>
    /// Durability bar and text in the battle popup, filled with current_defensep divided by
    /// getDurability's maximum.
    /// </summary>
    public Text battleDurability_text;
    public Image battleDurability;
    public Text goldText;
    public Text jewelText;

    public Text purchaseText;

    public Text stageText;
    public Text battleStageText;
    public Text rankText;
    public Text ninjaCountText;

    public Text preciousTitle;
    public Text preciousContent;

    /// <summary>
    /// Floating '+amount' labels. AddGold_Top and AddJewel_Top deactivate and reactivate them, so
    /// each gain enables them again even while a previous one is still visible.
    /// </summary>
    public Text topAddCoinText;
    public Text topAddJewelText;


    public Text latestrankText;
    public Text lateststageText;

    /// <summary>
    /// Each of these scroll views is reset to the top (verticalNormalizedPosition = 1) whenever its
    /// panel opens or its tab is chosen.
    /// </summary>
    public ScrollRect cashStoreScrollRect;
    public ScrollRect passivceScrollRect;
    public ScrollRect activeScrollRect;
    public ScrollRect[] shurikenScollRects;
    public ScrollRect recycleScollRect;
    public ScrollRect placeScollRect;
    public ScrollRect[] questScrollRects;

    /// <summary>
    /// One AudioSource carries all background music. changeBGM swaps its clip and fades its volume,
    /// and refreshMusic mutes it apart from the sound effects under soundGroupTr.
    /// </summary>
    public AudioSource townBGM;
    public AudioSource boss_warningSound;
    /// <summary>
    /// Indices as the show methods use them: 0 passive, 1 active, 2 shuriken, 3 defense, 4 quest, 5
    /// samurai, 6 recycle.
    /// </summary>
    public AudioSource[] npcSounds;
    /// <summary>
    /// BGMClips is indexed by the number passed to changeBGM: 1 store, 2 or 7 normal battle, 3
    /// every fifth stage, 4 start and intro, 5 ending, 6 precious room. townBGMClips gives a random
    /// village tune for 0, and its element 1 for 99 (the tutorial).
    /// </summary>
    public AudioClip[] BGMClips;
    public AudioClip[] townBGMClips;
    public AudioSource btnSound;
    public AudioSource upgradeFailSound;
    public AudioSource upgradeSound;
    public AudioSource upgradeCastleSound;
    public AudioSource craftSound;
    public AudioSource rewardSound;
    public AudioSource castleWallRepairSound;
    public AudioSource equipSound;
    public AudioSource unequipSound;
    public AudioSource gold_pickup;
    public AudioSource jewel_pickup;
    public AudioSource startBtnSound;
    public AudioSource goldgooseSound;
    public AudioSource admonSound;

    /// <summary>
    /// shurikenBackSprites is indexed by shuriken grade, and element 0 also backs empty and locked
    /// slots. shurikenSprites is indexed by shuriken number.
    /// </summary>
    public Sprite[] shurikenBackSprites;
    public Sprite[] shurikenSprites;

    /// <summary>
    /// Parallel arrays. refreshQuestList looks for the k whose quest_monsterNum equals a quest's
    /// first target, and shows quest_monsterSprites[k].
    /// </summary>
    public Sprite[] quest_monsterSprites;
    public int[] quest_monsterNum;

    /// <summary>
    /// Event of the battle or chat in progress, taken from findEvent at battle start or dialogEvent
    /// for village chats. An event_num of -1 makes dialogFinish treat the dialog as a plain chat.
    /// start_dialog_flag tells dialogFinish and finishEvent whether the dialog opened the battle
    /// (true) or closed it (false).
    /// </summary>
    public EventInform current_event;
    public bool start_dialog_flag;

    /// <summary>
    /// One entry per quest slot, filled by refreshQuestType: the quest type and its target numbers.
    /// Slots 0..8 hold three quests per tier and 9..11 the common quests. The List array starts
    /// with null elements, which refreshQuestType creates on first use.
    /// </summary>
    public int[] questTypeNum = new int[12];
    public List<int>[] questTargetNums = new List<int>[12];

    /// <summary>
    /// Count of owned treasures, set by refreshPreciousBuff. It is static, so it keeps its value
    /// across scene reloads until that method runs again.
    /// </summary>
    public static int treasure_cnt;

    /// <summary>
    /// Mirrors of the PlayerPrefs keys Sound and Music, written by refreshSound and refreshMusic.
    /// </summary>
    public bool soundFlag;
    public bool musicFlag;

    public int[] goldPrices;
    /// <summary>
    /// Learn price per active skill index, read by refreshActiveList and openActive.
    /// </summary>
    public int[] activeSkillOpenPrices;


    /// <summary>
    /// While true, Update ignores village taps. Show methods set it, and most hide methods clear it
    /// a frame later through DelayHideShowingUI.
    /// </summary>
    public bool showingUI;

    /// <summary>
    /// Shuriken number picked in equipmentEvent and written into a slot by selectEquipPlace.
    /// </summary>
    int currentSelectShuriken;

    /// <summary>
    /// Set by each buy method and read again by its delayed buy*2 step and its buy*Complete
    /// callback. Its meaning depends on the pack type, and buyingProcess keeps a second purchase
    /// from starting while one is pending.
    /// </summary>
    int currentSelectedCashIndex;

    /// <summary>
    /// 0 before the start button, 1 while the login state is being checked, 2 once StartGame has
    /// run. OnApplicationPause ignores states 0 and 1.
    /// </summary>
    public int currentGameState;
    /// <summary>
    /// True while slot highlights are shown after equipmentEvent, waiting for selectEquipPlace or a
    /// cancel.
    /// </summary>
    bool placeState;
    float fieldY = 13f;

    float villageY;

    /// <summary>
    /// Stage last won or last picked in the stage selector. 0 means not set, and then stage - 1 is
    /// used instead.
    /// </summary>
    int latestSuccessStage;

    /// <summary>
    /// True from BattleStart until BattleEnd2. It blocks village taps and turns Escape into the
    /// battle back-panel toggle.
    /// </summary>
    bool battleFlag;

    /// <summary>
    /// Set in Start for screens taller than 1.8:1; it picks the higher camera target in
    /// BattleStart.
    /// </summary>
    bool tallPhoneFlag;

    int currentTargetNum;

    /// <summary>
    /// Makes the three login buttons ignore further presses until inLoginingEnd.
    /// </summary>
    bool inLogining;

    /// <summary>
    /// Reward held between showRewardPanel or showCouponReward and the payout in hideRewardPanel.
    /// </summary>
    QuestInform currentQuestInform;

    /// <summary>
    /// Reward picked in showAchieveRewardPopup and paid in hideAchieveRewardPopup.
    /// </summary>
    int currentAchieveGold;
    int currentAchieveJewel;

    /// <summary>
    /// True from a buy button press until that purchase completes or cancelBuying runs. Further buy
    /// presses return early in the meantime.
    /// </summary>
    bool buyingProcess;

    /// <summary>
    /// Quest slot index of the reward on display. current_part / 3 picks the multiplier that
    /// hideRewardPanel pays.
    /// </summary>
    int current_part;

    /// <summary>
    /// Called from showPlayPanel and BattleEnd. It keeps one weather object active for the stage
    /// band and may flip rain or snow.
    /// </summary>
    public void weatherChange()
    {
        // Weather repeats every 400 stages in 100-stage bands. Stage 150 gives (149 / 100) % 4 =
        // 1, stage 350 gives 3, and stage 401 gives 4 % 4 = 0 again.
        int weatherNum = ((_dM.myPlayerData.stage - 1) / 100) % 4;
        // In bands 1 and 3, each call has a 20% chance to flip the rain or snow object, so it can
        // switch on or off between visits to the village.
        if (weatherNum == 1)
        {
            if (UnityEngine.Random.RandomRange(0, 100) < 20)
                rainObj.SetActive(!rainObj.activeSelf);
        }
        else if (weatherNum == 3)
        {
            if (UnityEngine.Random.RandomRange(0, 100) < 20)
                snowObj.SetActive(!snowObj.activeSelf);
        }

        // Returning here leaves the current weather object as it is; the rain or snow flip above
        // has already run.
        if (weatherObjsArray[weatherNum].activeSelf)
            return;
        // After this reset exactly one weather object is active.
        for (int i = 0; i < weatherObjsArray.Length; i++)
        {
            weatherObjsArray[i].SetActive(false);
        }
        weatherObjsArray[weatherNum].SetActive(true);
    }

    int eggGold;
    int eggJewel;
    /// <summary>
    /// Both amounts are kept for hideEggPanel, but the panel shows one row only: gold when
    /// m_goldAmount is positive, jewels otherwise.
    /// </summary>
    public void showEggPanel(int m_goldAmount, int m_jewelAmount)
    {
        showingUI = true;
        eggPanel.SetActive(true);
        // This local rewardGroupTr hides the field of the same name; here it is child 3 of the egg
        // panel.
        Transform rewardGroupTr = eggPanel.transform.GetChild(3);
        eggGold = m_goldAmount;
        eggJewel = m_jewelAmount;
        if (m_goldAmount > 0)
        {
            rewardGroupTr.GetChild(0).gameObject.SetActive(true);
            rewardGroupTr.GetChild(1).gameObject.SetActive(false);
            rewardGroupTr.GetChild(0).GetChild(0).GetComponent<Text>().text = eggGold.ToString();
        }
        else
        {
            rewardGroupTr.GetChild(0).gameObject.SetActive(false);
            rewardGroupTr.GetChild(1).gameObject.SetActive(true);
            rewardGroupTr.GetChild(1).GetChild(0).GetComponent<Text>().text = eggJewel.ToString();
        }
    }

    /// <summary>
    /// Closing the egg panel is what pays out. It sets raygoldtype to -1 and raygoldtime to the
    /// local time in the current culture's format. It adds any positive stored gold and jewels,
    /// then clears the goose's RayedGoldFlag. eggGold and eggJewel are not cleared; the next
    /// showEggPanel overwrites both.
    /// </summary>
    public void hideEggPanel()
    {
        eggPanel.SetActive(false);
        StartCoroutine(DelayHideShowingUI());
        _dM.myPlayerData.raygoldtype = -1;
        _dM.myPlayerData.raygoldtime = DateTime.Now.ToString();
        if (eggGold > 0)
        {
            AddGold_Top(eggGold);
            
        }
        if (eggJewel > 0)
        {
            AddJewel_Top(eggJewel);
        }
        _eventM.goldgooseObj.GetComponent<GoldenGooseManager>().RayedGoldFlag = false;
    }

    
    /// <summary>
    /// Opens the listing URL, then sets c_event to 1 and saves. At stage 50 or more, showRatePopup
    /// then shows its other child.
    /// </summary>
    public void rateUs()
    {
        Application.OpenURL("market://details?id=com.galmevo.ninjavillage");
        _dM.myPlayerData.c_event = 1;
        _dM.SaveJson();
    }
    /// <summary>
    /// Child 2 shows while c_event is 0 or stage is under 50, and child 3 once both conditions
    /// fail. Opening the popup also hides the postBox badge.
    /// </summary>
    public void showRatePopup()
    {
        btnSound.Play();
        postBox.transform.GetChild(0).gameObject.SetActive(false);
        ratePopup.SetActive(true);
        if(_dM.myPlayerData.c_event == 0 || _dM.myPlayerData.stage<50)
        {
            ratePopup.transform.GetChild(2).gameObject.SetActive(true);
            ratePopup.transform.GetChild(3).gameObject.SetActive(false);
        }
        else
        {
            ratePopup.transform.GetChild(2).gameObject.SetActive(false);
            ratePopup.transform.GetChild(3).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// showingUI is cleared a frame later, which lets village taps through again.
    /// </summary>
    public void hideRatePopup()
    {
        ratePopup.SetActive(false);
        StartCoroutine(DelayHideShowingUI());
    }
    
    /// <summary>
    /// Picks a clip, starts it on the next frame and fades the volume to 1. 0 picks a random
    /// village tune. 2 is replaced by clip 7 when Random.Range(0,100) is under 36. 99 uses
    /// townBGMClips[1]. Any other number indexes BGMClips directly and throws if it is out of
    /// range.
    /// </summary>
    public void changeBGM(int targetNum)
    {
        if (targetNum == 0)
        {
            townBGM.clip = townBGMClips[UnityEngine.Random.Range(0, townBGMClips.Length)];
        }
        else if (targetNum == 2)
        {
            if (UnityEngine.Random.Range(0, 100) < 36)
                targetNum = 7;
            townBGM.clip = BGMClips[targetNum];
        }
        else if (targetNum == 99)
        {
            townBGM.clip = townBGMClips[1];
        }
        else
        {
            townBGM.clip = BGMClips[targetNum];
        }

        StartCoroutine(BGMPlayCoroutine());
        // The AudioTo arguments are volume, pitch and time in seconds. BattleStart and BattleEnd
        // pass volume 0 to fade the music out.
        iTween.AudioTo(townBGM.gameObject, 1f, 1f, 1f);
    }

    /// <summary>
    /// Play and Pause run one frame after the request through StartCoroutine, so this MonoBehaviour
    /// must be active when they are asked for.
    /// </summary>
    private IEnumerator BGMPlayCoroutine()
    {
        yield return null;
        townBGM.Play();
    }

    private IEnumerator BGMPauseCoroutine()
    {
        yield return null;
        townBGM.Pause();
    }

    public void BGMResume()
    {
        StartCoroutine(BGMPlayCoroutine());
    }
    public void BGMPause()
    {
        StartCoroutine(BGMPauseCoroutine());
    }


    /// <summary>
    /// Finds the smallest multiplier i for which (x / y) × i, rounded to two decimals, is a whole
    /// number, and returns (that number, i). For 1080×1920, x / y = 0.5625 and i = 16 gives 9.00,
    /// so the result is (9, 16). For 1536×2048 the result is (3, 4).
    /// </summary>
    public static Vector2 GetAspectRatio (int x, int y)
    {
        float f = (float)x / (float)y;
        int i = 0;

        do {
            i++;
        } while (Math.Round (f * i, 2) != Mathf.RoundToInt (f * i));

        return new Vector2 ((float)Math.Round (f * i, 2), i);
    }

    /// <summary>
    /// Keeps the screen awake. On Android and iOS players it also asks for 60 frames per second.
    /// </summary>
    private void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if ( Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.targetFrameRate = 60;
        }
    
    }

    // Use this for initialization
    void Start()
    {
        // The screen ratio picks the orthographic size. 1080×2340 reduces to (6, 13), and 13 / 6 ≈
        // 2.17 > 1.8 marks it tall: size 11 and the UI shifts below. 9:16 gives 16 / 9 ≈ 1.78 and
        // gets the default 9.736. Exactly 3:4 gets 9.3.
        Vector2 calc = GetAspectRatio(Screen.width, Screen.height);
        Debug.Log( calc );
        if (calc.y / calc.x > 1.8f )
        {
            Camera.main.orthographicSize = 11f;
            tallPhoneFlag = true;
            for (int i = 0; i < TopMiddleGroup.Length; i++)
            {
                TopMiddleGroup[i].transform.position = new Vector3(TopMiddleGroup[i].transform.position.x, TopMiddleGroup[i].transform.position.y - 63f, TopMiddleGroup[i].transform.position.z);
            }
            for (int i = 0; i < battleBotTrs.Length; i++)
            {
                battleBotTrs[i].position = new Vector3(battleBotTrs[i].position.x, battleBotTrs[i].position.y + 63f, battleBotTrs[i].position.z);
            }
        }
        else if(calc.x == 3f && calc.y == 4f)
        {
            Camera.main.orthographicSize = 9.3f;
        }
        else
        {
            Camera.main.orthographicSize = 9.736f;
        }

        // LoadJson comes before every read of _dM's data, including the stageSpawns copy a few
        // lines down.
        _dM.LoadJson();
        refreshSound();
        refreshMusic();
        showMainPanel();
        _monsterSpawner.stageSpawns = _dM.myStageData.stageSpawns;
        // Clip 4 plays while the main panel is up.
        changeBGM(4);
        _firebaseM.InitAuth();
        // showingUI stays true through the start screen and intro until showPlayPanel clears it.
        showingUI = true;

        //connect to google Play Game Services
        PlayGamesPlatform.Activate();
        // Platform sign-in. The outcome is only logged, and UnlockAchievement and ReportStage do
        // not check it.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
                Debug.Log("GameCenter Login Success");
            else
                Debug.Log("GameCenter Login Fail");
        });

    }

    /// <summary>
    /// Runs when the app regains focus. If PlayerPrefs Login is 4 or the state is 0, the freeze
    /// lifts at once. Otherwise CheckLatesttime is called with _firebaseM's user id, and this
    /// method leaves the freeze panel up.
    /// </summary>
    void checkServerLastestTime()
    {
        Debug.Log("checkServerLastestTime");
        if (PlayerPrefs.GetInt("Login") == 4 || currentGameState == 0)
        {
            ApplicationResume();
        }
        else
        {
            _realtimeDB.CheckLatesttime(_firebaseM.user.UserId);
        }
    }

    /// <summary>
    /// Shows the freeze panel and sets Time.timeScale to 0, which also stops scaled-time timers
    /// such as pending Invoke calls.
    /// </summary>
    public void AppicationPause()
    {

        Debug.Log("AppicationPause");
        freezeGamePanel.SetActive(true);
        Time.timeScale = 0f;
    }
    /// <summary>
    /// Time restarts only when the battle back panel is closed, so a battle paused from that panel
    /// stays paused after the app resumes.
    /// </summary>
    public void ApplicationResume()
    {
        Debug.Log("ApplicationResume");
        freezeGamePanel.SetActive(false);
        if (!_bM.battleBackPanel.activeSelf)
            Time.timeScale = 1f;
    }

    /// <summary>
    /// Time.timeScale is not reset by a scene load, so it is set back to 1 before scene 0 is loaded
    /// again.
    /// </summary>
    public void ReLoadScene()
    {
        Time.timeScale = 1f;
        Debug.Log("ReLoadScene");
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Pause and resume are ignored before StartGame (states 0 and 1). On pause the data is saved,
    /// serverTime is told and the game is frozen. On resume serverTime is told first, then
    /// checkServerLastestTime decides whether to unfreeze.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            if (currentGameState == 0 || currentGameState == 1)
                return;
            _dM.SaveJson();
            serverTime.OnPauseApp();
            AppicationPause();
        }
        else
        {
            if (currentGameState == 0 || currentGameState == 1)
                return;

            serverTime.OnFocusApp();
            checkServerLastestTime();
        }
    }

    /// <summary>
    /// Fills the village after login. setPlaceNinja is delayed one second by Invoke, and stageInit
    /// copies stage into current_stage. refreshQuestType fills questTypeNum and questTargetNums,
    /// which the billing methods read. refreshPreciousBuff sets treasure_cnt for showAllStatPanel.
    /// </summary>
    void InitData()
    {
        refreshGold();
        refreshJewel();
        refreshDefenseBlockModel();
        Invoke( "InvokesetPlaceNinja" , 1f);
        stageInit();
        refreshQuestType();
        _tM.InitTrashGroup();
        _eventM.checkEventState();
        refreshPreciousBuff();
        refreshNinjaCount();
        checkQuestMark();
    }

    /// <summary>
    /// Target of the Invoke in InitData, found by name.
    /// </summary>
    void InvokesetPlaceNinja()
    {
        _snM.setPlaceNinja();
    }

    /// <summary>
    /// Blocks village taps behind the quit dialog; hideQuitPanel lifts the block a frame later.
    /// </summary>
    public void showQuitPanel()
    {
        quitPanel.SetActive(true);
        showingUI = true;
    }
    public void hideQuitPanel()
    {
        quitPanel.SetActive(false);
        StartCoroutine(DelayHideShowingUI());
    }
    public void QuitApplication()
    {
        Application.Quit();
    }
    /// <summary>
    /// Escape during battle toggles the battle back panel. Otherwise it closes the first open panel
    /// in the order below: quit, defense, active, samurai, shuriken, goose, recycle, quest, option,
    /// battle popup, alert, then dialog advance, passive, place, store, rate. When none is open it
    /// opens the quit panel.
    /// </summary>
    void Update()
    {
        if( Input.GetKeyDown( KeyCode.Escape ) )
        {
            if( battleFlag )
            {
                if( _bM.battleBackPanel.activeSelf )
                    _bM.hideBattleBackPanel();
                else
                    _bM.showBattleBackPanel();
            }
            else
            {
                if( quitPanel.activeSelf )
                    hideQuitPanel();
                else if( defensePanel.activeSelf )
                    hideDefensePanel();
                else if( activePanel.activeSelf )
                    hideActivePanel();
                else if( samuraiPanel.activeSelf )
                    hideSamuraiPanel();
                else if( shurikenPanel.activeSelf )
                    hideShurikenPanel();
                else if( goosePanel.activeSelf )
                    hideGoosePanel();
                else if( recyclePanel.activeSelf )
                    hideRecyclePanel();
                else if (questPanel.activeSelf)
                    hideQuestPanel();
                else if( optionPanel.activeSelf )
                    hideOptionPanel();
                else if( battlePopupPanel.activeSelf )
                    hideBattlePopup();
                else if( AlertPanel.activeSelf )
                    hideAlert();
                else if( _dialogM.dialogPanel.activeSelf )
                    _dialogM.DisplayNextSentence();
                else if( passivePanel.activeSelf )
                    hidePassivePanel();
                else if( placePanel.activeSelf )
                    hidePlacePanel();
                else if( storePanel.activeSelf )
                    hideStorePanel();
                else if( ratePopup.activeSelf )
                    hideRatePopup();
                else
                    showQuitPanel();
            }
        }
        // A click or touch is turned into a world point, and a zero-length 2D raycast returns the
        // collider under it. Taps are dropped while showingUI, battleFlag, the battle popup or the
        // precious room is up. Otherwise the hit object's name picks the action, so the scene's
        // object names must match these strings.
        if( Input.GetMouseButtonDown( 0 ) )
        {
            Vector3 v = Camera.main.ScreenToWorldPoint( Input.mousePosition );
            RaycastHit2D hit = Physics2D.Raycast( new Vector2( v.x , v.y ) , Vector2.zero );
            if( hit.collider != null )
            {
                if (showingUI)
                    return;
                if (battleFlag)
                    return;
                if (battlePopupPanel.activeSelf)
                    return;
                if (preciousRoom.activeSelf)
                    return;
                if( hit.transform.name == "PassiveStore" )
                {
                    showPassivePanel();
                }
                else if( hit.transform.name == "GoldStore" )
                {
                    showStorePanel();
                    _dM.AddAchieve( 4 );
                }
                else if( hit.transform.name == "DefenseStore" )
                {
                    showDefensePanel();
                }
                else if( hit.transform.name == "ActiveStore" )
                {
                    showActivePanel();
                }
                else if( hit.transform.name == "SamuraiStore" )
                {
                    showSamuraiPanel();
                }
                else if( hit.transform.name == "ShurikenStore" )
                {
                    showShurikenPanel();
                }
                else if( hit.transform.name == "GoldenGoose" )
                {
                    showGoosePanel();
                }
                else if( hit.transform.name == "BattleBtn" )
                {
                    showBattlePopup();
                }
                else if( hit.transform.name == "GrandRecycleMan" )
                {
                    showRecyclePanel();
                }
                else if( hit.transform.name == "RecycleWard" )
                {
                    showAlert("줍줍이들의 사유지입니다.\n현재는 아무도 없습니다.");
                }
                else if( hit.transform.name == "Pandaru" )
                {
                // With the event manager's pandaFlag set, this character opens the quest panel;
                // otherwise it starts a random dialog. Integer Random.Range excludes its maximum,
                // so dialogs 81 to 84 can appear. AddAchieve(2) runs either way.
                if(_eventM.pandaFlag)
                    showQuestPanel();
                else{
                    showingUI = true;
                    current_event = _dM.dialogEvent();
                    _dialogM.StartDialog(UnityEngine.Random.Range(81, 85));
                }
                    _dM.AddAchieve( 2 );
                }
                else if( hit.transform.name == "Catman" )
                {
                    // Village chats set showingUI and current_event before StartDialog, and
                    // dialogFinish later checks that event. The maximum is excluded, so the ranges
                    // are 41–79 here, then 86–122 and 124–175 below.
                    showingUI = true;
                    current_event = _dM.dialogEvent();
                    _dialogM.StartDialog(UnityEngine.Random.Range(41, 80));
                    _dM.AddAchieve(3);
                }
                else if( hit.transform.name == "Dangni" )
                {
                    showingUI = true;
                    current_event = _dM.dialogEvent();
                    _dialogM.StartDialog(UnityEngine.Random.Range(86, 123));
                }
                else if( hit.transform.name == "Kkakku" )
                {
                    showingUI = true;
                    current_event = _dM.dialogEvent();
                    _dialogM.StartDialog(UnityEngine.Random.Range(124, 176));
                }
                else if( hit.transform.name == "Post" )
                {
                    // The mailbox opens the rate popup from stage 24. Below that it shows an alert
                    // whose exact text hideAlert compares before clearing showingUI, so the two
                    // strings must stay identical.
                    if(_dM.myPlayerData.stage >= 24)
                    {
                        showingUI = true;
                        showRatePopup();
                    }
                    else
                    {
                        showingUI = true;
                        showAlert("편지함이 비어있습니다.");
                    }

                }
                else if( hit.transform.name == "goose_fence_front" )
                {
                    // The fence opens the goose panel once stage reaches event 15's stage. Before
                    // that it shows an alert without setting showingUI.
                    if( _dM.myPlayerData.stage >= _dM.myEventData.events[15].stage )
                        showGoosePanel();
                    else
                        showAlert("누군가 살았던 것 같습니다.");
                }
            }
        }
    }

    /// <summary>
    /// userId is not used. The next step runs 0.5 s later, called by name through Invoke.
    /// </summary>
    public void loginSuccess( string userId )
    {
        Invoke( "loginSuccess2" , 0.5f );
    }
    /// <summary>
    /// If the options panel is open, the login freeze ends, data is saved and
    /// OptionManager.LoginSuccess runs. Otherwise ReadUserData is called with _firebaseM's user id.
    /// </summary>
    void loginSuccess2()
    {
        if( optionPanel.activeSelf )
        {
            inLoginingEnd();
            _dM.SaveJson();
            optionPanel.GetComponent<OptionManager>().LoginSuccess();
        }
        else
        {
            _realtimeDB.ReadUserData( _firebaseM.user.UserId );
        }
    }

    /// <summary>
    /// Within this class it is called by showIntroPanel, showPlayPanel and loginSuccess2. It lets
    /// the login buttons work again and lifts the login freeze.
    /// </summary>
    public void inLoginingEnd()
    {
        inLogining = false;
        freezeGamePanelLogin.SetActive( false );
    }
    /// <summary>
    /// Each login method sets inLogining and the freeze panel before starting, so a second press
    /// returns until inLoginingEnd.
    /// </summary>
    public void loginWithGoogle()
    {
        if( inLogining )
            return;
        inLogining = true;
        freezeGamePanelLogin.SetActive( true );
        _firebaseM.googleLogin();

    }

    public void loginWithFacebook()
    {
        if( inLogining )
            return;
        inLogining = true;
        freezeGamePanelLogin.SetActive( true );
        _firebaseM.facebookLogin();
    }

    public void loginWithAnonymous()
    {
        if( inLogining )
            return;
        inLogining = true;
        freezeGamePanelLogin.SetActive( true );
        _dM.LoginAnonymous();
    }

    /// <summary>
    /// Handles the login-state result: with no stored login data the login panel opens, otherwise
    /// the game starts.
    /// </summary>
    public void checkCompletePlayerLoginState( bool existLoginData )
    {
        if( !existLoginData )
        {
            Debug.Log( "checkCompletePlayerLoginState false" );
            showLoginPanel();
        }
        else
        {
            Debug.Log( "checkCompletePlayerLoginState" );

            StartGame();
        }
    }

    /// <summary>
    /// InitData fills the village before anything is shown, and state 2 then enables pause
    /// handling. After 0.5 s the intro plays if showedIntro is false, or the village otherwise.
    /// </summary>
    void StartGame()
    {

        InitData();
        splashPanel.SetActive( true );
        StartCoroutine( startBtnSoundCoroutine() );
        currentGameState = 2;
        ReportStage();
        if( !_dM.myPlayerData.showedIntro )
            Invoke( "showIntroPanel" , 0.5f );
        else
            Invoke( "showPlayPanel" , 0.5f );
        // First appearance of adsMonObj, 186.6–293.3 s after start; TestAdsmonSpawn then schedules
        // itself again.
        Invoke("TestAdsmonSpawn", UnityEngine.Random.Range(186.6f, 293.3f));
    }

    IEnumerator startBtnSoundCoroutine()
    {
        yield return null;
        startBtnSound.Play();
    }

    public void showAlert( string msg )
    {
        AlertPanel.SetActive( true );
        AlertPanel.transform.GetChild( 2 ).GetComponent<Text>().text = msg;
    }
    /// <summary>
    /// showingUI is cleared only when the shown text equals the Post object's alert from Update.
    /// Other alerts leave showingUI as their caller set it.
    /// </summary>
    public void hideAlert()
    {
        if(AlertPanel.transform.GetChild(2).GetComponent<Text>().text == "편지함이 비어있습니다.")
        {
            StartCoroutine(DelayHideShowingUI());
        }
        AlertPanel.SetActive( false );
        btnSound.Play();
    }

    /// <summary>
    /// Works once: the state moves to 1 before the login check, so later presses return at the
    /// first line.
    /// </summary>
    public void startBtnEvent()
    {
        if( currentGameState > 0 )
            return;

        currentGameState = 1;

        _dM.checkPlayerLoginState();



    }
    public void showLoginPanel()
    {
        loadingPanel.SetActive( false );
        loginPanel.SetActive( true );
    }

    public void AddMana( float percent )
    {
        _bM.AddMana( percent );
    }

    public void AddCastleHP( float percent )
    {
        _bM.AddDurability( percent );
    }

    /// <summary>
    /// Recomputes the village quest marks; at stage 100 or below it returns and leaves them as they
    /// are. Slots 0..8 look up quest i % 3 and slots 9..11 quest i - 6 (9→3, 10→4, 11→5). A slot
    /// counts when its quest exists (part != -1) and is unlocked: 9+ always, 0–2 above stage 100,
    /// 3–5 above 400, 6–8 above 700.
    /// </summary>
    void checkQuestMark()
    {
        if (_dM.myPlayerData.stage <= 100)
            return;
        exclusionMarkObj.SetActive(false);
        questionMarkObj.SetActive(false);
        for (int i = 0; i < questGroupTrs.Length; i++)
        {
            int m_current_part = _dM.myPlayerData.questState[i].current_part_index;
            QuestInform m_currentQuestInform = _dM.findQuest2(i < 9 ? i % 3 : i - 6, m_current_part);
            if (m_currentQuestInform.part != -1)
            {
                if (i >= 9 || _dM.myPlayerData.stage > (300 * (i / 3) + 100))
                {
                    // A finished accepted quest wins: it shows the question mark, hides the
                    // exclamation mark and ends the scan. Otherwise any unaccepted unlocked quest
                    // leaves the exclamation mark on.
                    if (!_dM.myPlayerData.questState[i].acceptFlag)
                    {
                        if (!exclusionMarkObj.activeSelf)
                            exclusionMarkObj.SetActive(true);
                    }
                    else if (_dM.myPlayerData.questState[i].current_amount >= m_currentQuestInform.target_amount)
                    {
                        if (!questionMarkObj.activeSelf)
                            questionMarkObj.SetActive(true);
                        exclusionMarkObj.SetActive(false);
                        return;
                    }
                }
            }

        }
    }
    /// <summary>
    /// Copies each slot's quest type and target numbers from findQuest(i) into the arrays the
    /// billing methods read. It has to run again after a quest part changes, as getRewardQuest
    /// does.
    /// </summary>
    public void refreshQuestType()
    {

        for (int i = 0; i < questTypeNum.Length; i++)
        {
            if (questTargetNums[i] == null)
                questTargetNums[i] = new List<int>();
            questTargetNums[i].Clear();

            QuestInform m_currentQuestInform = _dM.findQuest(i);
            questTypeNum[i] = m_currentQuestInform.type_num;
            for (int k = 0; k < m_currentQuestInform.target_nums.Length; k++)
            {
                questTargetNums[i].Add(m_currentQuestInform.target_nums[k]);
            }
        }
    }
    /// <summary>
    /// Counts a kill for slots 0..8 whose type is 0 and that are accepted. Tier t = i / 3 covers
    /// current_stage 300t+101 to 300t+400. Inside it, the quest's league picks a 100-stage band
    /// through tempNum = 3 - league_level. For slot 4 (t = 1), league 2 gives 501..600, league 3
    /// gives 401..500 and league 1 gives 601..700. Replaying an older stage counts, because
    /// current_stage is used.
    /// </summary>
    public void checkMonsterBilling(int monsterNum)
    {
        for (int i = 0; i < 9; i++)
        {
            if (questTypeNum[i] == 0)
            {
                if (_dM.myPlayerData.questState[i].acceptFlag)
                {
                    if (_dM.myPlayerData.current_stage > (i / 3) * 300 + 100)
                    {
                        if (_dM.myPlayerData.current_stage <= (i / 3) * 300 + 400)
                        {
                            QuestInform m_currentQuestInform = _dM.findQuest(i);
                            int tempNum = 3 - m_currentQuestInform.league_level;
                            int minStage = (i / 3) * 300 + 101 + (tempNum * 100);
                            int maxStage = (i / 3) * 300 + 200 + (tempNum * 100);
                            if (_dM.myPlayerData.current_stage >= minStage)
                            {
                                if (_dM.myPlayerData.current_stage <= maxStage)
                                {
                                    // At most one increment per kill. Target 999 matches any
                                    // monster, an exact number matches that monster, and 399
                                    // matches any monster numbered 300 or more.
                                    for (int k = 0; k < questTargetNums[i].Count; k++)
                                    {
                                        if (questTargetNums[i][k] == 999)
                                        {
                                            _dM.myPlayerData.questState[i].current_amount++;
                                            break;
                                        }
                                        else if (questTargetNums[i][k] == monsterNum)
                                        {
                                            _dM.myPlayerData.questState[i].current_amount++;
                                            break;
                                        }
                                        else if (monsterNum >= 300 && questTargetNums[i][k] == 399)
                                        {
                                            _dM.myPlayerData.questState[i].current_amount++;
                                            break;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }

            }
        }
        checkQuestMark();
    }
    /// <summary>
    /// Credits a stage clear to the third quest of each tier (slots 2, 5, 8). It counts placed
    /// shurikens (values 0 or more) and keeps the last one found.
    /// </summary>
    public void checkClearBilling()
    {
        int placedNum = 0;

        int targetNum = 0;
        for (int i = 0; i < _dM.myPlayerData.placed_shuriken.Length; i++)
        {
            if (_dM.myPlayerData.placed_shuriken[i] >= 0)
            {
                placedNum++;
                targetNum = _dM.myPlayerData.placed_shuriken[i];
            }
        }

        for (int i = 2; i < 9; i += 3)
        {
            QuestInform m_currentQuestInform = _dM.findQuest(i);
            int tempNum = 3 - m_currentQuestInform.league_level;
            // Stage window inside the league band, taken from the quest's own range. Slot 5 with
            // league 3 (tempNum 0), stage_min 10 and stage_max 20 gives 300 + 100 + 0 + 10 = 410
            // through 420.
            int minStage = (i / 3) * 300 + 100 + (tempNum * 100) + m_currentQuestInform.stage_min;
            int maxStage = (i / 3) * 300 + 100 + (tempNum * 100) + m_currentQuestInform.stage_max;
            if (_dM.myPlayerData.current_stage >= minStage && _dM.myPlayerData.current_stage <= maxStage)
            {

                // Type 1 needs exactly one shuriken placed, and it must be in the target list.
                // Type 2 needs the placed count to equal the first target.
                if (questTypeNum[i] == 1 && _dM.myPlayerData.questState[i].acceptFlag)
                {

                    if (placedNum == 1)
                    {
                        for (int k = 0; k < questTargetNums[i].Count; k++)
                        {
                            if (questTargetNums[i][k] == targetNum)
                            {
                                _dM.myPlayerData.questState[i].current_amount++;
                                break;
                            }
                        }

                    }
                }
                else if (questTypeNum[i] == 2 && _dM.myPlayerData.questState[i].acceptFlag)
                {
                    if (questTargetNums[i][0] == placedNum)
                    {
                        _dM.myPlayerData.questState[i].current_amount++;
                    }
                }
            }
        }
        checkQuestMark();
    }

    /// <summary>
    /// Common slots 9+ get absolute values, not increments. Type 3 takes the highest recycle level
    /// (target 0, first four entries) or goose level (target 1, first three), and type 4 takes
    /// GetShurikenCraftCount. Type 5 takes the current gold (target 0) or jewels (target 1), so its
    /// progress drops when they are spent.
    /// </summary>
    public void checkCommonQuestBilling()
    {
        for (int i = 9; i < questTypeNum.Length; i++)
        {
            if (questTypeNum[i] == 3)
            {
                if (questTargetNums[i][0] == 0)
                {
                    int max = 0;
                    for (int m = 0; m < 4; m++)
                    {
                        if (max < _dM.myPlayerData.recycleLevel[m])
                            max = _dM.myPlayerData.recycleLevel[m];

                    }
                    _dM.myPlayerData.questState[i].current_amount = max;

                }
                else if (questTargetNums[i][0] == 1)
                {
                    int max = 0;
                    for (int m = 0; m < 3; m++)
                    {
                        if (max < _dM.myPlayerData.gooseLevel[m])
                            max = _dM.myPlayerData.gooseLevel[m];

                    }
                    _dM.myPlayerData.questState[i].current_amount = max;
                }
            }
            else if (questTypeNum[i] == 4)
            {
                _dM.myPlayerData.questState[i].current_amount = _dM.GetShurikenCraftCount();

            }
            else if (questTypeNum[i] == 5)
            {
                if (questTargetNums[i][0] == 0)
                {
                    _dM.myPlayerData.questState[i].current_amount = _dM.myPlayerData.gold;
                }
                else if (questTargetNums[i][0] == 1)
                {
                    _dM.myPlayerData.questState[i].current_amount = _dM.myPlayerData.jewel;
                }
            }
        }
        checkQuestMark();
    }




    /// <summary>
    /// Tiers up to clamp(stage - 1, 1, 1001) / 100 are unlocked. Stage 1 gives 0, stage 250 gives
    /// 249 / 100 = 2 (tiers 0–2), and stage 1100 gives 1001 / 100 = 10. Locked tiers are darkened,
    /// their child 0 hidden and their Button disabled.
    /// </summary>
    public void showBattleSelectTierPanel()
    {
        battleSelectTierPanel.SetActive(true);
        int currentAvailableTier = (Mathf.Clamp(_dM.myPlayerData.stage - 1,1,1001) / 100);
        for( int i=0 ; i<tierGroupTr.childCount ; i++ )
        {
            if (i <= currentAvailableTier)
            {
                tierGroupTr.GetChild(i).GetComponent<Image>().color = Color.white;
                tierGroupTr.GetChild(i).GetChild(0).gameObject.SetActive(true);
                tierGroupTr.GetChild(i).GetComponent<Button>().enabled = true;
            }
            else
            {
                tierGroupTr.GetChild(i).GetComponent<Image>().color = new Color(0.136f, 0.136f, 0.136f);
                tierGroupTr.GetChild(i).GetChild(0).gameObject.SetActive(false);
                tierGroupTr.GetChild(i).GetComponent<Button>().enabled = false;
            }
        }
        btnSound.Play();
    }

    public void hideBattleSelectTierPanel()
    {
        battleSelectTierPanel.SetActive(false);
        btnSound.Play();
    }

    /// <summary>
    /// Closing the tier panel here plays btnSound too, so this path plays it twice.
    /// </summary>
    public void showBattleSelectStagePanel( int tierNum )
    {
        hideBattleSelectTierPanel();
        battleSelectStagePanel.SetActive(true);
        battleSelectStagePanel.GetComponent<BattleSelectStage>().InitBattleSelectStagePanel( tierNum );
        btnSound.Play();
    }

    public void hideBattleSelectStagePanel()
    {
        battleSelectStagePanel.SetActive(false);
        btnSound.Play();
    }

    public void showMainPanel()
    {
        loadingPanel.SetActive( false );
        loginPanel.SetActive( false );
        mainPanel.SetActive( true );
    }

    /// <summary>
    /// Reached from showEventResult when the result image id is 22.
    /// </summary>
    public void showEndingPanel()
    {

        introPanel.SetActive( true );
        introPanel.GetComponent<IntroManager>().StartEnding();
        changeBGM( 5 );
    }

    /// <summary>
    /// Hides every earlier screen and starts the intro with showingUI held true. It also ends the
    /// login freeze, since this can follow a login.
    /// </summary>
    public void showIntroPanel()
    {
        inLoginingEnd();
        loadingPanel.SetActive( false );
        loginPanel.SetActive( false );
        mainPanel.SetActive( false );
        introPanel.SetActive( true );
        showingUI = true;
        introPanel.GetComponent<IntroManager>().StartIntro();
        changeBGM( 4 );
    }

    /// <summary>
    /// Closes the options panel and plays townBGMClips[1] through changeBGM(99).
    /// </summary>
    public void showTutorialPanel()
    {
        showingUI = true;
        tutorialPanel.SetActive( true );
        tutorialPanel.GetComponent<TutorialManager>().StartTutorial();
        changeBGM( 99 );
        optionPanel.SetActive( false );
    }

    /// <summary>
    /// Last step of start-up. It clears showingUI at once instead of a frame later, so village taps
    /// work right away.
    /// </summary>
    public void showPlayPanel()
    {
        inLoginingEnd();
        loadingPanel.SetActive( false );
        loginPanel.SetActive( false );
        mainPanel.SetActive( false );
        introPanel.SetActive( false );
        playPanel.SetActive( true );
        weatherChange();
        showingUI = false;
        changeBGM( 0 );
    }





    public void showNoJewelPopup()
    {
        noJewelPopupPanel.SetActive( true );
    }
    public void hideNoJewelPopup()
    {
        noJewelPopupPanel.SetActive( false );
    }

    public void showNoGoldPopup()
    {
        noGoldPopupPanel.SetActive( true );
    }
    public void hideNoGoldPopup()
    {
        noGoldPopupPanel.SetActive( false );
    }

    /// <summary>
    /// Ninja capacity is 3 plus 2 per level of defenseLevel[1]: level 0 gives 3, and level 3, the
    /// cap in refreshDefenseList, gives 9. Slots below 0 are empty or locked and are not counted.
    /// </summary>
    public void refreshNinjaCount()
    {
        int totalCount = 3 + _dM.myPlayerData.defenseLevel[1] * 2;
        int currentCount = 0;
        for (int i = 0; i < _dM.myPlayerData.placed_shuriken.Length; i++)
        {
            if (_dM.myPlayerData.placed_shuriken[i] >= 0)
            {
                currentCount++;
            }
        }

        ninjaCountText.text = currentCount.ToString()+" / "+totalCount.ToString();
    }

    /// <summary>
    /// Reports 100% progress for an achievement. On iOS the id is 'a' plus the number in two digits
    /// (7 → a07). On Android the number is mapped through the chain below. Success opens the reward
    /// popup, and failure is only logged; other platforms report nothing.
    /// </summary>
    public void UnlockAchievement(int m_target_num)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            Social.ReportProgress("a" + m_target_num.ToString("D2"), 100.0f, (bool success) => {
                if (success) {
                    Debug.Log("Unlock success~ a" + m_target_num.ToString("D2"));
                    showAchieveRewardPopup(m_target_num);
                }
                else {
                    Debug.Log("Unlock fail.. a" + m_target_num.ToString("D2"));
                }
            });
        } else if (Application.platform == RuntimePlatform.Android) {
            string achievementID = "";
            if (m_target_num == 0) achievementID = "YOUR_ACHIEVEMENT_ID_0"; //하루 딱 상자 1회 받기
            else if (m_target_num == 1) achievementID = "YOUR_ACHIEVEMENT_ID_1"; //연속 12일 출석
            else if (m_target_num == 2) achievementID = "YOUR_ACHIEVEMENT_ID_2"; //판다루 10회 만나기
            else if (m_target_num == 3) achievementID = "YOUR_ACHIEVEMENT_ID_3"; //고양이 표정 다 보기
            else if (m_target_num == 4) achievementID = "YOUR_ACHIEVEMENT_ID_4"; // 집중 투자
            else if (m_target_num == 5) achievementID = "YOUR_ACHIEVEMENT_ID_5"; // 탈탈 털어버리기
            else if (m_target_num == 6) achievementID = "YOUR_ACHIEVEMENT_ID_6"; // 스테이지 100 돌파
            else if (m_target_num == 7) achievementID = "YOUR_ACHIEVEMENT_ID_7"; // 스테이지 200 돌파
            else if (m_target_num == 8) achievementID = "YOUR_ACHIEVEMENT_ID_8"; // Lucky 777
            else if (m_target_num == 9) achievementID = "YOUR_ACHIEVEMENT_ID_9"; // 보물상자 전부
            Social.ReportProgress(achievementID, 100.0f, (bool success) => {
                if (success) {
                    Debug.Log("Unlock success~ a" + m_target_num.ToString("D2"));
                    showAchieveRewardPopup(m_target_num);
                }
                else {
                    Debug.Log("Unlock fail.. a" + m_target_num.ToString("D2"));
                }
            });
        }
        
    }

    /// <summary>
    /// Resets the pending reward, calls RecievedArchiveReward, then picks gold or jewels by number
    /// (8 → 777 gold, 9 → 10 jewels). Only rows with a positive amount are shown. Nothing is added
    /// until hideAchieveRewardPopup.
    /// </summary>
    public void showAchieveRewardPopup(int m_target_num)
    {
        currentAchieveGold = 0;
        currentAchieveJewel = 0;
        achieveRewardPopup.transform.GetChild(2).GetChild(0).gameObject.SetActive(false);
        achieveRewardPopup.transform.GetChild(2).GetChild(1).gameObject.SetActive(false);
        _dM.RecievedArchiveReward(m_target_num);
        if (m_target_num == 0) //전일단상자
            currentAchieveGold = 200;
        else if (m_target_num == 1) //출석
            currentAchieveGold = 400;
        else if (m_target_num == 2) //판다루 만나기
            currentAchieveGold = 300;
        else if (m_target_num == 3) //고양이 표정다보기
            currentAchieveGold = 500;
        else if (m_target_num == 4) //집중투자
            currentAchieveGold = 600;
        else if (m_target_num == 5) //탈탈털어버리기
            currentAchieveJewel = 5;
        else if (m_target_num == 6) //스테이지 100 돌파
            currentAchieveGold = 1000;
        else if (m_target_num == 7) //스테이지 200 돌파
            currentAchieveGold = 1500;
        else if (m_target_num == 8) //스테이지 777돌파
            currentAchieveGold = 777;
        else if (m_target_num == 9) //보물상자 전부
            currentAchieveJewel = 10;
        if (currentAchieveGold > 0)
        {
            achieveRewardPopup.transform.GetChild(2).GetChild(0).gameObject.SetActive(true);
            achieveRewardPopup.transform.GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>().text = currentAchieveGold.ToString();
        }
        if (currentAchieveJewel > 0)
        {
            achieveRewardPopup.transform.GetChild(2).GetChild(1).gameObject.SetActive(true);
            achieveRewardPopup.transform.GetChild(2).GetChild(1).GetChild(1).GetComponent<Text>().text = currentAchieveJewel.ToString();
        }
        achieveRewardPopup.SetActive(true);
    }
    /// <summary>
    /// Pays the pending reward and zeroes it, so hiding the popup a second time adds nothing.
    /// </summary>
    public void hideAchieveRewardPopup()
    {
        if (currentAchieveGold > 0)
            AddGold_Top(currentAchieveGold);
        if (currentAchieveJewel > 0)
            AddJewel_Top(currentAchieveJewel);
        currentAchieveGold = 0;
        currentAchieveJewel = 0;
        achieveRewardPopup.SetActive(false);


    }


    /// <summary>
    /// Submits myPlayerData.stage as a leaderboard score on iOS or Android; the callbacks ignore
    /// the result.
    /// </summary>
    public void ReportStage()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            Social.ReportScore(_dM.myPlayerData.stage, "Stage", (bool success) => {

            });
        } else if (Application.platform == RuntimePlatform.Android) {
            Social.ReportScore(_dM.myPlayerData.stage, "YOUR_LEADERBOARD_ID", (bool success) => {

            });
        }

    }
    /// <summary>
    /// Refreshes the placed slots and the latest-stage button, then shows durability as current
    /// over max: 30 of 60 fills half the bar. repairDefenseWall and repair_ads_complete call it
    /// again to redraw a popup that is already open.
    /// </summary>
    public void showBattlePopup()
    {
        int durability = _dM.getDurability();
        showingUI = true;
        refreshPlaceList();
        battlePopupPanel.SetActive( true );
        battleDurability_text.text = _dM.myPlayerData.current_defensep.ToString() + "/" + durability.ToString();
        battleDurability.fillAmount = _dM.myPlayerData.current_defensep / (float)durability;
        refreshLatestStageUI();
        btnSound.Play();
    }

    public void hideBattlePopup()
    {
        StartCoroutine(DelayHideShowingUI());
        battlePopupPanel.SetActive(false);
        btnSound.Play();
    }

    /// <summary>
    /// Hides the village UI, sets battleFlag and pans the camera up over 3.6 s: to y 13.6 on tall
    /// screens, 12.73 otherwise. iTween then calls BattleStart2 on this object by name. The music
    /// fades to zero during the pan.
    /// </summary>
    public void BattleStart()
    {
        optionBtnObj.SetActive( false );
        villageTopPanel.SetActive( false );
        battleBtn.SetActive( false );
        battlePopupPanel.SetActive( false );
        battleFlag = true;
        if (tallPhoneFlag )
        {
            iTween.MoveTo( Camera.main.gameObject , iTween.Hash( "y" , 13.6f , "islocal" , true , "time" , 3.6f , "oncompletetarget" , this.gameObject , "oncomplete" , "BattleStart2" ) );
        }
        else
        {
            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("y", 12.73f, "islocal", true, "time", 3.6f, "oncompletetarget", this.gameObject, "oncomplete", "BattleStart2"));
        }

        iTween.AudioTo( townBGM.gameObject , 0f , 1f , 1f );
        btnSound.Play();
    }

    /// <summary>
    /// Replays the recorded stage, or stage - 1 when none is recorded, without changing
    /// latestSuccessStage.
    /// </summary>
    public void BattleStartPrev()
    {
        
        if(latestSuccessStage == 0)
        {
            _dM.myPlayerData.current_stage = _dM.myPlayerData.stage - 1;
        }
        else
        {
            _dM.myPlayerData.current_stage = latestSuccessStage;
        }
        refreshStageUI();
        BattleStart();
    }

    /// <summary>
    /// Starts the stage picked in the selector and records it as latestSuccessStage, so the replay
    /// button goes back to it.
    /// </summary>
    public void BattleStart(int targetNum)
    {
        optionBtnObj.SetActive(false);
        _dM.myPlayerData.current_stage = _battleSelect.getSelectStage(targetNum);
        latestSuccessStage = _dM.myPlayerData.current_stage;
        hideBattleSelectStagePanel();
        refreshStageUI();
        BattleStart();
    }

    /// <summary>
    /// Runs when the camera arrives. A battle event with a start dialog plays it first, and
    /// dialogFinish then goes on to checkBossTime because start_dialog_flag is true. Every fifth
    /// stage uses clip 3; other stages use clip 2, sometimes replaced by 7.
    /// </summary>
    void BattleStart2()
    {
        StartCoroutine(DelayHideShowingUI());
        current_event = _dM.findEvent();
        if (current_event.event_num >= 0)
        {
            if (current_event.start_dialog_num != -1)
                showEvent(current_event.start_dialog_num, true);
            else
                checkBossTime();
        }
        else
            checkBossTime();
        if (_dM.myPlayerData.current_stage % 5 == 0)
            changeBGM(3);
        else
            changeBGM(2);
    }

    /// <summary>
    /// A dialog number of -1 goes straight to dialogFinish, with the flag already set.
    /// </summary>
    void showEvent(int target_dialog_num, bool target_flag)
    {
        Debug.Log("showEvent target_dialog_num : " + target_dialog_num.ToString());
        start_dialog_flag = target_flag;
        if (target_dialog_num == -1)
        {
            dialogFinish();
        }
        else
        {
            _dialogM.StartDialog(target_dialog_num);
        }
    }



    /// <summary>
    /// Calls SkillInit and _snM.BattleEnd and records the stage as latestSuccessStage. It then
    /// waits before VictoryBattle2: 0.93 s normally, 2.36 s on every fifth stage, 3.63 s when stage
    /// % 100 is 25, 35, 85, 95 or 0. Stage 135 waits 3.63 s and stage 140 waits 2.36 s.
    /// </summary>
    public void VictoryBattle()
    {
        _bM.battleFlag = false;
        _bM.SkillInit();
        _snM.BattleEnd();

        latestSuccessStage = _dM.myPlayerData.current_stage;

        if (_dM.myPlayerData.current_stage % 5 == 0)
        {
            int setX = _dM.myPlayerData.current_stage % 100;
            if (setX == 25 || setX == 35 || setX == 85 || setX == 95 || setX == 0)
                Invoke("VictoryBattle2", 3.63f);
            else
                Invoke("VictoryBattle2", 2.36f);
        }
        else
            Invoke("VictoryBattle2", 0.93f);
    }

    /// <summary>
    /// An event battle plays its end dialog (flag false), which leads on to the event result or
    /// victory; otherwise the victory result runs now.
    /// </summary>
    public void VictoryBattle2()
    {
        if (current_event.event_num >= 0)
        {
            showEvent(current_event.end_dialog_num, false);
        }
        else
        {
            ShowVictoryResult();
        }
    }

    /// <summary>
    /// Applies the win: stageUp, checkEventState and clear-quest credit, then any reward coded in
    /// an event_result_img_id above 100. Jewels are id % 100, and gold is (id / 10) × 10 for ids of
    /// 200 or more. Id 105 gives 5 jewels, and id 250 gives 50 jewels and 250 gold. The result
    /// panel opens 2.36 s later.
    /// </summary>
    public void ShowVictoryResult()
    {
        _bM.clearSound.Play();
        _bM.successTitleObj.SetActive(true);
        _snM.BattleEnd();
        _dM.stageUp();
        _eventM.checkEventState();
        checkClearBilling();
        if (current_event.event_result_img_id > 100)
        {

            int num_jewel = current_event.event_result_img_id % 100;
            int num_gold = 0;
            if (current_event.event_result_img_id >= 200)
            {
                num_gold = (current_event.event_result_img_id / 10) * 10;
            }
            if (num_jewel > 0)
            {
                AddJewel_Top(num_jewel);
            }
            if (num_gold > 0)
            {
                AddGold_Top(num_gold);
            }
        }
        if (_dM.myPlayerData.stage == 25)
            postBox.transform.GetChild(0).gameObject.SetActive(true);
        Invoke("showResult", 2.36f);
        
    }

    /// <summary>
    /// Called when a dialog ends. With event_num -1 it was a village chat, so only showingUI is
    /// cleared. A start dialog goes on to the boss check. An end dialog shows the event result when
    /// event_result_img_id is 0 or more, otherwise the victory result.
    /// </summary>
    public void dialogFinish()
    {
        if (current_event.event_num == -1)
        {
            StartCoroutine(DelayHideShowingUI());
            return;
        }
        if (start_dialog_flag)
        {
            checkBossTime();
            return;
        }

        if (current_event.event_result_img_id >= 0)
        {
            showEventResult();
        }
        else
        {
            ShowVictoryResult();
        }
    }

    /// <summary>
    /// Image id 22 opens the ending in place of the reward sound.
    /// </summary>
    private void showEventResult()
    {
        eventResultPanel.SetActive(true);
        eventResultPanel.GetComponent<EventResult>().ResultInit(current_event.event_result_img_id, current_event.event_result_text);
        if (current_event.event_result_img_id == 22)
        {
            showEndingPanel();
        }
        else
        {

            rewardSound.Play();
        }
    }

    /// <summary>
    /// Opens the result as a win (last argument true) with the battle's gold, jewels and perfect
    /// flag.
    /// </summary>
    void showResult()
    {
        _snM.BattleEnd();
        resultPanel.SetActive(true);
        resultPanel.GetComponent<BattleResult>().InitBattleResult(_bM.battle_gotten_gold, _bM.battle_gotten_jewel, _bM.perfectFlag, true);

    }

    /// <summary>
    /// Close button of the event result. A start-phase event goes on into the battle, an end-phase
    /// one into ShowVictoryResult.
    /// </summary>
    public void finishEvent()
    {
        eventResultPanel.SetActive(false);
        if (start_dialog_flag)
        {
            checkBossTime();
            return;
        }
        ShowVictoryResult();

    }

    /// <summary>
    /// On every fifth stage the boss warning shows for 1.36 s before the stage title.
    /// </summary>
    void checkBossTime()
    {
        if (_dM.myPlayerData.current_stage % 5 == 0)
        {
            showBossWarning();
        }
        else
        {
            showStageTitle();
        }
    }

    void showBossWarning()
    {
        warningPanel.SetActive(true);
        Invoke("showStageTitle", 1.36f);
        boss_warningSound.Play();
    }

    /// <summary>
    /// Shows the stage number within its 100-stage block. 437 → rank 4 → 'STAGE 037', and 400 →
    /// rank 3 → 'STAGE 100'. Stages up to 100 stay as they are, and stages past 1000 lose 1000. The
    /// battle starts 2.36 s later.
    /// </summary>
    void showStageTitle()
    {
        int current_stage_num = _dM.myPlayerData.current_stage;
        int rank = 0;
        if (current_stage_num > 100)
        {
            if (current_stage_num <= 1000)
                rank = ((current_stage_num - 1) / 100);
            else
                rank = 10;
        }
        current_stage_num -= rank * 100;
        battleStageText.text = "STAGE " + current_stage_num.ToString("000");
        battleIntroPanel.SetActive(true);
        Invoke("BattleRealStart", 2.36f);
    }

    void BattleRealStart()
    {
        battlePanel.SetActive(true);

        _bM.BattleStart();
        _snM.BattleStart();
    }

    /// <summary>
    /// _snM.BattleEnd and the spawner's BattleDefeated run at once. The losing result (flag false)
    /// and AddAchieve(8) follow 3.6 s later.
    /// </summary>
    public void BattleDefeat()
    {
        _snM.BattleEnd();
        _monsterSpawner.BattleDefeated();
        Invoke("BattleDefeat2", 3.6f);
    }
    void BattleDefeat2()
    {
        _monsterSpawner.MonsterClear();
        resultPanel.SetActive(true);
        resultPanel.GetComponent<BattleResult>().InitBattleResult(_bM.battle_gotten_gold, _bM.battle_gotten_jewel, _bM.perfectFlag, false);
        _dM.AddAchieve( 8 );
    }

    /// <summary>
    /// Leaves battle. If the result panel is open, its bonus amounts are paid (element 0 gold,
    /// element 1 jewels). The weather may change, and the camera returns to y 0 over 0.63 s after a
    /// 0.36 s delay, then calls BattleEnd2.
    /// </summary>
    public void BattleEnd()
    {
        if (resultPanel.activeSelf)
        {
            int[] gotten_currencys = resultPanel.GetComponent<BattleResult>().GetBonusGoldAmount();
            AddGold_Top(gotten_currencys[0]);
            AddJewel_Top(gotten_currencys[1]);
            resultPanel.SetActive(false);
        }

        weatherChange();
        _snM.BattleEnd();
        battlePanel.SetActive(false);
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("y", 0f, "islocal", true, "time", 0.63f, "delay", 0.36f, "oncompletetarget", this.gameObject, "oncomplete", "BattleEnd2"));
        iTween.AudioTo(townBGM.gameObject, 0f, 1f, 1f);
    }

    /// <summary>
    /// Hiding the result panel first makes BattleEnd skip its payout branch.
    /// </summary>
    public void BattleEndAfterAds()
    {     
        resultPanel.SetActive(false);
        BattleEnd();
    }

    /// <summary>
    /// Restores the village once the camera is back. battleFlag is cleared only now, so taps stay
    /// blocked during the return pan. stageInit copies stage into current_stage again.
    /// </summary>
    void BattleEnd2()
    {

        villageTopPanel.SetActive( true );
        battleBtn.SetActive( true );
        stageInit();

        _snM.BattleEnd();
        optionBtnObj.SetActive( true );
        changeBGM( 0 );
        battleFlag = false;
        _bM.hideSamurai();
    }

    /// <summary>
    /// Shows adsMonObj if it is hidden, then schedules itself again 86.6–293.3 s later, so after
    /// StartGame the check keeps repeating.
    /// </summary>
    void TestAdsmonSpawn()
    {
        if(!adsMonObj.activeSelf)
        {
            adsMonObj.SetActive(true);
        }
        Invoke("TestAdsmonSpawn", UnityEngine.Random.Range(86.6f, 293.3f));
    }

    /// <summary>
    /// Writes current_stage into the stage label. Anchors: 101–400 is 1, 401–700 is 2, 701–1000 is
    /// 3, and above 1000 is 4 with no rank text. Inside a group the rank counts down: 150 → '3',
    /// 250 → '2', 350 → '1', 401 → 7 - 4 = '3'. The label shows stage minus 100 × rank, so 250 →
    /// '050'.
    /// </summary>
    public void refreshStageUI()
    {
        int current_stage_num = _dM.myPlayerData.current_stage;
        int rank = 0;
        int anchor = 0;
        rankText.gameObject.SetActive(true);
        if (current_stage_num <= 100)
        {
            rankText.text = "";
        }
        else if (current_stage_num <= 400)
        {
            rank = ((current_stage_num - 1) / 100);
            rankText.text = (4 - rank).ToString();
            anchor = 1;
        }
        else if (current_stage_num <= 700)
        {
            rank = ((current_stage_num - 1) / 100);
            rankText.text = (7 - rank).ToString();
            anchor = 2;
        }
        else if (current_stage_num <= 1000)
        {
            rank = ((current_stage_num - 1) / 100);
            rankText.text = (10 - rank).ToString();
            anchor = 3;
        }
        else
        {
            rank = 10;
            rankText.text = "";
            anchor = 4;
        }
        // Only the rankGroupTr child at the anchor index stays visible.
        for (int i = 0; i < rankGroupTr.childCount; i++)
        {
            if (i == anchor)
            {
                rankGroupTr.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                rankGroupTr.GetChild(i).gameObject.SetActive(false);
            }
        }
        current_stage_num -= rank * 100;
        stageText.text = current_stage_num.ToString("000");
    }

    /// <summary>
    /// Same layout as refreshStageUI, for latestSuccessStage. When it is 0 it becomes stage - 1. At
    /// stage 1 that gives 0: the replay button stays hidden and the value is worked out again on
    /// the next call.
    /// </summary>
    public void refreshLatestStageUI()
    {
        if(latestSuccessStage == 0)
        {
            latestSuccessStage = _dM.myPlayerData.stage - 1;
        }

        if(latestSuccessStage <= 0)
        {
            battlePrevBtn.SetActive(false);
        }
        else
        {
            battlePrevBtn.SetActive(true);
        }

        int current_stage_num = latestSuccessStage;
        int rank = 0;
        int anchor = 0;
        latestrankText.gameObject.SetActive(true);
        if (current_stage_num <= 100)
        {
            latestrankText.text = "";
        }
        else if (current_stage_num <= 400)
        {
            rank = ((current_stage_num - 1) / 100);
            latestrankText.text = (4 - rank).ToString();
            anchor = 1;
        }
        else if (current_stage_num <= 700)
        {
            rank = ((current_stage_num - 1) / 100);
            latestrankText.text = (7 - rank).ToString();
            anchor = 2;
        }
        else if (current_stage_num <= 1000)
        {
            rank = ((current_stage_num - 1) / 100);
            latestrankText.text = (10 - rank).ToString();
            anchor = 3;
        }
        else
        {
            rank = 10;
            latestrankText.text = "";
            anchor = 4;
        }
        for (int i = 0; i < latestrankGroupTr.childCount; i++)
        {
            if (i == anchor)
            {
                latestrankGroupTr.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                latestrankGroupTr.GetChild(i).gameObject.SetActive(false);
            }
        }
        current_stage_num -= rank * 100;
        lateststageText.text = current_stage_num.ToString("000");
    }

    void stageInit()
    {
        _dM.myPlayerData.current_stage = _dM.myPlayerData.stage;
        refreshStageUI();
        _snM.BattleEnd();
    }

    public void showOptionPanel()
    {
        optionPanel.SetActive( true );
        showingUI = true;
        btnSound.Play();
    }
    public void hideOptionPanel()
    {
        optionPanel.SetActive( false );
        _dM.SaveJson();
        StartCoroutine( DelayHideShowingUI() );
        btnSound.Play();
    }

    /// <summary>
    /// Reads PlayerPrefs Sound and creates it as 1 when missing. Then it mutes or unmutes the
    /// AudioSources found under soundGroupTr; only those are changed.
    /// </summary>
    public void refreshSound()
    {
        if( !PlayerPrefs.HasKey( "Sound" ) )
        {
            PlayerPrefs.SetInt( "Sound" , 1 );
            soundFlag = true;
        }
        else
        {
            if( PlayerPrefs.GetInt( "Sound" ) == 1 )
                soundFlag = true;
            else
                soundFlag = false;
        }
        if( soundFlag )
        {
            foreach( var audio in soundGroupTr.GetComponentsInChildren<AudioSource>() )
                audio.mute = false;
        }
        else
        {
            foreach( var audio in soundGroupTr.GetComponentsInChildren<AudioSource>() )
                audio.mute = true;
        }
    }
    /// <summary>
    /// Same rule for PlayerPrefs Music, applied to townBGM alone.
    /// </summary>
    public void refreshMusic()
    {
        if( !PlayerPrefs.HasKey( "Music" ) )
        {
            PlayerPrefs.SetInt( "Music" , 1 );
            musicFlag = true;
        }
        else
        {
            if( PlayerPrefs.GetInt( "Music" ) == 1 )
                musicFlag = true;
            else
                musicFlag = false;
        }
        if( musicFlag )
            townBGM.mute = false;
        else
            townBGM.mute = true;
    }



    public void refreshGold()
    {
        goldText.text = _dM.myPlayerData.gold.ToString();
    }
    public void refreshJewel()
    {
        jewelText.text = _dM.myPlayerData.jewel.ToString();
    }

    /// <summary>
    /// Does nothing during battle. Opening the store hides the option button and switches to clip
    /// 1; hideStorePanel restores both.
    /// </summary>
    public void showStorePanel()
    {
        if (battleFlag)
            return;

        storePanel.SetActive(true);
        showingUI = true;
        refreshStorePanel();
        optionBtnObj.SetActive(false);
        cashStoreScrollRect.verticalNormalizedPosition = 1f;
        btnSound.Play();
        changeBGM(1);

    }

    /// <summary>
    /// Marks bought items: a starter pack once shurikenLevel[20 + i] is not -1, and a gold pack
    /// once goldPackPurchased[i] is set. The timed ad removal shows a fixed text with more than 10
    /// days left, otherwise days, hours and minutes left. Once removePackPurchased[0] is set, both
    /// ad packs show sold out.
    /// </summary>
    void refreshStorePanel()
    {
        for(int i=0; i<starterPackBtnsTr.Length; i++)
        {
            if (_dM.myPlayerData.shurikenLevel[20 + i] == -1)
            {
                starterPackBtnsTr[i].GetChild(6).gameObject.SetActive(false);
            }
            else
            {
                starterPackBtnsTr[i].GetChild(6).gameObject.SetActive(true);
            }
        }
        for (int i = 0; i < goldPackBtnsTr.Length; i++)
        {
            if (!_dM.myPlayerData.goldPackPurchased[i])
            {
                goldPackBtnsTr[i].GetChild(5).gameObject.SetActive(false);
            }
            else
            {
                goldPackBtnsTr[i].GetChild(5).gameObject.SetActive(true);
            }
        }

        if (_dM.myPlayerData.adsremovetime != "")
        {
            // Parsed with Convert.ToDateTime in the current culture, which matches the
            // DateTime.ToString() that buyRemovePackComplete writes.
            DateTime m_time = Convert.ToDateTime(_dM.myPlayerData.adsremovetime);
            if (m_time > System.DateTime.Now)
            {
                TimeSpan _calcTime = m_time - System.DateTime.Now;
                removeadsPackBtnsTr[1].GetChild(4).gameObject.SetActive(true);
                if (_calcTime.Days > 10)
                {
                    removeadsPackBtnsTr[1].GetChild(4).GetChild(0).GetComponent<Text>().text = "이미 구매함";
                }
                else
                {
                    removeadsPackBtnsTr[1].GetChild(4).GetChild(0).GetComponent<Text>().text = _calcTime.Days + "일 " + _calcTime.Hours + "시 " + _calcTime.Minutes + "분 남음";
                }
            }
            else
            {
                removeadsPackBtnsTr[1].GetChild(4).gameObject.SetActive(false);
            }
        }
        if (_dM.myPlayerData.removePackPurchased[0])
        {
            removeadsPackBtnsTr[0].GetChild(4).gameObject.SetActive(true);
            removeadsPackBtnsTr[1].GetChild(4).gameObject.SetActive(true);
            removeadsPackBtnsTr[1].GetChild(4).GetChild(0).GetComponent<Text>().text = "SOLD OUT";
        }
    }

    /// <summary>
    /// Closing the store asks serverTime for network time and goes back to the village tune.
    /// </summary>
    public void hideStorePanel()
    {
        storePanel.SetActive(false);
        optionBtnObj.SetActive(true);
        serverTime.GetNetworkTime();
        StartCoroutine(DelayHideShowingUI());
        changeBGM(0);
    }


    /// <summary>
    /// Adds to gold (a negative amount subtracts) and saves at once. CoinManager on the gold label
    /// is enabled only for gains above 1.
    /// </summary>
    public void AddGold(int amount)
    {
        _dM.myPlayerData.gold += amount;
        _dM.SaveJson();
        if (amount > 1)
            goldText.GetComponent<CoinManager>().enabled = true;
        else
            goldText.GetComponent<CoinManager>().enabled = false;
        refreshGold();
    }
    /// <summary>
    /// Adds gold with the floating '+amount' label, and the pickup sound plays a frame later for
    /// positive amounts. The label is switched off and on, so it is enabled again even while still
    /// showing.
    /// </summary>
    public void AddGold_Top(int amount)
    {
        if (amount > 0)
            StartCoroutine(gold_pickupSoundCoroutine());
        topAddCoinText.text = "+" + amount;

        if (topAddCoinText.gameObject.activeSelf)
        {
            topAddCoinText.gameObject.SetActive(false);
        }

        topAddCoinText.gameObject.SetActive(true);
        AddGold(amount);
    }

    IEnumerator gold_pickupSoundCoroutine()
    {
        yield return null;
        gold_pickup.Play();
    }
    /// <summary>
    /// Adds jewels and saves; positive amounts play the pickup sound a frame later.
    /// </summary>
    public void AddJewel(int amount)
    {
        if (amount > 0)
            StartCoroutine(jewel_pickupSoundCoroutine());
        _dM.myPlayerData.jewel += amount;
        _dM.SaveJson();
        refreshJewel();
    }
    IEnumerator jewel_pickupSoundCoroutine()
    {
        yield return null;
        jewel_pickup.Play();
    }
    /// <summary>
    /// Zero is ignored. Other amounts get the '+amount' label as in AddGold_Top.
    /// </summary>
    public void AddJewel_Top(int amount)
    {
        if (amount == 0) return;
        topAddJewelText.text = "+" + amount;

        if (topAddJewelText.gameObject.activeSelf)
        {
            topAddJewelText.gameObject.SetActive(false);
        }

        topAddJewelText.gameObject.SetActive(true);
        AddJewel(amount);
    }

    public void hidePurchasePopup()
    {
        purchasePopupPanel.SetActive( false );
    }

    /// <summary>
    /// Releases the purchase lock without granting anything.
    /// </summary>
    public void cancelBuying()
    {
        buyingProcess = false;
        buyingProcessPanel.SetActive( buyingProcess );
    }

    /// <summary>
    /// Flow shared by every pack: check the lock, set buyingProcess and its panel, remember the
    /// index, and call the purchaser 0.1 s later from a buy*2 method. The matching buy*Complete
    /// grants the goods and releases the lock.
    /// </summary>
    public void buyJewel( int targetNum )
    {
        if (buyingProcess)
            return;
        buyingProcess = true;
        buyingProcessPanel.SetActive( buyingProcess );
        currentSelectedCashIndex = targetNum;
        Invoke( "buyJewel2" , 0.1f );
    }
    /// <summary>
    /// Product indices used in this class: consumables 0–5 for jewels and 6 for timed ad removal;
    /// non-consumables 0–1 for starter packs, 2 for permanent ad removal and 3–4 for gold packs.
    /// </summary>
    void buyJewel2()
    {
        _purchaser.BuyConsumable( currentSelectedCashIndex );
    }

    /// <summary>
    /// Jewels by pack: 0 → 10, 1 → 30, 2 → 100, 3 → 250, 4 → 500, 5 → 1000. Any other index grants
    /// nothing but still releases the lock.
    /// </summary>
    public void buyJewelComplete()
    {
        if (currentSelectedCashIndex == 0)
        {
            AddJewel_Top(10);
        }
        else if (currentSelectedCashIndex == 1)
        {
            AddJewel_Top(30);
        }
        else if (currentSelectedCashIndex == 2)
        {
            AddJewel_Top(100);
        }
        else if (currentSelectedCashIndex == 3)
        {
            AddJewel_Top(250);
        }
        else if (currentSelectedCashIndex == 4)
        {
            AddJewel_Top(500);
        }
        else if (currentSelectedCashIndex == 5)
        {
            AddJewel_Top(1000);
        }
        buyingProcess = false;
        buyingProcessPanel.SetActive( buyingProcess );
    }

    /// <summary>
    /// Refused when this pack or the permanent pack is already owned, or while another purchase
    /// runs. It is also refused when the device clock reports a year below the threshold in the
    /// code; then network time is asked for and an alert shown.
    /// </summary>
    public void buyRemovePack( int targetNum )
    {
        if (_dM.myPlayerData.removePackPurchased[targetNum])
            return;
        if (_dM.myPlayerData.removePackPurchased[0])
            return;
        if (buyingProcess)
            return;
        if (System.DateTime.Now.Year < 2019)
        {
            serverTime.GetNetworkTime();
            showAlert("네트워크 상태가 불안정합니다.\n잠시 후 다시 시도해주세요.");
            return;
        }
        buyingProcess = true;
        buyingProcessPanel.SetActive( buyingProcess );
        currentSelectedCashIndex = targetNum;
        Invoke( "buyRemovePack2" , 0.1f );
    }
    void buyRemovePack2()
    {
        if( currentSelectedCashIndex == 0 )
        {
            _purchaser.BuyNonConsumable( 2 );
        }
        else if( currentSelectedCashIndex == 1 )
        {
            _purchaser.BuyConsumable( 6 );
        }
    }

    /// <summary>
    /// Index 0 grants 100 jewels and 250000 gold and marks the permanent pack. Index 1 sets
    /// adsremovetime to three days from now, overwriting any earlier end time instead of adding to
    /// it.
    /// </summary>
    public void buyRemovePackComplete()
    {
        if (currentSelectedCashIndex == 0)
        {
            AddJewel_Top(100);
            AddGold_Top(250000);
            _dM.myPlayerData.removePackPurchased[currentSelectedCashIndex] = true;
        }
        else if (currentSelectedCashIndex == 1)
        {
            _dM.myPlayerData.adsremovetime = DateTime.Now.AddDays(3).ToString();
        }
        _dM.SaveJson();
        refreshStorePanel();
        buyingProcess = false;
        buyingProcessPanel.SetActive( buyingProcess );
    }

    /// <summary>
    /// Only starter packs not yet owned (shurikenLevel[20 + n] below 0) can be bought. The pack
    /// index is also the non-consumable product index.
    /// </summary>
    public void buyStarterPack( int targetNum )
    {
        if (_dM.myPlayerData.shurikenLevel[20 + targetNum] >= 0)
            return;
        if (buyingProcess)
            return;
        buyingProcess = true;
        buyingProcessPanel.SetActive( buyingProcess );
        currentSelectedCashIndex = targetNum;
        Invoke( "buyStarterPack2" , 0.1f );
    }

    void buyStarterPack2()
    {
        _purchaser.BuyNonConsumable( currentSelectedCashIndex );
    }

    /// <summary>
    /// Each starter pack gives 30 jewels and 150000 gold, then runs craftShuriken for shuriken 20
    /// or 21. The gold is added first, so craftShuriken's price check and deduction see the new
    /// balance.
    /// </summary>
    public void buyStarterPackComplete()
    {
        if( currentSelectedCashIndex == 0 )
        {

            AddJewel_Top(30);
            AddGold_Top(150000);
            craftShuriken( 20 );
        }
        else if( currentSelectedCashIndex == 1 )
        {
            AddJewel_Top(30);
            AddGold_Top(150000);
            craftShuriken( 21 );
        }
        refreshStorePanel();
        buyingProcess = false;
        buyingProcessPanel.SetActive( buyingProcess );
    }

    /// <summary>
    /// Each gold pack can be bought once; an index already purchased returns early. The product
    /// index is targetNum + 3.
    /// </summary>
    public void buyGoldPack( int targetNum )
    {
        if (_dM.myPlayerData.goldPackPurchased[targetNum])
            return;
        if (buyingProcess)
            return;
        buyingProcess = true;
        buyingProcessPanel.SetActive( buyingProcess );
        currentSelectedCashIndex = targetNum;
        Invoke( "buyGoldPack2" , 0.1f );
    }

    void buyGoldPack2()
    {
        _purchaser.BuyNonConsumable( currentSelectedCashIndex + 3 );
    }
    
    /// <summary>
    /// Pack 0 gives 30 jewels and 150000 gold, and pack 1 gives 65 jewels and 250000 gold. Each is
    /// then flagged as purchased and saved.
    /// </summary>
    public void buyGoldPackComplete()
    {
        if (currentSelectedCashIndex == 0)
        {

            AddJewel_Top(30);
            AddGold_Top(150000);
            _dM.myPlayerData.goldPackPurchased[currentSelectedCashIndex] = true;
        }
        else if (currentSelectedCashIndex == 1)
        {
            AddJewel_Top(65);
            AddGold_Top(250000);
            _dM.myPlayerData.goldPackPurchased[currentSelectedCashIndex] = true;
        }
        _dM.SaveJson();
        refreshStorePanel();
        buyingProcess = false;
        buyingProcessPanel.SetActive( buyingProcess );
    }

    public void showPassivePanel()
    {
        passivePanel.SetActive( true );
        passivceScrollRect.verticalNormalizedPosition = 1f;
        refreshPassiveList();
        showingUI = true;
        npcSounds[0].Play();
    }
    public void hidePassivePanel()
    {
        passivePanel.SetActive( false );
        btnSound.Play();
        StartCoroutine( DelayHideShowingUI() );
    }
    /// <summary>
    /// One row per passive skill. The jewel price is min(30, level × 0.2 + 1), truncated: level 0 →
    /// 1, 12 → 3, 145 or more → 30. Caps are 500 for skills 0, 2 and 4, 200 for 3 and 5, and 100
    /// for skill 1. The max marker replaces the buy button once the level exceeds the cap. Labels
    /// show level + 1.
    /// </summary>
    public void refreshPassiveList()
    {
        for( int i=0 ; i<passiveGroupTr.childCount ; i++ )
        {
            int currentLevel = _dM.myPlayerData.passiveSkill[i];
            int price = (int)Mathf.Min( 30f , (currentLevel * 0.2f + 1f) );
            int maxLevel = 100;
            switch(i)
            {
                case 0:
                case 2:
                case 4:
                    maxLevel = 500;
                    break;
                case 3:
                case 5:
                    maxLevel = 200;
                    break;
                default:
                    break;
            }
            passiveGroupTr.GetChild( i ).GetChild( 3 ).GetComponent<Text>().text = "LV." + (currentLevel+1).ToString("D2");
            if( currentLevel > maxLevel )
            {
                passiveGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( false );
                passiveGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( true );
            }
            else
            {
                passiveGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( true );
                passiveGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( false );
                // Child 5/3 is the not-enough-jewels overlay.
                if( _dM.myPlayerData.jewel < price )
                    passiveGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 3 ).gameObject.SetActive( true );
                else
                    passiveGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 3 ).gameObject.SetActive( false );
            }
            // Effect text per skill: 0 attack +(level+1)%, 1 critical 1 + 0.2 × level %, 2 max
            // stamina 19 + 0.2 × level, 3 regen 0.5 + 0.03 × level per second, 4 extra gold level
            // %, 5 extra drop level %. showAllStatPanel uses the same formulas.
            if( i == 0 )
            {
                passiveGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "+" + (currentLevel + 1).ToString() + "% 공격력";
                passiveGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = "X " + ((int)Mathf.Min( 30f , (currentLevel * 0.2f + 1f) )).ToString();
                passiveGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "+1% 증가";
            }
            else if( i == 1 )
            {
                passiveGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "+" + (1f + currentLevel * 0.2f).ToString() + "% 치명타";
                passiveGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = "X " + ((int)Mathf.Min( 30f , (currentLevel * 0.2f + 1f) )).ToString();
                passiveGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "+0.2% 증가";
            }
            else if( i == 2 )
            {
                passiveGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "최대 기력 " + (19f + currentLevel * 0.2f).ToString();
                passiveGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = "X " + ((int)Mathf.Min( 30f , (currentLevel * 0.2f + 1f) )).ToString();
                passiveGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "+0.2 기력 증가";
            }
            else if( i == 3 )
            {
                passiveGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "초당 기력" + (0.5f + currentLevel * 0.03f).ToString() + " 회복";
                passiveGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = "X " + ((int)Mathf.Min( 30f , (currentLevel * 0.2f + 1f) )).ToString();
                passiveGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "+0.03 기력 증가";
            }
            else if( i == 4 )
            {
                passiveGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "+" + currentLevel.ToString() + "% 추가 획득";
                passiveGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = "X " + ((int)Mathf.Min( 30f , (currentLevel * 0.2f + 1f) )).ToString();
                passiveGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "+1% 증가";
            }
            else if( i == 5 )
            {
                passiveGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "+" + currentLevel.ToString() + "% 추가 드랍율";
                passiveGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = "X " + ((int)Mathf.Min( 30f , (currentLevel * 0.2f + 1f) )).ToString();
                passiveGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "+1% 증가";
            }
        }
    }

    /// <summary>
    /// Uses refreshPassiveList's price formula. On success it adds a level, takes the jewels,
    /// saves, and redraws the list and the jewel label.
    /// </summary>
    public void upgradePassiveSkill( int skillNum )
    {
        int currentLevel = _dM.myPlayerData.passiveSkill[skillNum];
        int price = (int)Mathf.Min( 30f , (currentLevel * 0.2f + 1f) );
        if( _dM.myPlayerData.jewel < price )
        {
            showNoJewelPopup();
            upgradeFailSound.Play();
            return;
        }
        _dM.myPlayerData.passiveSkill[skillNum]++;
        _dM.myPlayerData.jewel -= price;
        _dM.SaveJson();
        refreshPassiveList();
        refreshJewel();
        upgradeSound.Play();
    }

    /// <summary>
    /// Closes the battle panel, if open, before showing the defense store.
    /// </summary>
    public void showDefensePanel()
    {
        if( battlePanel.activeSelf )
            battlePanel.SetActive( false );
        defensePanel.SetActive( true );
        refreshDefenseList();
        showingUI = true;
        npcSounds[3].Play();
    }
    /// <summary>
    /// While the battle popup is still open, showingUI stays set, so taps behind it remain blocked.
    /// </summary>
    public void hideDefensePanel()
    {
        defensePanel.SetActive( false );
        if ( !battlePopupPanel.activeSelf)
            StartCoroutine(DelayHideShowingUI());

    }

    /// <summary>
    /// Row 2 is the wall repair; the other rows are upgrades indexed into defenseLevel.
    /// </summary>
    public void refreshDefenseList()
    {
        for( int i=0 ; i<defenseGroupTr.childCount ; i++ )
        {
            if( i == 2 )
            {
                //castlewall
                int castleMaxP = _dM.getDurability();
                // Repair price = (stage / 15 + 1) × missing points × 10. Stage 40, max 60 and
                // current 45 give (2 + 1) × 15 × 10 = 450 gold. At full durability the row shows
                // the full marker.
                int price = (_dM.myPlayerData.stage / 15 + 1) * (castleMaxP - _dM.myPlayerData.current_defensep) * 10;
                if( _dM.myPlayerData.current_defensep >= castleMaxP )
                {
                    defenseGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( false );
                    defenseGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( true );
                    defenseGroupTr.GetChild( i ).GetChild( 7 ).gameObject.SetActive( false );
                }
                else
                {
                    defenseGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( true );
                    defenseGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( false );
                    defenseGroupTr.GetChild( i ).GetChild( 7 ).gameObject.SetActive( true );
                    defenseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = price.ToString() + " GOLD";
                    if( _dM.myPlayerData.gold < price )
                        defenseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).gameObject.SetActive( true );
                    else
                        defenseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).gameObject.SetActive( false );
                }
                defenseGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "성벽 피해 상황 " + _dM.myPlayerData.current_defensep.ToString() + "/" + castleMaxP.ToString();
                defenseGroupTr.GetChild( i ).GetChild( 2 ).GetComponent<Image>().fillAmount = _dM.myPlayerData.current_defensep / (float)castleMaxP;
            }
            else
            {
                // Labels show level + 1.
                int currentNum = _dM.myPlayerData.defenseLevel[i];
                defenseGroupTr.GetChild( i ).GetChild( 3 ).GetComponent<Text>().text = "LV." + (currentNum+1).ToString("D2");
                if( i == 0 )
                {
                    if( currentNum >= 99 )
                    {
                        defenseGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( false );
                        defenseGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( true );
                    }
                    else
                    {
                        // The durability price doubles every 10 levels: 100 × 2^(level / 10) gives
                        // 100 for levels 0–9, 200 for 10–19 and 400 at 25. The row maxes at 99,
                        // and max durability is 50 + level.
                        int namla = (int)Mathf.Pow(2f, currentNum / 10);
                        int price = 100 * namla;
                        defenseGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( true );
                        defenseGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( false );
                        defenseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = price.ToString() + " GOLD";
                        defenseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "내구도 +1";
                        if( _dM.myPlayerData.gold < price )
                            defenseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 2 ).gameObject.SetActive( true );
                        else
                            defenseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 2 ).gameObject.SetActive( false );
                    }
                    defenseGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "최대 내구도 " + (50 + currentNum).ToString();
                }
                else if( i == 1 )
                {
                    // Capacity upgrades stop at level 3. Level n needs defenseLevel[0] of at least
                    // (n + 1) × 10 - 1. The durability row labels that level as LV.(n + 1) × 10,
                    // which matches the requirement text. The price is 1000 × 5^n: 1000, 5000,
                    // 25000.
                    if( currentNum >= 3 )
                    {
                        defenseGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( false );
                        defenseGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( true );
                        defenseGroupTr.GetChild( i ).GetChild( 7 ).gameObject.SetActive( false );
                    }
                    else
                    {
                        if( _dM.myPlayerData.defenseLevel[0] < ((currentNum + 1) * 10 - 1) )
                        {
                            defenseGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( false );
                            defenseGroupTr.GetChild( i ).GetChild( 7 ).gameObject.SetActive( true );
                            defenseGroupTr.GetChild( i ).GetChild( 7 ).GetChild( 0 ).GetComponent<Text>().text = "내구도 강화\n레벨 " + ((currentNum + 1) * 10).ToString() + "필요";
                        }
                        else
                        {
                            int namla = (int)Mathf.Pow(5f, currentNum);
                            int price = 1000 * namla;
                            defenseGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( true );
                            defenseGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( false );
                            defenseGroupTr.GetChild( i ).GetChild( 7 ).gameObject.SetActive( false );
                            defenseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = price.ToString() + " GOLD";
                            defenseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "최대 인원 + 2";
                            if( _dM.myPlayerData.gold < price )
                                defenseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 2 ).gameObject.SetActive( true );
                            else
                                defenseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 2 ).gameObject.SetActive( false );
                        }

                    }
                    defenseGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "최대 인원 " + (3 + currentNum * 2) + "명";
                }
            }
        }
        refreshDefenseBlockModel();
    }

    /// <summary>
    /// Shows the castleWallTr child whose index equals defenseLevel[1]. Child 0 is never touched,
    /// and at level 0 every other child is hidden.
    /// </summary>
    void refreshDefenseBlockModel()
    {
        int currentLevel = _dM.myPlayerData.defenseLevel[1];
        for( int i=1 ; i<castleWallTr.childCount ; i++ )
        {
            if( i == currentLevel )
            {
                castleWallTr.GetChild( i ).gameObject.SetActive( true );
            }
            else
                castleWallTr.GetChild( i ).gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Same prices as refreshDefenseList. A durability upgrade also adds one point to
    /// current_defensep, so the new top point starts filled. The ninja count is redrawn because
    /// capacity depends on defenseLevel[1].
    /// </summary>
    public void upgradeDefense( int defenseNum )
    {
        int currentLevel = _dM.myPlayerData.defenseLevel[defenseNum];
        int namla = (int)Mathf.Pow(2f, currentLevel / 10);
        int price = 100 * namla;
        if( defenseNum == 1 )
        {
            namla = (int)Mathf.Pow(5f, currentLevel);
            price = 1000 * namla;
        }
        if( _dM.myPlayerData.gold < price )
        {
            showNoGoldPopup();
            upgradeFailSound.Play();
            return;
        }
        _dM.myPlayerData.defenseLevel[defenseNum]++;
        if( defenseNum == 0 )
            _dM.myPlayerData.current_defensep++;
        _dM.myPlayerData.gold -= price;
        _dM.SaveJson();
        refreshDefenseList();
        refreshGold();
        refreshNinjaCount();
        if( defenseNum == 1 )
            upgradeCastleSound.Play();
        else
            upgradeSound.Play();
    }

    /// <summary>
    /// Charges refreshDefenseList's repair price and sets durability to the maximum; an open battle
    /// popup is redrawn.
    /// </summary>
    public void repairDefenseWall()
    {
        int durability = _dM.getDurability();
        int price = (_dM.myPlayerData.stage / 15 + 1) * (durability - _dM.myPlayerData.current_defensep) * 10;
        if( _dM.myPlayerData.gold < price )
        {
            showNoGoldPopup();
            upgradeFailSound.Play();
            return;
        }

        _dM.myPlayerData.gold -= price;
        _dM.myPlayerData.current_defensep = durability;
        _dM.SaveJson();
        refreshDefenseList();
        refreshGold();
        if( battlePopupPanel.activeSelf )
            showBattlePopup();
        castleWallRepairSound.Play();
    }

    /// <summary>
    /// The repair is free without an ad on the macOS player or editor, with the permanent pack, or
    /// when getadstimestate returns true. Otherwise a one-minute cooldown is kept in PlayerPrefs
    /// defense_ads_time as a local time string. Within it an alert is shown; after it the cooldown
    /// restarts and rewarded ad 2 is requested.
    /// </summary>
    public void repairDefenseWallAds()
    {
        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor || _dM.myPlayerData.removePackPurchased[0] || _dM.getadstimestate())
        {
            repair_ads_complete();
        }
        else
        {
            if (PlayerPrefs.HasKey("defense_ads_time") && Convert.ToDateTime(PlayerPrefs.GetString("defense_ads_time")) > System.DateTime.Now)
            {
                showAlert("아직 할수 없습니다! 1분뒤에 다시 시도해주세요");
            }
            else
            {
                PlayerPrefs.SetString("defense_ads_time", System.DateTime.Now.AddMinutes(1).ToString());
                _admobM.ShowRewardAd(2);
            }
        }
    }

    /// <summary>
    /// Restores durability to the maximum at no cost, redraws the defense list and redraws an open
    /// battle popup.
    /// </summary>
    public void repair_ads_complete()
    {
        int durability = _dM.getDurability();
        _dM.myPlayerData.current_defensep = durability;
        _dM.SaveJson();
        refreshDefenseList();
        if (battlePopupPanel.activeSelf)
            showBattlePopup();
        castleWallRepairSound.Play();
    }
    public void showActivePanel()
    {
        activePanel.SetActive( true );
        activeScrollRect.verticalNormalizedPosition = 1f;
        refreshActiveList();
        showingUI = true;
        npcSounds[1].Play();
    }
    public void hideActivePanel()
    {
        activePanel.SetActive( false );
        StartCoroutine( DelayHideShowingUI() );
    }

    /// <summary>
    /// Clears showingUI once a frame has passed, so Update calls in that time still ignore village
    /// taps.
    /// </summary>
    public IEnumerator DelayHideShowingUI()
    {
        yield return null;
        showingUI = false;
    }
    /// <summary>
    /// Active skill rows: level -1 is locked (child 8) and 0 can be learned for
    /// activeSkillOpenPrices[i] (child 7). From 1 up a row can be upgraded (child 5) until
    /// reqlevel, which is 100 for skill 2 and 9999 for the rest. Prices step on truncated
    /// fractions: skill 0 costs 500 for levels 0–19 and 800 for 20–39, and skill 1 costs 1000 at
    /// level 5.
    /// </summary>
    public void refreshActiveList()
    {
        for( int i=0 ; i<activeGroupTr.childCount ; i++ )
        {
            int currentLevel = _dM.myPlayerData.activeSkill[i];
            int weightLevel = currentLevel + 1;
            int openprice = activeSkillOpenPrices[i];
            int price;
            int reqlevel = 9999;
            if( i == 0 )
                price = ((int)(currentLevel * 0.05f)) * 300 + 500;
            else if( i == 1 )
                price = ((int)(currentLevel * 0.2f)) * 500 + 500;
            else if( i == 2 )
            {
                price = ((int)(currentLevel * 0.2f)) * 1000 + 1000;
                reqlevel = 100;
            }
            else if( i == 3 )
                price = ((int)(currentLevel * 0.2f)) * 3000 + 3000;
            else if( i == 4 )
                price = ((int)(currentLevel * 0.05f)) * 1500 + 3000;
            else
                price = ((int)(currentLevel * 0.05f)) * 3000 + 10000;

            // Levels 0 and 1 both show as LV.01.
            activeGroupTr.GetChild( i ).GetChild( 3 ).GetComponent<Text>().text = "LV." + (currentLevel == 0?1: currentLevel).ToString("D2");
            if( currentLevel == -1 )
            {

                activeGroupTr.GetChild( i ).GetChild( 8 ).gameObject.SetActive( true );
            }
            else
            {
                activeGroupTr.GetChild( i ).GetChild( 8 ).gameObject.SetActive( false );
                if( currentLevel == 0 )
                {
                    activeGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( false );
                    activeGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( false );
                    activeGroupTr.GetChild( i ).GetChild( 7 ).gameObject.SetActive( true );
                    activeGroupTr.GetChild( i ).GetChild( 7 ).GetChild( 0 ).GetComponent<Text>().text = openprice.ToString() + " GOLD\n배우기";
                    if( _dM.myPlayerData.gold < openprice )
                        activeGroupTr.GetChild( i ).GetChild( 7 ).GetChild( 1 ).gameObject.SetActive( true );
                    else
                        activeGroupTr.GetChild( i ).GetChild( 7 ).GetChild( 1 ).gameObject.SetActive( false );

                }
                else
                {
                    if( currentLevel >= reqlevel )
                    {
                        activeGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( false );
                        activeGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( true );
                        activeGroupTr.GetChild( i ).GetChild( 7 ).gameObject.SetActive( false );
                    }
                    else
                    {
                        activeGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( true );
                        activeGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( false );
                        activeGroupTr.GetChild( i ).GetChild( 7 ).gameObject.SetActive( false );
                        if( _dM.myPlayerData.gold < price )
                            activeGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 2 ).gameObject.SetActive( true );
                        else
                            activeGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 2 ).gameObject.SetActive( false );
                    }
                }
                // Effect texts show the current value and, in green, the value at the next level
                // (weightLevel = level + 1).
                if( i == 1 )
                {
                    //autoskill
                    if( currentLevel == 0 )
                    {
                        activeGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "모든 수리검 <color=#dd3900>50%</color> 치명타 발동\n능력 지속시간 <color=#dd3900>2.0</color>초, 기력 소모 <color=#dd3900>10</color>";
                    }
                    else
                    {
                        activeGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "모든 수리검 <color=#dd3900>50%</color> 치명타 발동\n능력 지속시간 <color=#dd3900>" + (1.8f + currentLevel * 0.2f).ToString() + "</color><color=#229612>→" + (1.8f + weightLevel * 0.2f).ToString() + "</color>초, 기력 소모 <color=#dd3900>10</color>";
                        activeGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = price.ToString() + " GOLD";
                        activeGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "지속시간 + 0.2초";
                    }
                }
                else if( i == 0 )
                {
                    //viewarea
                    if( currentLevel == 0 )
                    {
                        activeGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "선택한 영역에 수리검이 <color=#dd3900>3</color>초동안 소나기처럼 쏟아진다.\n초당 공격력 <color=#dd3900>60</color>, 기력 소모 <color=#dd3900>8</color>";
                    }
                    else
                    {
                        activeGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "선택한 영역에 수리검이 <color=#dd3900>3</color>초동안 소나기처럼 쏟아진다.\n초당 공격력 <color=#dd3900>" + (50 + currentLevel * 10).ToString() + "</color><color=#229612>→" + (50 + weightLevel * 10).ToString() + "</color>, 기력 소모 <color=#dd3900>8</color>";
                        activeGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = price.ToString() + " GOLD";
                        activeGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "초당 공격력 + 10";
                    }
                }
                else if( i == 2 )
                {
                    //stop
                    if( currentLevel == 0 )
                    {
                        activeGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "인술을 이용하여 적들을 일시적으로 멈춤\n능력 지속시간 <color=#dd3900>3.0</color>초, 기력 소모 <color=#dd3900>12</color>, 쿨타임 <color=#dd3900>30</color>초";
                    }
                    else
                    {
                        activeGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "인술을 이용하여 적들을 일시적으로 멈춤\n능력 지속시간 <color=#dd3900>+" + (2.93f + currentLevel * 0.07f).ToString() + "</color><color=#229612>→" + (2.93f + weightLevel * 0.07f).ToString() + "</color>초, 기력 소모 <color=#dd3900>12</color>, 쿨타임 <color=#dd3900>30</color>초";
                        activeGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = price.ToString() + " GOLD";
                        activeGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "지속시간 + 0.07초";
                    }
                }
                else if( i == 3 )
                {
                    //speedup
                    if( currentLevel == 0 )
                    {
                        activeGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "모든 수리검 공격속도 2배 증가\n능력 지속시간 <color=#dd3900>2.3</color>초, 기력 소모 <color=#dd3900>13</color>";
                    }
                    else
                    {
                        activeGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "모든 수리검 공격속도 2배 증가\n능력 지속시간 <color=#dd3900>" + (2.0f + currentLevel * 0.5f).ToString() + "</color><color=#229612>→" + (2.0f + weightLevel * 0.5f).ToString() + "</color>초, 기력 소모 <color=#dd3900>13</color>";
                        activeGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = price.ToString() + " GOLD";
                        activeGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "지속시간 + 0.5초";
                    }
                }
                else if( i == 4 )
                {
                    //tango
                    if( currentLevel == 0 )
                    {
                        activeGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "선택한 하나의 적에게 천벌을 내린다.\n 공격력 <color=#dd3900>5000</color>, 기력 소모 <color=#dd3900>6</color>";
                    }
                    else
                    {
                        activeGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "선택한 하나의 적에게 천벌을 내린다.\n 공격력 <color=#dd3900>" + (4700 + currentLevel * 300).ToString() + "</color><color=#229612>→" + (4700 + weightLevel * 300).ToString() + "</color>, 기력 소모 <color=#dd3900>6</color>";
                        activeGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = price.ToString() + " GOLD";
                        activeGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "공격력 + 300";
                    }
                }
                else if( i == 5 )
                {
                    if( currentLevel == 0 )
                    {
                        activeGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "일직선에 걸친 모든 것을 쪼개버리는 강력한 수리검\n공격력<color=#dd3900>10250</color>, 기력 소모 <color=#dd3900>20</color>, 쿨타임 <color=#dd3900>50</color>초";
                    }
                    else
                    {
                        activeGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "일직선에 걸친 모든 것을 쪼개버리는 강력한 수리검\n공격력<color=#dd3900>" + (9500 + (750 * currentLevel)).ToString() + "</color><color=#229612>→" + (9500 + (750 * weightLevel)).ToString() + "</color>, 기력 소모 <color=#dd3900>20</color>, 쿨타임 <color=#dd3900>50</color>초";
                        activeGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = price.ToString() + " GOLD";
                        activeGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "공격력 + 500";
                    }
                }
            }

        }
    }

    /// <summary>
    /// Repeats refreshActiveList's price formulas, and the two must stay in step.
    /// </summary>
    public void upgradeActive( int skillNum )
    {
        int currentLevel = _dM.myPlayerData.activeSkill[skillNum];
        int price;
        if( skillNum == 0 )
            price = ((int)(currentLevel * 0.05f)) * 300 + 500;
        else if( skillNum == 1 )
            price = ((int)(currentLevel * 0.2f)) * 500 + 500;
        else if( skillNum == 2 )
            price = ((int)(currentLevel * 0.2f)) * 1000 + 1000;
        else if( skillNum == 3 )
            price = ((int)(currentLevel * 0.2f)) * 3000 + 3000;
        else if( skillNum == 4 )
            price = ((int)(currentLevel * 0.05f)) * 1500 + 3000;
        else
            price = ((int)(currentLevel * 0.05f)) * 3000 + 10000;
        if( _dM.myPlayerData.gold < price )
        {
            showNoGoldPopup();
            upgradeFailSound.Play();
            return;
        }
        _dM.myPlayerData.activeSkill[skillNum]++;
        _dM.myPlayerData.gold -= price;
        _dM.SaveJson();
        refreshActiveList();
        refreshGold();
        upgradeSound.Play();
    }

    /// <summary>
    /// Learns a skill at its open price, moving it from level 0 to 1.
    /// </summary>
    public void openActive( int skillNum )
    {
        int currentLevel = _dM.myPlayerData.activeSkill[skillNum];
        int price = activeSkillOpenPrices[skillNum];
        if( _dM.myPlayerData.gold < price )
        {
            showNoGoldPopup();
            upgradeFailSound.Play();
            return;
        }
        _dM.myPlayerData.activeSkill[skillNum]++;
        _dM.myPlayerData.gold -= price;
        _dM.SaveJson();
        refreshActiveList();
        refreshGold();
        craftSound.Play();
    }

    public void showSamuraiPanel()
    {
        samuraiPanel.SetActive( true );
        refreshSamuraiList();
        showingUI = true;
        npcSounds[5].Play();
    }
    public void hideSamuraiPanel()
    {
        samuraiPanel.SetActive( false );
        StartCoroutine( DelayHideShowingUI() );
    }

    /// <summary>
    /// Plain-method wrapper for starting DelayHideShowingUI.
    /// </summary>
    public void DelayHideShowingUIFunc()
    {
        StartCoroutine(DelayHideShowingUI());
    }

    /// <summary>
    /// Speed and damage cost (int)(level × 0.1 + 1) × 900, which is 900 for levels 0–9 and 1800 for
    /// 10–19, and cap at 999. The count row costs 30000 × level and caps at 3. Speed shows 20 +
    /// level, and damage shows 500 + 20 × level.
    /// </summary>
    public void refreshSamuraiList()
    {
        for( int i=0 ; i<samuraiGroupTr.childCount ; i++ )
        {
            int currentLevel = _dM.myPlayerData.samuraiSkill[i];
            int price = (int)(currentLevel * 0.1f + 1f) * 900;
            samuraiGroupTr.GetChild( i ).GetChild( 3 ).GetComponent<Text>().text = "LV." + currentLevel.ToString("D2");
            if( i == 0 )
            {
                //speed
                if( currentLevel >= 999 )
                {
                    samuraiGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( false );
                    samuraiGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( true );
                }
                else
                {
                    samuraiGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( true );
                    samuraiGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( false );
                }
                samuraiGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "이동 속도 " + (20 + currentLevel);
                samuraiGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = price.ToString() + " GOLD";
                samuraiGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "속도 + 1";
            }
            else if( i == 1 )
            {
                //damage
                if( currentLevel >= 999 )
                {
                    samuraiGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( false );
                    samuraiGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( true );
                }
                else
                {
                    samuraiGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( true );
                    samuraiGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( false );
                }
                samuraiGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "공격력 " + (500 + currentLevel * 20);
                samuraiGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = price.ToString() + " GOLD";
                samuraiGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "공격력 +20";
            }
            else if( i == 2 )
            {
                //add ninja
                if( currentLevel >= 3 )
                {
                    samuraiGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( false );
                    samuraiGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( true );
                }
                else
                {
                    samuraiGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( true );
                    samuraiGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( false );
                }
                price = 30000 * currentLevel;
                samuraiGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "사무라이 수 " + currentLevel;
                samuraiGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = price.ToString() + " GOLD";
                samuraiGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "사무라이 수 +1";
            }
            if( _dM.myPlayerData.gold < price )
                samuraiGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 2 ).gameObject.SetActive( true );
            else
                samuraiGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 2 ).gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Same price rule as refreshSamuraiList: skills 0 and 1 use the 900-step price, others 30000 ×
    /// level.
    /// </summary>
    public void upgradeSamurai( int skillNum )
    {
        int currentLevel = _dM.myPlayerData.samuraiSkill[skillNum];
        int price = skillNum < 2 ? (int)(currentLevel * 0.1f + 1f) * 900 : 30000 * currentLevel;
        if( _dM.myPlayerData.gold < price )
        {
            showNoGoldPopup();
            upgradeFailSound.Play();
            return;
        }
        _dM.myPlayerData.samuraiSkill[skillNum]++;
        _dM.myPlayerData.gold -= price;
        _dM.SaveJson();
        refreshSamuraiList();
        refreshGold();
        upgradeSound.Play();
    }
    public void showGoosePanel()
    {
        goosePanel.SetActive( true );
        refreshGooseList();
        showingUI = true;
        goldgooseSound.Play();
    }
    public void hideGoosePanel()
    {
        goosePanel.SetActive( false );
        StartCoroutine( DelayHideShowingUI() );
    }

    /// <summary>
    /// Every goose upgrade costs one jewel, and rows switch to the max marker at level 50.
    /// Double-gold chance is 1 + level %, and jewel chance is 5 + 0.3 × level %.
    /// </summary>
    public void refreshGooseList()
    {
        for( int i=0 ; i<gooseGroupTr.childCount ; i++ )
        {
            int currentLevel = _dM.myPlayerData.gooseLevel[i];
            int price = 1;

            gooseGroupTr.GetChild( i ).GetChild( 3 ).GetComponent<Text>().text = "LV." + currentLevel.ToString("D2");
            if( currentLevel >= 50 )
            {
                gooseGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( false );
                gooseGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( true );
            }
            else
            {
                gooseGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( true );
                gooseGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( false );
            }
            if( i == 0 )
            {
                gooseGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "더블 골드 확률 " + (1 + currentLevel).ToString() + "%";
                gooseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = "X " + price.ToString();
                gooseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "확률 +1%";
            }
            else if( i == 1 )
            {
                gooseGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "보석 낳기 확률" + (5f + currentLevel * 0.3f).ToString() + "%";
                gooseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = "X " + price.ToString();
                gooseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "확률 + 0.3%";
            }
            if( _dM.myPlayerData.jewel < price )
                gooseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 3 ).gameObject.SetActive( true );
            else
                gooseGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 3 ).gameObject.SetActive( false );
        }
    }

    public void upgradeGoose( int skillNum )
    {
        int currentLevel = _dM.myPlayerData.gooseLevel[skillNum];
        int price = 1;
        if( _dM.myPlayerData.jewel < price )
        {
            showNoJewelPopup();
            upgradeFailSound.Play();
            return;
        }
        _dM.myPlayerData.gooseLevel[skillNum]++;
        _dM.myPlayerData.jewel -= price;
        _dM.SaveJson();
        refreshGooseList();
        refreshJewel();
        upgradeSound.Play();
    }

    /// <summary>
    /// colorCode is indexed by the shuriken's grade (0–3) to tint its name; the sprite is shown at
    /// native size.
    /// </summary>
    public void showCraftShurikenPanel( int targetShuriuken )
    {
        string[] colorCode = { "FFFFFF", "0063d2", "00990e", "BA0087" };
        craftShurikenPanel.SetActive( true );
        craftShurikenPanel.transform.GetChild( 2 ).GetComponent<Text>().text = string.Format( "<color=#{0}>{1}</color>을 만들었습니다." , colorCode[_dM.myShurikenData.shurikens[targetShuriuken].grade] , _dM.myShurikenData.shurikens[targetShuriuken].name );
        craftShurikenPanel.transform.GetChild( 4 ).GetComponent<Image>().sprite = shurikenSprites[targetShuriuken];
        craftShurikenPanel.transform.GetChild( 4 ).GetComponent<Image>().SetNativeSize();
    }
    public void hideCraftShurikenPanel()
    {
        craftShurikenPanel.SetActive( false );
    }

    public void showShurikenPanel()
    {
        shurikenPanel.SetActive( true );
        showTabList( 0 );
        refreshShurikenList();
        showingUI = true;
        npcSounds[2].Play();
    }
    public void hideShurikenPanel()
    {
        shurikenPanel.SetActive( false );
        StartCoroutine( DelayHideShowingUI() );
    }
    /// <summary>
    /// For each shuriken the placed marker is set first. Level -1 is locked, and entries 20 and 21
    /// are hidden entirely. Level 0 can be crafted, max_level shows the max marker, and anything
    /// else can be upgraded. Upgrade price = upgrade_price + (int)(upgrade_price × 0.2 × (level /
    /// 5)): upgrade_price 100 at level 12 gives 100 + 40 = 140.
    /// </summary>
    public void refreshShurikenList()
    {

        for( int i=0 ; i<shurikenGroupTrs.Length ; i++ )
        {

            int currentLevel = _dM.myPlayerData.shurikenLevel[i];

            if( _dM.checkPlacedShuriken( i ) )
            {
                shurikenGroupTrs[i].GetChild( 0 ).GetChild( 1 ).gameObject.SetActive( true );
            }
            else
            {
                shurikenGroupTrs[i].GetChild( 0 ).GetChild( 1 ).gameObject.SetActive( false );
            }

            if( currentLevel <= -1 )
            {
                shurikenGroupTrs[i].GetChild( 8 ).gameObject.SetActive( true );
                if( i == 20 || i == 21 )
                {
                    shurikenGroupTrs[i].gameObject.SetActive( false );
                }

            }
            else
            {
                if( i == 20 || i == 21 )
                {
                    shurikenGroupTrs[i].gameObject.SetActive( true );
                }
                shurikenGroupTrs[i].GetChild( 8 ).gameObject.SetActive( false );
                if( currentLevel == 0 )
                {
                    int shurikencraftprice = _dM.myShurikenData.shurikens[i].craft_price;
                    

                    shurikenGroupTrs[i].GetChild( 5 ).gameObject.SetActive( false );
                    shurikenGroupTrs[i].GetChild( 6 ).gameObject.SetActive( false );
                    shurikenGroupTrs[i].GetChild( 7 ).gameObject.SetActive( true );
                    if( _dM.myPlayerData.gold < shurikencraftprice )
                        shurikenGroupTrs[i].GetChild( 7 ).GetChild( 1 ).gameObject.SetActive( true );
                    else
                        shurikenGroupTrs[i].GetChild( 7 ).GetChild( 1 ).gameObject.SetActive( false );

                }
                else
                {
                    if( currentLevel >= _dM.myShurikenData.shurikens[i].max_level )
                    {
                        shurikenGroupTrs[i].GetChild( 5 ).gameObject.SetActive( false );
                        shurikenGroupTrs[i].GetChild( 6 ).gameObject.SetActive( true );
                        shurikenGroupTrs[i].GetChild( 7 ).gameObject.SetActive( false );
                    }
                    else
                    {
                        int shurikenupgradeprice = _dM.myShurikenData.shurikens[i].upgrade_price + (int)(_dM.myShurikenData.shurikens[i].upgrade_price * 0.2f * ( currentLevel / 5 ));
                        shurikenGroupTrs[i].GetChild( 5 ).gameObject.SetActive( true );
                        shurikenGroupTrs[i].GetChild( 6 ).gameObject.SetActive( false );
                        shurikenGroupTrs[i].GetChild( 7 ).gameObject.SetActive( false );
                        if( _dM.myPlayerData.gold < shurikenupgradeprice )
                            shurikenGroupTrs[i].GetChild( 5 ).GetChild( 2 ).gameObject.SetActive( true );
                        else
                            shurikenGroupTrs[i].GetChild( 5 ).GetChild( 2 ).gameObject.SetActive( false );
                    }
                }

                shurikenInform( currentLevel , i , shurikenGroupTrs[i], false );
            }



        }
        // The list grows by one row's height for each of shurikens 20 and 21 whose level is above
        // 0.
        if (_dM.myPlayerData.shurikenLevel[20] > 0 && _dM.myPlayerData.shurikenLevel[21] > 0)
            shurikenGroupTrs[20].parent.GetComponent<RectTransform>().sizeDelta = new Vector2(870f, 1836f);
        else if (_dM.myPlayerData.shurikenLevel[20] > 0 || _dM.myPlayerData.shurikenLevel[21] > 0)
            shurikenGroupTrs[20].parent.GetComponent<RectTransform>().sizeDelta = new Vector2(870f, 1526f);
        else
            shurikenGroupTrs[20].parent.GetComponent<RectTransform>().sizeDelta = new Vector2(870f, 1223f);
    }

    /// <summary>
    /// Builds a shuriken's name, level and description from its inform template: '$' becomes
    /// durability and '&amp;' becomes rate_time. Each '^' becomes its running index, so '{^}'
    /// markers turn into string.Format placeholders {0}, {1} and so on. Damage at level L is damage
    /// + lvup_damage × (L - 1), so level 1 shows the base damage.
    /// </summary>
    void shurikenInform( int skillLv , int targetNum , Transform targetTr, bool placeFlag )
    {
        Shuriken m_currentShuriken = _dM.myShurikenData.shurikens[targetNum];

        targetTr.GetChild( 2 ).GetComponent<Text>().text = m_currentShuriken.name;
        targetTr.GetChild( 3 ).GetComponent<Text>().text = (skillLv == 0 ? "LV.01" : "LV." + (skillLv).ToString("D2"));
        // Plain mode (level 0, max level, or the placement list) drops the '@' and '~' next-level
        // markers and formats current values only.
        if( skillLv == 0 || skillLv >= m_currentShuriken.max_level || placeFlag )
        {
            string m_info = m_currentShuriken.inform.Replace( "@" , "" ).Replace( "~" , "" );
            m_info = m_info.Replace( "$" , m_currentShuriken.durability.ToString() );
            m_info = m_info.Replace( "&" , m_currentShuriken.rate_time.ToString() );
            string[] orisplit = m_info.Split(new char[] { '^' });
            m_info = "";
            for( int i = 0 ; i < orisplit.Length ; i++ )
            {
                if( i == orisplit.Length - 1 )
                {
                    m_info += orisplit[i];
                }
                else
                {
                    // Joins the pieces with their index: 'A{^}B{^}C' becomes 'A{0}B{1}C'.
                    m_info = m_info + orisplit[i] + i;
                }
            }
            if( m_currentShuriken.special_num == 0 )
                targetTr.GetChild( 4 ).GetComponent<Text>().text = string.Format( m_info , m_currentShuriken.damage + m_currentShuriken.lvup_damage * (skillLv > 0 ? skillLv - 1 : 0) );
            else
                targetTr.GetChild( 4 ).GetComponent<Text>().text = string.Format( m_info , m_currentShuriken.damage + m_currentShuriken.lvup_damage * (skillLv > 0 ? skillLv - 1 : 0) , m_currentShuriken.special_f + m_currentShuriken.lvup_special_f * (skillLv > 0 ? skillLv - 1 : 0) );

            if( !placeFlag )
                targetTr.GetChild( 7 ).GetChild( 0 ).GetComponent<Text>().text = m_currentShuriken.craft_price.ToString() + " GOLD\n제작하기";
        }
        else
        {
            // Upgrade mode turns '@' into a green '→{^:d}' next-damage fragment. '~' becomes
            // '{^:#}' for whole-number steps or '{^:0.00}' otherwise, or '(MAX)' for specials 9
            // and 10 above level 100. Arguments are current and next damage, then current and next
            // special value; specials 9 and 10 count at most 100 levels.
            string m_info = m_currentShuriken.inform.Replace( "@" , "<color=#229612>→{^:d}</color>" );
            m_info = m_info.Replace( "$" , m_currentShuriken.durability.ToString() );
            m_info = m_info.Replace( "&" , m_currentShuriken.rate_time.ToString() );
            if( (m_currentShuriken.special_num == 9 || m_currentShuriken.special_num == 10) && skillLv > 100 )
                m_info = m_info.Replace( "~" , "<color=#229612>(MAX)</color>" );
            else if( m_currentShuriken.lvup_special_f % 1 == 0 )
                m_info = m_info.Replace( "~" , "<color=#229612>→{^:#}</color>" );
            else
                m_info = m_info.Replace( "~" , "<color=#229612>→{^:0.00}</color>" );
            string[] orisplit = m_info.Split(new char[] { '^' });
            m_info = "";
            for( int i = 0 ; i < orisplit.Length ; i++ )
            {
                if( i == orisplit.Length - 1 )
                {
                    m_info += orisplit[i];
                }
                else
                {
                    m_info = m_info + orisplit[i] + i;
                }
            }
            if( m_currentShuriken.special_num == 0 )
                targetTr.GetChild( 4 ).GetComponent<Text>().text = string.Format( m_info , (m_currentShuriken.damage + m_currentShuriken.lvup_damage * (skillLv - 1)) , (m_currentShuriken.damage + m_currentShuriken.lvup_damage * (skillLv)) );
            else if( m_currentShuriken.special_num == 9 || m_currentShuriken.special_num == 10 )
                targetTr.GetChild( 4 ).GetComponent<Text>().text = string.Format( m_info , (m_currentShuriken.damage + m_currentShuriken.lvup_damage * (skillLv - 1)) , (m_currentShuriken.damage + m_currentShuriken.lvup_damage * (skillLv)) , (m_currentShuriken.special_f + m_currentShuriken.lvup_special_f * (Mathf.Min( skillLv - 1 , 100 ))) , (m_currentShuriken.special_f + m_currentShuriken.lvup_special_f * (Mathf.Min( skillLv , 100 )))  );
            else
                targetTr.GetChild( 4 ).GetComponent<Text>().text = string.Format( m_info , (m_currentShuriken.damage + m_currentShuriken.lvup_damage * (skillLv - 1)) , (m_currentShuriken.damage + m_currentShuriken.lvup_damage * (skillLv)) , (m_currentShuriken.special_f + m_currentShuriken.lvup_special_f * (skillLv - 1)) , (m_currentShuriken.special_f + m_currentShuriken.lvup_special_f * (skillLv)) );


            // Same price formula as refreshShurikenList and upgradeShuriken.
            int shurikenupgradeprice = _dM.myShurikenData.shurikens[targetNum].upgrade_price + (int)(_dM.myShurikenData.shurikens[targetNum].upgrade_price * 0.2f * ( skillLv / 5 ));
            targetTr.GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = shurikenupgradeprice.ToString() + " GOLD";
        }
    }

    public void upgradeShuriken( int targetNum )
    {
        int currentLevel = _dM.myPlayerData.shurikenLevel[targetNum];
        int price = _dM.myShurikenData.shurikens[targetNum].upgrade_price + (int)(_dM.myShurikenData.shurikens[targetNum].upgrade_price * 0.2f * ( currentLevel / 5 ));
        if( _dM.myPlayerData.gold < price )
        {
            showNoGoldPopup();
            upgradeFailSound.Play();
            return;
        }
        _dM.myPlayerData.shurikenLevel[targetNum]++;
        _dM.myPlayerData.gold -= price;
        _dM.SaveJson();
        refreshShurikenList();
        refreshGold();
        upgradeSound.Play();
    }

    /// <summary>
    /// Crafting sets the level straight to 1 for craft_price, then shows the crafted panel.
    /// </summary>
    public void craftShuriken( int targetNum )
    {
        int currentLevel = _dM.myPlayerData.shurikenLevel[targetNum];
        int price = _dM.myShurikenData.shurikens[targetNum].craft_price;
        if( _dM.myPlayerData.gold < price )
        {
            showNoGoldPopup();
            upgradeFailSound.Play();
            return;
        }
        _dM.myPlayerData.shurikenLevel[targetNum] = 1;
        _dM.myPlayerData.gold -= price;
        _dM.SaveJson();
        refreshShurikenList();
        refreshGold();
        showCraftShurikenPanel( targetNum );
        craftSound.Play();
    }

    /// <summary>
    /// Shows only tab targetNum, swaps its on and off buttons and scrolls it to the top.
    /// </summary>
    public void showTabList( int targetNum )
    {
        for( int i=0 ; i<shurikenTabListArray.Length ; i++ )
        {
            if( i == targetNum )
            {
                shurikenTabListArray[i].SetActive( true );
                tabOnBtnArray[i].SetActive( true );
                tabOffBtnArray[i].SetActive( false );
                shurikenScollRects[i].verticalNormalizedPosition = 1f;
            }
            else
            {
                shurikenTabListArray[i].SetActive( false );
                tabOnBtnArray[i].SetActive( false );
                tabOffBtnArray[i].SetActive( true );
            }
        }
        btnSound.Play();
    }

    /// <summary>
    /// Opens placement and closes the battle and shuriken panels under it.
    /// </summary>
    public void showPlacePanel()
    {
        if( battlePanel.activeSelf )
            battlePanel.SetActive( false );
        if( shurikenPanel.activeSelf )
            shurikenPanel.SetActive( false );
        placePanel.SetActive( true );
        refreshPlaceList();
        placeScollRect.verticalNormalizedPosition = 1f;
        showingUI = true;
        btnSound.Play();


    }

    /// <summary>
    /// Cancels a pending slot choice and keeps showingUI while the battle popup is open. Then it
    /// calls setPlaceNinja and redraws the ninja count.
    /// </summary>
    public void hidePlacePanel()
    {
        InitPlaceMode();
        placePanel.SetActive( false );
        if (!battlePopupPanel.activeSelf)
            StartCoroutine(DelayHideShowingUI());
        _snM.setPlaceNinja();
        refreshNinjaCount();
        btnSound.Play();

    }

    /// <summary>
    /// Slot values: -2 locked, -1 empty, 0 or more a shuriken number. Slots inside the current
    /// capacity (3 + 2 × defenseLevel[1]) still at -2 are opened to -1 first, so buying capacity
    /// unlocks them here.
    /// </summary>
    public void refreshPlaceList()
    {
        int totalCount = 3 + _dM.myPlayerData.defenseLevel[1] * 2;
        for ( int i=0 ; i < totalCount ; i++ )
        {
            if (_dM.myPlayerData.placed_shuriken[i] == -2)
                _dM.myPlayerData.placed_shuriken[i] = -1;
        }
        // Every transform in shurikenSlotTrs shows the same slot states, with child k standing for
        // placed_shuriken[k]. A filled slot takes its background from the shuriken's grade.
        for (int i=0 ; i<shurikenSlotTrs.Length ; i++)
        {
            for( int k=0 ; k<shurikenSlotTrs[i].childCount ; k++ )
            {

                if (_dM.myPlayerData.placed_shuriken[k] == -2)
                {
                    shurikenSlotTrs[i].GetChild(k).GetChild(2).gameObject.SetActive(false);
                    shurikenSlotTrs[i].GetChild(k).GetChild(3).gameObject.SetActive(true);
                    shurikenSlotTrs[i].GetChild(k).GetChild(0).GetComponent<Image>().sprite = shurikenBackSprites[0];
                }
                else if (_dM.myPlayerData.placed_shuriken[k] == -1)
                {
                    shurikenSlotTrs[i].GetChild(k).GetChild(2).gameObject.SetActive(false);
                    shurikenSlotTrs[i].GetChild(k).GetChild(3).gameObject.SetActive(false);
                    shurikenSlotTrs[i].GetChild(k).GetChild(0).GetComponent<Image>().sprite = shurikenBackSprites[0];
                }
                else
                {
                    shurikenSlotTrs[i].GetChild(k).GetChild(2).gameObject.SetActive(true);
                    shurikenSlotTrs[i].GetChild(k).GetChild(3).gameObject.SetActive(false);
                    shurikenSlotTrs[i].GetChild(k).GetChild(2).GetComponent<Image>().sprite = shurikenSprites[_dM.myPlayerData.placed_shuriken[k]];
                    shurikenSlotTrs[i].GetChild(k).GetChild(0).GetComponent<Image>().sprite = shurikenBackSprites[_dM.myShurikenData.shurikens[_dM.myPlayerData.placed_shuriken[k]].grade];
                    Debug.Log(_dM.myShurikenData.shurikens[_dM.myPlayerData.placed_shuriken[k]].grade);
                }
            }
        }


        // Rebuilds the placement list backwards. Shurikens at level 0 or below are hidden under
        // the temp parent. Owned ones are filled in place mode and show child 5 when placed, child
        // 6 otherwise. Going through the temp parent makes every SetParent onto the sort parent a
        // real parent change, which appends the entry last. The list thus runs from the highest
        // index down to 0.
        for( int i=shurikenPlaceGroupTrs.Length-1 ; i>=0 ; i-- )
        {
            int currentLevel = _dM.myPlayerData.shurikenLevel[i];

            if( currentLevel <= 0 )
            {
                shurikenPlaceGroupTrs[i].gameObject.SetActive( false );
                shurikenPlaceGroupTrs[i].SetParent( PlaceShurikenParent_temp );
            }
            else
            {

                shurikenPlaceGroupTrs[i].gameObject.SetActive( true );
                shurikenInform( currentLevel , i , shurikenPlaceGroupTrs[i] , true );
                shurikenPlaceGroupTrs[i].GetChild( 5 ).gameObject.SetActive( false );
                shurikenPlaceGroupTrs[i].GetChild( 6 ).gameObject.SetActive( true );
                for( int k=0 ; k<_dM.myPlayerData.placed_shuriken.Length ; k++ )
                {
                    if( i == _dM.myPlayerData.placed_shuriken[k] )
                    {
                        shurikenPlaceGroupTrs[i].GetChild( 5 ).gameObject.SetActive( true );
                        shurikenPlaceGroupTrs[i].GetChild( 6 ).gameObject.SetActive( false );
                        break;
                    }
                }
                shurikenPlaceGroupTrs[i].SetParent( PlaceShurikenParent_temp );
                shurikenPlaceGroupTrs[i].SetParent( PlaceShurikenParent_sort );
            }
        }
    }

    /// <summary>
    /// Highlights every slot that is empty or filled (value -1 or more); locked slots stay
    /// unmarked.
    /// </summary>
    void SetPlaceMode()
    {
        placeState = true;
        for (int i = 0; i < shurikenSlotTrs.Length; i++)
        {
            for (int k = 0; k < shurikenSlotTrs[i].childCount; k++)
            {
                if ( _dM.myPlayerData.placed_shuriken[k] >= -1 )
                {
                    shurikenSlotTrs[i].GetChild(k).GetChild(1).gameObject.SetActive(true);
                }
            }
        }
    }

    void InitPlaceMode()
    {
        placeState = false;
        for (int i = 0; i < shurikenSlotTrs.Length; i++)
        {
            for (int k = 0; k < shurikenSlotTrs[i].childCount; k++)
            {
                if (shurikenSlotTrs[i].GetChild(k).GetChild(1).gameObject.activeSelf)
                {
                    shurikenSlotTrs[i].GetChild(k).GetChild(1).gameObject.SetActive(false);
                }
            }
        }
    }

    public void equipmentEvent( int targetNum )
    {

        SetPlaceMode();
        currentSelectShuriken = targetNum;
    }

    /// <summary>
    /// Clears the first slot holding this shuriken and saves; the sound plays even when no slot
    /// held it.
    /// </summary>
    public void unequipmentEvent( int targetNum )
    {
        if( placeState )
        {
            InitPlaceMode();
        }
        for( int i=0 ; i<_dM.myPlayerData.placed_shuriken.Length ; i++ )
        {
            if (targetNum == _dM.myPlayerData.placed_shuriken[i])
            {
                _dM.myPlayerData.placed_shuriken[i] = -1;
                _dM.SaveJson();
                refreshPlaceList();
                break;
            }
        }
        unequipSound.Play();
    }

    /// <summary>
    /// Writes the remembered shuriken into the chosen slot and replaces what was there; other slots
    /// are not checked for the same shuriken.
    /// </summary>
    public void selectEquipPlace( int targetNum )
    {
        _dM.myPlayerData.placed_shuriken[targetNum] = currentSelectShuriken;
        _dM.SaveJson();
        InitPlaceMode();
        refreshPlaceList();
        equipSound.Play();
    }

    /// <summary>
    /// Pans the camera to x -15.63 and hides the top panel; hideRecycleLand moves it back to x 0.
    /// </summary>
    public void showRecycleLand()
    {
        Camera.main.transform.localPosition = new Vector3( -15.63f , Camera.main.transform.localPosition.y , Camera.main.transform.localPosition.z );
        villageTopPanel.SetActive( false );
    }

    public void hideRecycleLand()
    {
        Camera.main.transform.localPosition = new Vector3( 0 , Camera.main.transform.localPosition.y , Camera.main.transform.localPosition.z );
        villageTopPanel.SetActive( true );
    }

    public void showRecyclePanel()
    {
        recyclePanel.SetActive( true );
        recycleScollRect.verticalNormalizedPosition = 1f;
        refreshRecycleList();
        showingUI = true;
        npcSounds[6].Play();
    }

    public void hideRecyclePanel()
    {
        recyclePanel.SetActive( false );
        StartCoroutine( DelayHideShowingUI() );
        btnSound.Play();
    }

    /// <summary>
    /// Recycle rows cost jewels, and opening costs 3 (9 for row 3). Upgrades cost (int)(level ×
    /// 0.2) + 1 for rows 0–2, which is 1 for levels 1–4 and 2 for 5–9. Row 3 costs 3 + 2 ×
    /// (int)(level × 0.2), and row 4 costs 3 + 2 × level. Rows cap at 99. Speed shows 1 +
    /// max(level, 1), and bag size 100 + 20 × max(level, 1).
    /// </summary>
    public void refreshRecycleList()
    {
        for( int i=0 ; i<recyleGroupTr.childCount ; i++ )
        {
            int currentLevel = _dM.myPlayerData.recycleLevel[i];
            int weightLevel = (int)(currentLevel * 0.2f) + 1;
            int price = 3;
            recyleGroupTr.GetChild( i ).GetChild( 3 ).GetComponent<Text>().text = "LV." + (currentLevel == 0 ? 1 : currentLevel).ToString( "D2" );
            if( i == 0 )
            {
                recyleGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "떨어진 페트병을 줍는다.\n이동속도 : " + (1 + (currentLevel == 0 ? 1 : currentLevel)).ToString();
                recyleGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = "X " + weightLevel.ToString() + " 강화";
                recyleGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "속도 + 1";
            }
            else if( i == 1 )
            {
                recyleGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "떨어진 캔을 줍는다.\n이동속도 : " + (1 + (currentLevel == 0 ? 1 : currentLevel)).ToString();
                recyleGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = "X " + weightLevel.ToString() + " 강화";
                recyleGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "속도 + 1";
            }
            else if( i == 2 )
            {
                recyleGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "떨어진 유리병을 줍는다.\n이동속도 : " + (1 +(currentLevel ==0?1:currentLevel)).ToString();
                recyleGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = "X " + weightLevel.ToString() + " 강화";
                recyleGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "속도 + 1";
            }
            else if( i == 3 )
            {
                price = 9;
                weightLevel = 3 + (int)(currentLevel * 0.2f) * 2;
                recyleGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "떨어진 모든 재활용품을 줍는다.\n이동속도 : " + (1 + (currentLevel == 0 ? 1 : currentLevel)).ToString();
                recyleGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = "X " + weightLevel.ToString() + " 강화";
                recyleGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "속도 + 1";
            }
            else if( i == 4 )
            {
                weightLevel = 3 + currentLevel * 2;
                recyleGroupTr.GetChild( i ).GetChild( 4 ).GetComponent<Text>().text = "쓰레기 봉투 용량을 늘린다. \n용량 : " + (100 + (currentLevel == 0 ? 1 : currentLevel)*20).ToString();
                recyleGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 0 ).GetComponent<Text>().text = "X " + weightLevel.ToString() + " 강화";
                recyleGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 1 ).GetComponent<Text>().text = "용량 + 20";
            }
            if( currentLevel >= 99 )
            {
                recyleGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( false );
                recyleGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( true );
                recyleGroupTr.GetChild( i ).GetChild( 7 ).gameObject.SetActive( false );
            }
            else if( currentLevel == 0 )
            {
                recyleGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( false );
                recyleGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( false );
                recyleGroupTr.GetChild( i ).GetChild( 7 ).gameObject.SetActive( true );
                if( _dM.myPlayerData.jewel < price )
                    recyleGroupTr.GetChild( i ).GetChild( 7 ).GetChild( 3 ).gameObject.SetActive( true );
                else
                    recyleGroupTr.GetChild( i ).GetChild( 7 ).GetChild( 3 ).gameObject.SetActive( false );
            }
            else
            {
                recyleGroupTr.GetChild( i ).GetChild( 5 ).gameObject.SetActive( true );
                recyleGroupTr.GetChild( i ).GetChild( 6 ).gameObject.SetActive( false );
                recyleGroupTr.GetChild( i ).GetChild( 7 ).gameObject.SetActive( false );
                if( _dM.myPlayerData.jewel < weightLevel )
                    recyleGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 3 ).gameObject.SetActive( true );
                else
                    recyleGroupTr.GetChild( i ).GetChild( 5 ).GetChild( 3 ).gameObject.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Same prices as refreshRecycleList. InitTrashGroup runs after the level change.
    /// </summary>
    public void upgradeRecycle( int recycleNum )
    {
        int currentLevel = _dM.myPlayerData.recycleLevel[recycleNum];
        int weightLevel = (int)(currentLevel * 0.2f) + 1;
        if( recycleNum == 3 )
        {
            weightLevel = 3 + (int)(currentLevel * 0.2f) * 2;
        }
        else if( recycleNum == 4 )
        {
            weightLevel = 3 + currentLevel * 2;
        }
        if( _dM.myPlayerData.jewel < weightLevel )
        {
            showNoJewelPopup();
            upgradeFailSound.Play();
            return;
        }
        _dM.myPlayerData.recycleLevel[recycleNum]++;
        _dM.myPlayerData.jewel -= weightLevel;
        _dM.SaveJson();
        refreshRecycleList();
        refreshJewel();
        _tM.InitTrashGroup();
        upgradeSound.Play();
    }

    public void openRecycle( int recycleNum )
    {
        int price = 3;
        if( recycleNum == 3 )
        {
            price = 9;
        }
        if( _dM.myPlayerData.jewel < price )
        {
            showNoJewelPopup();
            upgradeFailSound.Play();
            return;
        }
        _dM.myPlayerData.recycleLevel[recycleNum]++;
        _dM.myPlayerData.jewel -= price;
        _dM.SaveJson();
        refreshRecycleList();
        refreshJewel();
        _tM.InitTrashGroup();
        craftSound.Play();
    }

    /// <summary>
    /// The precious room blocks village taps, hides the top panel, plays clip 6 and clears the
    /// new-treasure badge. hidePreciousRoom clears showingUI at once.
    /// </summary>
    public void showPreciousRoom()
    {
        showingUI = true;
        villageTopPanel.SetActive( false );
        preciousRoom.SetActive( true );
        refreshPreciousRoom();
        btnSound.Play();
        changeBGM( 6 );
        new_treasure.SetActive( false );
    }

    public void hidePreciousRoom()
    {
        showingUI = false;
        villageTopPanel.SetActive( true );
        preciousRoom.SetActive( false );
        btnSound.Play();
        changeBGM( 0 );
    }

    public void refreshPreciousRoom()
    {
        for( int i=0 ; i<treasureGroupTr_Room.childCount ; i++ )
        {
            if( _dM.myPlayerData.treasuresFlag[i] )
            {
                treasureGroupTr_Room.GetChild( i ).gameObject.SetActive( true );
            }
            else
            {
                treasureGroupTr_Room.GetChild( i ).gameObject.SetActive( false );
            }
        }
    }

    public void showPreciousPanel( int targetNum )
    {
        preciousPanel.SetActive( true );
        preciousTitle.text = _dM.myTreasureData.treasures[targetNum].title;
        preciousContent.text = _dM.myTreasureData.treasures[targetNum].content;
        for( int i=0 ; i<treasureGroupTr_Panel.childCount ; i++ )
        {
            if( i == targetNum )
            {
                treasureGroupTr_Panel.GetChild( i ).gameObject.SetActive( true );
            }
            else
            {
                treasureGroupTr_Panel.GetChild( i ).gameObject.SetActive( false );
            }
        }
        btnSound.Play();
    }

    public void hidePreciousPanel()
    {
        preciousPanel.SetActive( false );
        btnSound.Play();
    }

    /// <summary>
    /// Adds treasure bonuses to the passive totals once the count reaches a threshold: 3 gives +5
    /// stamina, 6 gives +10% attack, 9 gives +30% gold and 12 gives +5% critical. With treasure_cnt
    /// 7 the stamina and attack bonuses both apply. treasure_cnt is whatever the last
    /// refreshPreciousBuff set.
    /// </summary>
    public void showAllStatPanel()
    {
        int attPer = _dM.myPlayerData.passiveSkill[0] + 1;
        float criPer = 1 + _dM.myPlayerData.passiveSkill[1] * 0.2f;
        float staminaMax = 19f + _dM.myPlayerData.passiveSkill[2] * 0.2f;
        float staminaRate = 0.5f + _dM.myPlayerData.passiveSkill[3] * 0.03f;
        int goldPer = _dM.myPlayerData.passiveSkill[4];
        float jewelDrop = _dM.myPlayerData.passiveSkill[5];
        attPer += (treasure_cnt >= 6)?10 : 0;
        criPer += (treasure_cnt >= 12)? 5 : 0;
        staminaMax += (treasure_cnt >= 3)? 5 : 0;
        goldPer += (treasure_cnt >= 9) ? 30: 0;
        string m_information = "* 공격력 : +" + attPer + "%" + "\n* 치명타 확률 : +" + criPer + "%" + "\n* 추가 골드 : +" + goldPer + "%" + "\n* 보석 추가 드랍률 : +" + jewelDrop + "%" + "\n* 기력 최대치 : " + staminaMax + "\n* 기력 회복 : 초당 " + staminaRate;
        allStatPanel.SetActive( true );
        allStatPanel.transform.GetChild( 3 ).GetComponent<Text>().text = m_information;
    }

    public void showQuestPanel()
    {

        questPanel.SetActive(true);
        showQuestTabList( 0 );
        refreshQuestList();
        showingUI = true;
        npcSounds[4].Play();

    }

    public void hideQuestPanel()
    {
        questPanel.SetActive(false);
        StartCoroutine(DelayHideShowingUI());
        checkQuestMark();
        btnSound.Play();
    }
    /// <summary>
    /// Updates common quest amounts first, then draws every slot with the same index mapping as
    /// checkQuestMark. The monster icon shows only for type-0 quests with a single target (not 999
    /// or 399). Children 6–9 are accept, in progress (amount/target), claim and finished.
    /// </summary>
    public void refreshQuestList()
    {
        checkCommonQuestBilling();
        for (int i = 0; i < questGroupTrs.Length; i++)
        {
            int m_current_part = _dM.myPlayerData.questState[i].current_part_index;
            QuestInform m_currentQuestInform = _dM.findQuest2(i < 9 ? i % 3 : i - 6, m_current_part);
            if (m_currentQuestInform.type_num == 0 && m_currentQuestInform.target_nums[0] != 999 && m_currentQuestInform.target_nums[0] != 399 && m_currentQuestInform.part != -1)
            {
                questGroupTrs[i].GetChild(4).GetChild(1).gameObject.SetActive(true);
                for (int k = 0; k < quest_monsterNum.Length; k++)
                {
                    if (quest_monsterNum[k] == m_currentQuestInform.target_nums[0])
                    {
                        questGroupTrs[i].GetChild(4).GetChild(1).GetComponent<Image>().sprite = quest_monsterSprites[k];
                    }
                }

            }
            else
            {
                questGroupTrs[i].GetChild(4).GetChild(1).gameObject.SetActive(false);
            }
            for (int k = 6; k < 10; k++)
            {
                questGroupTrs[i].GetChild(k).gameObject.SetActive(false);
            }

            // All parts done: the finished marker shows with the last part's text. If that lookup
            // also returns part -1, the method returns and the remaining slots are not drawn.
            if (m_currentQuestInform.part == -1)
            {
                questGroupTrs[i].GetChild(9).gameObject.SetActive(true);
                m_currentQuestInform = _dM.findQuest2(i < 9 ? i % 3 : i - 6, m_current_part - 1);
                if (m_currentQuestInform.part == -1)
                    return;
            }
            else
            {
                if (!_dM.myPlayerData.questState[i].acceptFlag)
                {

                    questGroupTrs[i].GetChild(6).gameObject.SetActive(true);
                }
                else
                {
                    if (_dM.myPlayerData.questState[i].current_amount < m_currentQuestInform.target_amount)
                    {
                        questGroupTrs[i].GetChild(7).gameObject.SetActive(true);
                        questGroupTrs[i].GetChild(7).GetChild(0).GetComponent<Text>().text = "진행 중\n" + _dM.myPlayerData.questState[i].current_amount.ToString() + "/" + m_currentQuestInform.target_amount.ToString();
                    }
                    else
                    {
                        questGroupTrs[i].GetChild(8).gameObject.SetActive(true);
                    }
                }
            }

            questInform(m_currentQuestInform, questGroupTrs[i], i);
        }
    }

    /// <summary>
    /// m_current_part receives the slot index here. slot / 3 picks the tier label (0, 1, 2, then a
    /// general one for slots 9–11) and the multiplier: ×2 for tier 1, ×5 for tier 2, ×1 otherwise.
    /// The treasure icon shows only when reward_treasure / 100 equals tier + 1, so 204 appears on
    /// slots 3–5.
    /// </summary>
    void questInform(QuestInform m_current1QuestInform, Transform targetTr, int m_current_part)
    {
        targetTr.GetChild(4).GetChild(0).GetComponent<Text>().text = m_current1QuestInform.title;
        targetTr.GetChild(2).GetChild(1).GetComponent<Text>().text = m_current1QuestInform.content;
        targetTr.GetChild(3).GetChild(1).GetComponent<Text>().text = m_current_part/3 == 0 ? "실버" : (m_current_part/3 == 1 ? "골드" : (m_current_part/3 == 2 ? "플래티넘" : "모든"));
        targetTr.GetChild(3).GetChild(1).GetComponent<Text>().text += m_current1QuestInform.league_level == 0 ? " 등급 " : " " + m_current1QuestInform.league_level.ToString() + "등급 ";
        targetTr.GetChild(3).GetChild(1).GetComponent<Text>().text += m_current1QuestInform.stage_min == 0 ? " 스테이지 전체" : (m_current1QuestInform.stage_min == m_current1QuestInform.stage_max ? " 스테이지 " + m_current1QuestInform.stage_min : " 스테이지 " + m_current1QuestInform.stage_min + "~" + m_current1QuestInform.stage_max);
        if (m_current1QuestInform.reward_gold > 0)
        {
            targetTr.GetChild(5).GetChild(0).gameObject.SetActive(true);
            if(m_current_part/3 == 1)
                targetTr.GetChild(5).GetChild(0).GetChild(1).GetComponent<Text>().text = (m_current1QuestInform.reward_gold*2).ToString();
            else if (m_current_part / 3 == 2)
                targetTr.GetChild(5).GetChild(0).GetChild(1).GetComponent<Text>().text = (m_current1QuestInform.reward_gold * 5).ToString();
            else
                targetTr.GetChild(5).GetChild(0).GetChild(1).GetComponent<Text>().text = m_current1QuestInform.reward_gold.ToString();
        }
        else
        {
            targetTr.GetChild(5).GetChild(0).gameObject.SetActive(false);
        }
        if (m_current1QuestInform.reward_jewel > 0)
        {
            targetTr.GetChild(5).GetChild(1).gameObject.SetActive(true);
            if (m_current_part / 3 == 1)
                targetTr.GetChild(5).GetChild(1).GetChild(1).GetComponent<Text>().text = (m_current1QuestInform.reward_jewel * 2).ToString();
            else if (m_current_part / 3 == 2)
                targetTr.GetChild(5).GetChild(1).GetChild(1).GetComponent<Text>().text = (m_current1QuestInform.reward_jewel * 5).ToString();
            else
                targetTr.GetChild(5).GetChild(1).GetChild(1).GetComponent<Text>().text = m_current1QuestInform.reward_jewel.ToString();
        }
        else
        {
            targetTr.GetChild(5).GetChild(1).gameObject.SetActive(false);
        }
        if (m_current1QuestInform.reward_treasure > -1 && m_current1QuestInform.reward_treasure/100 == (m_current_part/3)+1)
        {
            targetTr.GetChild(5).GetChild(2).gameObject.SetActive(true);
        }
        else
        {
            targetTr.GetChild(5).GetChild(2).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Marks the slot accepted, which lets the billing methods count kills and clears toward it.
    /// </summary>
    public void acceptQuest( int targetNum )
    {
        _dM.myPlayerData.questState[targetNum].acceptFlag = true;
        refreshQuestList();
        checkQuestMark();
        btnSound.Play();
    }

    /// <summary>
    /// Counts owned treasures into the static treasure_cnt.
    /// </summary>
    public void refreshPreciousBuff()
    {
        bool [] treasureFlags = _dM.myPlayerData.treasuresFlag;
        int preciousCnt = 0;
        for (int i=0 ; i<treasureFlags.Length ; i++)
        {
            if (treasureFlags[i])
                preciousCnt++;
        }
        treasure_cnt = preciousCnt;
    }

    /// <summary>
    /// Grants the treasure when reward_treasure / 100 equals the slot's tier + 1; the treasure
    /// index is reward_treasure % 100. Then it moves to the next part, resets progress and
    /// acceptance, saves and reloads quest types. Gold and jewels come later in hideRewardPanel,
    /// from the QuestInform taken before the part changed.
    /// </summary>
    public void getRewardQuest(int targetNum)
    {
        QuestInform m_current1QuestInform = _dM.findQuest(targetNum);
        if (m_current1QuestInform.reward_treasure > -1 && m_current1QuestInform.reward_treasure / 100 == (targetNum / 3) + 1)
        {
            _dM.myPlayerData.treasuresFlag[m_current1QuestInform.reward_treasure % 100] = true;
            new_treasure.SetActive(true);
            _dM.AddAchieve( 9 );
        }
        _dM.myPlayerData.questState[targetNum].current_part_index++;
        _dM.myPlayerData.questState[targetNum].current_amount = 0;
        _dM.myPlayerData.questState[targetNum].acceptFlag = false;
        _dM.SaveJson();

        refreshQuestType();
        showRewardPanel(m_current1QuestInform, targetNum);
        refreshQuestList();
        refreshPreciousBuff();
    }

    /// <summary>
    /// Shows a coupon through the quest reward panel. hideRewardPanel checks children 2 and 3,
    /// hidden here, to pay with no tier multiplier.
    /// </summary>
    public void showCouponReward(int m_gold_amount, int m_jewel_amount)
    {

        currentQuestInform = new QuestInform();
        currentQuestInform.reward_gold = m_gold_amount;
        currentQuestInform.reward_jewel = m_jewel_amount;

        rewardPanel.SetActive(true);
        rewardPanel.transform.GetChild(2).gameObject.SetActive(false);
        rewardPanel.transform.GetChild(3).gameObject.SetActive(false);
        if (currentQuestInform.reward_gold > 0)
        {
            rewardGroupTr.GetChild(0).gameObject.SetActive(true);
            rewardGroupTr.GetChild(0).GetChild(1).GetComponent<Text>().text = currentQuestInform.reward_gold.ToString() + " 골드";
        }
        else
        {
            rewardGroupTr.GetChild(0).gameObject.SetActive(false);
        }
        if (currentQuestInform.reward_jewel > 0)
        {
            rewardGroupTr.GetChild(1).gameObject.SetActive(true);
            rewardGroupTr.GetChild(1).GetChild(1).GetComponent<Text>().text = currentQuestInform.reward_jewel.ToString() + " 보석";
        }
        else
        {
            rewardGroupTr.GetChild(1).gameObject.SetActive(false);
        }
        rewardGroupTr.GetChild(2).gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows a quest reward with the multiplier for targetNum / 3, and keeps the quest and slot for
    /// hideRewardPanel.
    /// </summary>
    public void showRewardPanel( QuestInform targetQuestInform, int targetNum )
    {
        rewardPanel.SetActive(true);
        rewardPanel.transform.GetChild(2).gameObject.SetActive(true);
        rewardPanel.transform.GetChild(3).gameObject.SetActive(true);
        currentQuestInform = targetQuestInform;
        current_part = targetNum;
        if (targetQuestInform.reward_gold > 0)
        {
            rewardGroupTr.GetChild(0).gameObject.SetActive(true);
            if(current_part/3 == 1)
                rewardGroupTr.GetChild(0).GetChild(1).GetComponent<Text>().text = (targetQuestInform.reward_gold*2).ToString()+" 골드";
            else if (current_part / 3 == 2)
                rewardGroupTr.GetChild(0).GetChild(1).GetComponent<Text>().text = (targetQuestInform.reward_gold * 5).ToString() + " 골드";
            else
                rewardGroupTr.GetChild(0).GetChild(1).GetComponent<Text>().text = targetQuestInform.reward_gold.ToString() + " 골드";
        }
        else
        {
            rewardGroupTr.GetChild(0).gameObject.SetActive(false);
        }
        if (targetQuestInform.reward_jewel > 0)
        {
            rewardGroupTr.GetChild(1).gameObject.SetActive(true);
            if (current_part / 3 == 1)
                rewardGroupTr.GetChild(1).GetChild(1).GetComponent<Text>().text = (targetQuestInform.reward_jewel * 2).ToString();
            else if (current_part / 3 == 2)
                rewardGroupTr.GetChild(1).GetChild(1).GetComponent<Text>().text = (targetQuestInform.reward_jewel * 5).ToString();
            else
                rewardGroupTr.GetChild(1).GetChild(1).GetComponent<Text>().text = targetQuestInform.reward_jewel.ToString() + " 보석";
        }
        else
        {
            rewardGroupTr.GetChild(1).gameObject.SetActive(false);
        }
        if (targetQuestInform.reward_treasure > -1 && targetQuestInform.reward_treasure / 100 == (targetNum / 3) + 1)
        {
            rewardGroupTr.GetChild(2).gameObject.SetActive(true);
            int treasureNum = targetQuestInform.reward_treasure % 100;
            for (int i=0 ; i<rewardGroupTr.GetChild(2).GetChild(0).childCount ; i++)
            {
                if(i == treasureNum)
                {
                    rewardGroupTr.GetChild(2).GetChild(0).GetChild(i).gameObject.SetActive(true);
                    rewardGroupTr.GetChild(2).GetChild(1).GetComponent<Text>().text = _dM.myTreasureData.treasures[i].title;

                }
                else
                {
                    rewardGroupTr.GetChild(2).GetChild(0).GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        else
        {
            rewardGroupTr.GetChild(2).gameObject.SetActive(false);
        }
        rewardSound.Play();
    }

    /// <summary>
    /// Pays what is on display. A quest reward (child 2 visible) gets ×2 for slots 3–5 and ×5 for
    /// slots 6–8; a coupon is paid as given.
    /// </summary>
    public void hideRewardPanel()
    {

        if (rewardPanel.transform.GetChild(2).gameObject.activeSelf)
        {
            if (currentQuestInform.reward_gold > 0)
            {
                Debug.Log("?"+current_part);
                if(current_part/3 == 1)
                    AddGold_Top(currentQuestInform.reward_gold*2);
                else if (current_part / 3 == 2)
                    AddGold_Top(currentQuestInform.reward_gold * 5);
                else
                    AddGold_Top(currentQuestInform.reward_gold);
            }
            if (currentQuestInform.reward_jewel > 0)
            {
                if (current_part / 3 == 1)
                    AddJewel_Top(currentQuestInform.reward_jewel * 2);
                else if (current_part / 3 == 2)
                    AddJewel_Top(currentQuestInform.reward_jewel* 5);
                else
                    AddJewel_Top(currentQuestInform.reward_jewel);
            }
        }
        else
        {
            if (currentQuestInform.reward_gold > 0)
            {
                Debug.Log("?");
                AddGold_Top(currentQuestInform.reward_gold);
            }
            if (currentQuestInform.reward_jewel > 0)
            {
                AddJewel_Top(currentQuestInform.reward_jewel);
            }
        }
        rewardPanel.SetActive(false);
    }

    /// <summary>
    /// Tabs 1 and 2 stay closed until stage exceeds 300 × i + 100 (401 and 701). A closed tab still
    /// lights its on button but shows QuestNotYet in place of the list.
    /// </summary>
    public void showQuestTabList( int targetNum )
    {
        QuestNotYet.SetActive( false );
        for( int i=0 ; i<questTabListArray.Length ; i++ )
        {
            if( i == targetNum )
            {
                if( ( i == 1 || i == 2 ) && _dM.myPlayerData.stage <= (300 * i + 100) )
                {
                    questTabListArray[i].SetActive( false );
                    questTabOnBtnArray[i].SetActive( true );
                    questTabOffBtnArray[i].SetActive( false );
                    QuestNotYet.SetActive( true );
                }
                else
                {
                    questTabListArray[i].SetActive( true );
                    questTabOnBtnArray[i].SetActive( true );
                    questTabOffBtnArray[i].SetActive( false );
                    questScrollRects[i].verticalNormalizedPosition = 1f;
                }

            }
            else
            {
                questTabListArray[i].SetActive( false );
                questTabOnBtnArray[i].SetActive( false );
                questTabOffBtnArray[i].SetActive( true );
            }
        }
        btnSound.Play();
    }
}
