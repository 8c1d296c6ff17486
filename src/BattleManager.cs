/*
 * Runs one battle: castle durability, mana, active skills, buffs, samurai allies and the win or
 * loss outcome. BattleStart loads durability from player data, starts the monster spawner, places
 * the samurai, derives skill stats and fills mana. While battleFlag is set, Update runs a 0.05 s
 * tick for mana regeneration and buff countdowns. It also advances the targeting state in
 * skillState every frame for the drag, target and vertical skills. Castle hits and monster deaths
 * lead to DefeatBattle or VictoryBattle, which hand the outcome to MainManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleManager : MonoBehaviour {
    public DataManager _dM;
    public MainManager mainManager;
    public MonsterSpawner _monsterSp;
    public ShurikenNinja shurikenNinja;

    /// <summary>
    /// There are three slots; SpawnSamurai and the fast buff index them 0–2 directly.
    /// </summary>
    public SamuraiManager[] samuraiArray;
    public Vector3[] samuraiSpawnPos;

    public GameObject dmgPrefab;
    public GameObject cdmgPrefab;

    public GameObject battleBackPanel;

    public GameObject criticalSkillIconObj;
    public GameObject fastSkillIconObj;
    public GameObject stopSkillIconObj;

    public GameObject stoppitEffect;
    public GameObject crititEffect;
    public GameObject zilpungEffect;

    public GameObject successTitleObj;
    public GameObject faildTitleObj;

    public GameObject dragBannerObj;
    public GameObject targetBannerObj;
    public GameObject verticalBannerObj;

    public GameObject cancelBannerObj;

    public GameObject dragAreaObj;

    public GameObject verticalAreaObj;

    public GameObject timespaceSkillObj;

    public GameObject battleBackBtnObj;

    public GameObject slowEffectPrefab;
    public GameObject poisonEffectPrefab;
    public GameObject bleedEffectPrefab;
    public GameObject explosionEffectPrefab;
    public GameObject explosionEffectPrefab2;
    public GameObject iceExplosionEffectPrefab;
    public GameObject ghostExplosionEffectPrefab;
    public GameObject criticalEffectPrefab;
    public GameObject thirtyPercentPrefab;
    public GameObject lightningEffectPrefab;
    public GameObject shurikenStormPrefab;
    public GameObject drainHPPrefab;
    public GameObject drainMPPrefab;

    public GameObject zilpungGroupObj;

    public AudioSource[] skillSounds;
    public AudioSource clearSound;
    public AudioSource failSound;

    public AudioSource monsterHealSound;
    public AudioSource monsterSummonSound;
    public AudioSource underAttackSound;
    public AudioSource DestroySound;

    public GameObject[] spawnPackPrefabs;
    public int[] spawnPackMonsterArray;

    public GameObject coinTextPrefab;

    public GameObject areaAttackPrefab;
    public Image manaSlider;
    public Text manaText;

    public Image durabilitySlider;
    public Text durabilityText;

    public Transform ActiveBtnGroupTr;

    public Animator castleAnimator;

    /// <summary>
    /// Indexed by skill number as passed to CastingSkill: 0 critical, 1 shuriken storm, 2 stop, 3
    /// fast, 4 lightning, 5 timespace. The button panels swap 0 and 1 relative to this order.
    /// </summary>
    public float[] skill_mana_amount;

    /// <summary>
    /// Overwritten with maxMana in BattleStart.
    /// </summary>
    public float currentMana = 20;
    public float maxMana = 19f;
    public float addMana = 1;

    public bool battleFlag = false;

    /// <summary>
    /// States 1, 11 and 21 wait for the confirming touch; 2, 12 and 22 resolve it, and mana is
    /// spent only on a valid release.
    /// </summary>
    public int skillState = 0;//0: none 1,2: shuriken storm 11.lightning_state1 12.lightning_state2 21.timespace_state1 22.timespace_state2
    public int monsterCnt;

    public int battle_gotten_gold = 0;
    public int battle_gotten_jewel = 0;

    public float currentDurability = 30;
    public float maxDurability = 30;

    /// <summary>
    /// Set at battle start and cleared by any castle hit.
    /// </summary>
    public bool perfectFlag = false;

    public bool criticalFlag = false;

    float criticalTimer = 0;
    public float criticalActivateTime;
    public bool fastFlag = false;
    public float fastTimer = 0;
    public float fastActivateTime;

    public bool stopFlag = false;
    public float stopTimer = 0;
    public float stopActivateTime;

    /// <summary>
    /// Accumulates frame time toward the next 0.05 s tick.
    /// </summary>
    float cTime = 0;

    public int shurikenStormDamage;
    public int lightningDamage;
    public int timespaceDamage;

    public float gold_rate;
    public float jewel_rate = 0;

    public void showBattleBackPanel()
    {
        if(!battleFlag)
        {
            return;
        }
        battleBackPanel.SetActive(true);
        // A time scale of 0 makes deltaTime zero, so the tick and the buff countdowns halt until
        // hideBattleBackPanel restores 1.
        Time.timeScale = 0;
    }
    public void hideBattleBackPanel()
    {
        battleBackPanel.SetActive(false);
        Time.timeScale = 1;
    }
    public void battleCancel()
    {
        hideBattleBackPanel();
        // Type 2 forces durability to zero, so cancelling ends the battle as a defeat.
        CastleUnderAttack(2);
    }
    // Use this for initialization
    void Start () {
    }

    public void StopBuff()
    {
        // With the timers zeroed, the tick below takes each active buff to -0.05 and ends it with
        // its usual cleanup; that tick also adds one step of mana.
        criticalTimer = 0;
        fastTimer = 0;
        stopTimer = 0;
        checkBuffUpdate();
    }
  
    /// <summary>
    /// Each call is one 0.05 s step: mana regenerates and each active buff timer drops by 0.05. The
    /// buff icon's fill shows the remaining fraction; for example, 1.0 left of 2.0 shows half full.
    /// </summary>
    void checkBuffUpdate()
    {
        refreshManaPoint();
        if (criticalFlag)
        {
            criticalTimer -= 0.05f;
            criticalSkillIconObj.transform.GetChild(1).GetComponent<Image>().fillAmount = criticalTimer / criticalActivateTime;
            if (criticalTimer <= 0)
            {
                criticalSkillIconObj.SetActive(false);
                criticalFlag = false;
            }
        }
        if (fastFlag)
        {
            fastTimer -= 0.05f;
            fastSkillIconObj.transform.GetChild(1).GetComponent<Image>().fillAmount = fastTimer / fastActivateTime;
            if (fastTimer <= 0)
            {
                fastSkillIconObj.SetActive(false);
                fastFlag = false;
                shurikenNinja.fastflag = false;
                zilpungGroupObj.SetActive(false);
                // Covers the same three samurai slots used by SpawnSamurai.
                for (int i = 0; i < 3; i++)
                {
                    samuraiArray[i].zilpungSamuraiOff();
                }
            }
        }
        if (stopFlag)
        {
            stopTimer -= 0.05f;
            stopSkillIconObj.transform.GetChild(1).GetComponent<Image>().fillAmount = stopTimer / stopActivateTime;
            if (stopTimer <= 0)
            {
                stopSkillIconObj.SetActive(false);
                stopFlag = false;
                _monsterSp.SetStopSkill(false);
            }
        }
    }


    // Update is called once per frame
    void Update () {
        if(!battleFlag)
        {
            return;
        }
        cTime += Time.deltaTime;
        if (cTime >= 0.05f)
        {
            // Subtracting instead of resetting keeps the leftover time; at most one tick runs per
            // frame.
            cTime -= 0.05f;
            checkBuffUpdate();
        }
        skillEvent();
    }

    /// <summary>
    /// Cancels any pending targeting and hides child 0 on each panel, the overlay whose being
    /// active blocks CastingSkill.
    /// </summary>
    void active_skill_init()
    {
        skillState = 0;
        dragAreaObj.SetActive(false);
        dragBannerObj.SetActive(false);
        verticalAreaObj.SetActive(false);
        verticalBannerObj.SetActive(false);
        targetBannerObj.SetActive(false);
        // Assumes the panel group has at least as many children as there are skill costs.
        for (int i = 0; i < skill_mana_amount.Length; i++)
        {
            ActiveBtnGroupTr.GetChild(i).GetChild(0).gameObject.SetActive(false);
        }
    }

    Vector3 screenPoint;
    Vector3 offset;

    /// <summary>
    /// Advances targeting after CastingSkill sets state 1, 11 or 21. Mana was checked when casting
    /// began but is deducted only here, when the release lands on a valid spot. An invalid spot
    /// shows the cancel banner and spends nothing.
    /// </summary>
    void skillEvent() {
        if (battleFlag == false)
        {
            return;
        }
        if(skillState == 1)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Keeps the drag area's screen depth so the pointer can be projected back into
                // world space on that plane.
                screenPoint = Camera.main.WorldToScreenPoint(dragAreaObj.transform.position);
                skillState = 2;
            }
        }else if (skillState == 2)
        {
            Vector3 currentScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
            Vector3 currentPosition = Camera.main.ScreenToWorldPoint(currentScreenPoint);
            dragAreaObj.transform.position = currentPosition;
            if (Input.GetMouseButtonUp(0))
            {
                skillState = 0;
                dragAreaObj.SetActive(false);
                dragBannerObj.SetActive(false);
                // Releases at or below world y 6.63 cancel the storm.
                if (currentPosition.y <= 6.63f)
                {
                    cancelBannerObj.SetActive(true);
                }
                else
                {
                    // The storm's cost is index 1, but its cooldown overlay is panel 0, because of
                    // the swapped numbering.
                    int amount = (int)skill_mana_amount[1];
                    GameObject tObj = ActiveBtnGroupTr.GetChild(0).GetChild(0).gameObject;
                    currentMana -= amount;
                    refreshManaSlider();
                    tObj.SetActive(true);
                    GameObject storm = Instantiate(shurikenStormPrefab);
                    storm.GetComponent<ShurikenStorm>().InitStorm(shurikenStormDamage);
                    storm.transform.position = currentPosition;
                    skillSounds[0].Play();
                }
            }
        }
        else if (skillState == 11)
        {
            // The first release is ignored so the target comes from the next tap rather than from
            // the button press that started the skill.
            if (Input.GetMouseButtonUp(0))
            {
                skillState = 12;
            }
        }
        else if (skillState == 12)
        {
            if (Input.GetMouseButtonUp(0))
            {
                skillState = 0;
                targetBannerObj.SetActive(false);
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity);
                if (hit.collider != null)
                {
                    if (hit.transform.tag == "Monster_small")
                    {
                        int amount = (int)skill_mana_amount[4];
                        GameObject tObj = ActiveBtnGroupTr.GetChild(4).GetChild(0).gameObject;
                        currentMana -= amount;
                        refreshManaSlider();
                        tObj.SetActive(true);
                        GameObject light = Instantiate(lightningEffectPrefab);
                        light.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y, light.transform.position.z);
                        // Crit chance is out of 300: base 30 gives 10%, adding 90 for a monster
                        // with criticalFlag gives 40%, adding 150 under the critical buff gives
                        // 60%, and both together give 270, which is 90%.
                        int rate = 30;
                        if (hit.transform.GetComponent<MonsterBasic>().criticalFlag)
                        {
                            rate += 90;
                        }
                        if (criticalFlag)
                        {
                            rate += 150;
                        }
                        if (Random.Range(0, 300) < rate)
                        {
                            GameObject cd = Instantiate(cdmgPrefab);
                            cd.GetComponent<Damage>().dmgAmount = lightningDamage * 2;
                            hit.transform.GetComponent<MonsterBasic>().UnderAttack((int)(lightningDamage * 2));
                            Vector3 hPos = hit.transform.position;
                            // The lightning damage number sits at depth -30 and is drawn 1.5 times
                            // the prefab's scale.
                            hPos.z = -30;
                            cd.transform.position = hPos;
                            cd.transform.localScale = cd.transform.localScale * 1.5f;
                        }
                        else
                        {
                            GameObject d = Instantiate(dmgPrefab);
                            d.GetComponent<Damage>().dmgAmount = lightningDamage;
                            hit.transform.GetComponent<MonsterBasic>().UnderAttack((int)(lightningDamage));
                            Vector3 hPos = hit.transform.position;
                            hPos.z = -30;
                            d.transform.position = hPos;
                            d.transform.localScale = d.transform.localScale * 1.5f;
                        }

                        skillSounds[4].Play();
                    }
                    else
                    {
                        cancelBannerObj.SetActive(true);
                    }
                }
                else
                {
                    cancelBannerObj.SetActive(true);
                }
            }
        }else if(skillState == 21)
        {
            if (Input.GetMouseButtonDown(0))
            {
                screenPoint = Camera.main.WorldToScreenPoint(verticalAreaObj.transform.position);
                skillState = 22;
            }
        }else if (skillState == 22)
        {
            Vector3 currentScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
            Vector3 currentPosition = Camera.main.ScreenToWorldPoint(currentScreenPoint);
            // Only x follows the pointer; y stays pinned at 13.6.
            verticalAreaObj.transform.position = new Vector3(currentPosition.x, 13.6f, currentPosition.z);
            if (Input.GetMouseButtonUp(0))
            {
                verticalAreaObj.SetActive(false);
                verticalBannerObj.SetActive(false);
                skillState = 0;
                // Accepted release x runs from -14.8 to -5.7 inclusive.
                if (currentPosition.x < -14.8f || currentPosition.x >-5.7f)
                {
                    cancelBannerObj.SetActive(true);
                }
                else
                {
                    int amount = (int)skill_mana_amount[5];
                    GameObject tObj = ActiveBtnGroupTr.GetChild(5).GetChild(0).gameObject;
                    currentMana -= amount;
                    refreshManaSlider();
                    tObj.SetActive(true);
                    timespaceSkillObj.SetActive(true);
                    timespaceSkillObj.transform.position = new Vector3(currentPosition.x, timespaceSkillObj.transform.position.y, timespaceSkillObj.transform.position.z);
                    timespaceSkillObj.transform.GetChild(0).GetComponent<TimespaceNinja>().InitTimespace(timespaceDamage);
                    // This stop lasts a fixed 3.3 s rather than stopActivateTime, and it does not
                    // turn on the stop icon.
                    stopTimer = 3.3f;
                    stopFlag = true;
                    _monsterSp.SetStopSkill(true);
                    skillSounds[5].Play();
                }
            }
        }
    }

    /// <summary>
    /// Derives battle stats from skill levels. Panels are shown only for skills with a level above
    /// 0, and activeSkill is indexed in panel order. For example, activeSkill[4] = 3 gives
    /// lightning 4700 + 3×300 = 5600, and passiveSkill[2] = 10 gives maxMana 21, rising to 26 with
    /// 3 or more treasures.
    /// </summary>
    public void refreshSkillData()
    {
        int treasureCount = MainManager.treasure_cnt;
        for (int i = 0; i < ActiveBtnGroupTr.childCount; i++)
        {
            if(mainManager._dM.myPlayerData.activeSkill[i] > 0)
            {
                ActiveBtnGroupTr.GetChild(i).gameObject.SetActive(true);
            }else
            {
                ActiveBtnGroupTr.GetChild(i).gameObject.SetActive(false);
            }
        }
        int[] activeSkillArr = mainManager._dM.myPlayerData.activeSkill;
        int[] passiveSkillArr = mainManager._dM.myPlayerData.passiveSkill;
        criticalActivateTime = 1.8f + (float)activeSkillArr[1] * 0.2f;
        stopActivateTime = 2.93f + (float)activeSkillArr[2] * 0.07f;
        fastActivateTime = 2.0f + (float)activeSkillArr[3] * 0.5f;
        shurikenStormDamage = 50 + activeSkillArr[0] * 10;
        lightningDamage = 4700 + activeSkillArr[4] * 300;
        timespaceDamage = 6500 + activeSkillArr[5] * 500;
        gold_rate = 1.0f + (float)passiveSkillArr[4] * 0.01f;
        jewel_rate = (float)passiveSkillArr[5] * 0.03f;
        addMana = 0.5f + (float)passiveSkillArr[3] * 0.03f;
        maxMana = 19f + (float)passiveSkillArr[2] * 0.2f;
        // At 9 or more treasures both bonuses apply.
        if(treasureCount >= 9)
        {
            gold_rate += 0.3f;
        }
        if (treasureCount >= 3)
        {
            maxMana += 5f;
        }
    }

    /// <summary>
    /// Returns the targeting objects to their rest positions, hides all banners and ends active
    /// buffs through StopBuff.
    /// </summary>
    public void SkillInit()
    {
        skillState = 0;
        dragAreaObj.transform.localPosition = Vector3.zero;
        verticalAreaObj.transform.localPosition = Vector3.zero;

        active_skill_init();

        dragAreaObj.SetActive(false);
        verticalAreaObj.SetActive(false);
        dragBannerObj.SetActive(false);
        targetBannerObj.SetActive(false);
        verticalBannerObj.SetActive(false);
        cancelBannerObj.SetActive(false);
        StopBuff();
    }

    /// <summary>
    /// Entry point from the skill buttons. Casting is refused outside battle, while the panel's
    /// cooldown overlay is on, while another skill awaits targeting, or when mana is short.
    /// </summary>
    public void CastingSkill(int skillNum)
    {
        if (battleFlag == false)
        {
            return;
        }
        int amount = (int)skill_mana_amount[skillNum];
        int panelNum = skillNum;
        // Converts the skill number to a panel index by swapping 0 and 1; all other numbers map to
        // themselves.
        if (skillNum == 1)
        {
            panelNum = 0;
        }else  if(skillNum == 0)
        {
            panelNum = 1;
        }
        GameObject coolTimeObj = ActiveBtnGroupTr.GetChild(panelNum).GetChild(0).gameObject;

        if (coolTimeObj.activeSelf || skillState != 0)
        {
            return;
        }
        if(currentMana < amount)
        {
            return;
        }

        switch (skillNum)
        {
            // Instant skills spend mana and start their cooldown at once; skills 1, 4 and 5 only
            // enter targeting here.
            case 0:
            case 2:
            case 3:
                currentMana -= amount;
                refreshManaSlider();
                coolTimeObj.SetActive(true);
                if (skillNum == 0)
                {
                    criticalTimer = criticalActivateTime;
                    criticalFlag = true;
                    criticalSkillIconObj.SetActive(true);
                    criticalSkillIconObj.transform.GetChild(1).GetComponent<Image>().fillAmount = 1;
                    crititEffect.SetActive(true);
                    skillSounds[1].Play();
                }
                else if (skillNum == 2)
                {
                    stopTimer = stopActivateTime;
                    stopFlag = true;
                    stopSkillIconObj.SetActive(true);
                    stopSkillIconObj.transform.GetChild(1).GetComponent<Image>().fillAmount = 1;
                    _monsterSp.SetStopSkill(true);
                    stoppitEffect.SetActive(true);
                    skillSounds[2].Play();
                }
                else if (skillNum == 3)
                {
                    fastTimer = fastActivateTime;
                    fastFlag = true;
                    shurikenNinja.fastflag = true;
                    fastSkillIconObj.SetActive(true);
                    fastSkillIconObj.transform.GetChild(1).GetComponent<Image>().fillAmount = 1;
                    skillSounds[3].Play();

                    zilpungEffect.SetActive(true);
                    zilpungGroupObj.SetActive(true);
                    // Each zilpung child follows its placed_shuriken slot, and a negative entry
                    // keeps it hidden; placed_shuriken needs at least childCount entries.
                    for (int i = 0; i < zilpungGroupObj.transform.childCount; i++)
                    {
                        if(mainManager._dM.myPlayerData.placed_shuriken[i] >= 0)
                        {
                            zilpungGroupObj.transform.GetChild(i).gameObject.SetActive(true);
                        }else
                        {
                            zilpungGroupObj.transform.GetChild(i).gameObject.SetActive(false);
                        }
                    }
                    for (int i = 0; i < 3; i++)
                    {
                        samuraiArray[i].zilpungSamuraiOn();
                    }
                }
                break;
            case 1:
                skillState = 1;
                dragBannerObj.SetActive(true);
                dragAreaObj.SetActive(true);
                dragAreaObj.transform.localPosition = Vector3.zero;
                break;
            case 4:
                skillState = 11;
                targetBannerObj.SetActive(true);
                break;
            case 5:
                skillState = 21;
                verticalBannerObj.SetActive(true);
                verticalAreaObj.SetActive(true);
                verticalAreaObj.transform.localPosition = Vector3.zero;
                break;
        }
    }
    /// <summary>
    /// Adds addMana×0.05 per tick, so addMana is regeneration per second; for example,
    /// passiveSkill[3] = 10 gives 0.8 per second. It then shows child 1 on each panel whose skill
    /// costs more than the current mana, using the same 0/1 swap.
    /// </summary>
    void refreshManaPoint()
    {
        currentMana += addMana * 0.05f;
        if(currentMana > maxMana)
        {
            currentMana = maxMana;
        }
        refreshManaSlider();
        for (int i = 0; i < skill_mana_amount.Length; i++)
        {
            if (currentMana >= skill_mana_amount[i])
            {
                if(i == 1)
                {
                    ActiveBtnGroupTr.GetChild(0).GetChild(1).gameObject.SetActive(false);
                }else if(i == 0)
                {
                    ActiveBtnGroupTr.GetChild(1).GetChild(1).gameObject.SetActive(false);
                }else
                {
                    ActiveBtnGroupTr.GetChild(i).GetChild(1).gameObject.SetActive(false);
                }
            }
            else
            {
                if (i == 1)
                {
                    ActiveBtnGroupTr.GetChild(0).GetChild(1).gameObject.SetActive(true);
                }
                else if (i == 0)
                {
                    ActiveBtnGroupTr.GetChild(1).GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    ActiveBtnGroupTr.GetChild(i).GetChild(1).gameObject.SetActive(true);
                }
            }
        }
    }
    public void AddMana(float percent)
    {
        // Adds a percentage of maxMana and clamps the result; for example, maxMana 20 with percent
        // 25 adds 5.
        currentMana = Mathf.Clamp(currentMana + maxMana * percent * 0.01f, 0, maxMana);
        refreshManaSlider();
    }
    void refreshManaSlider()
    {
        manaSlider.fillAmount = currentMana / maxMana;
        manaText.text = currentMana.ToString("0.00") + "/" + maxMana.ToString("0.00");
    }
    public void AddDurability(float percent)
    {
        // Adds a percentage of maxDurability, clamped to 0..maxDurability; for example, max 30
        // with percent 10 adds 3.
        currentDurability = Mathf.Clamp(currentDurability + maxDurability * percent * 0.01f, 0, maxDurability);
        refreshDurabilityBar();
    }

    void refreshDurabilityBar()
    {
        durabilitySlider.fillAmount = currentDurability / maxDurability;
        durabilityText.text = currentDurability.ToString("0") + "/" + maxDurability.ToString("0");
    }

    public void BattleStart()
    {
        battleFlag = true;
        perfectFlag = true;

        battle_gotten_gold = 0;
        battle_gotten_jewel = 0;

        maxDurability = mainManager._dM.getDurability();
        currentDurability = mainManager._dM.myPlayerData.current_defensep;
        refreshDurabilityBar();

        // Stage numbers wrap every 100; for example, stage 101 passes 0 to SpawnStart.
        monsterCnt = _monsterSp.SpawnStart((mainManager._dM.myPlayerData.current_stage - 1) % 100);

        SpawnSamurai();

        refreshManaPoint();
        refreshSkillData();
        // Set after refreshSkillData so the battle starts with mana full at the recalculated
        // maximum.
        currentMana = maxMana;
        battleBackBtnObj.SetActive(true);
    }
    public void AddGold(int amount)
    {
        battle_gotten_gold += amount;
    }
    public void AddJewel(int amount)
    {
        battle_gotten_jewel += amount;
    }
    public void DefeatBattle()
    {
        // Cleared first so Update stops ticking and stops reading targeting input.
        battleFlag = false;
        // Invoke runs on scaled time, so the defeat title appears 0.93 s later.
        Invoke("showDefeatTitle", 0.93f);
        mainManager.BattleDefeat();
        SkillInit();
        active_skill_init();

        // The castle is saved at 1 durability after a defeat.
        mainManager._dM.myPlayerData.current_defensep = 1;
        mainManager._dM.SaveJson();

        for (int i = shurikenNinja.shuriken_parent_tr.childCount - 1; i >= 0 ; i--)
        {
            Destroy(shurikenNinja.shuriken_parent_tr.GetChild(i).gameObject);
        }

        battleBackBtnObj.SetActive(false);
    }
    void showDefeatTitle()
    {
        faildTitleObj.SetActive(true);
        failSound.Play();
    }
    public void CastleUnderAttack(int monster_type)
    {
        perfectFlag = false;
        if (monster_type == 0)
        {
            // Integer division adds 3 per full 100 stages; for example, stage 250 takes 6 + 2×3 =
            // 12. Type 2 deals no direct damage but is forced to zero below.
            currentDurability -= 6 + (_dM.myPlayerData.current_stage - 1) / 100 * 3;
        }
        else if (monster_type == 1)
        {
            currentDurability -= 10;
        }

        if (currentDurability < 0 || monster_type == 2)
        {
            currentDurability = 0;
        }
        castleAnimator.SetTrigger("UnderAttack");
        refreshDurabilityBar();

        // Stored truncated to int; this method does not save to disk.
        mainManager._dM.myPlayerData.current_defensep = (int)currentDurability;

        if (currentDurability <= 0)
        {
            DestroySound.Play();
            DefeatBattle();
        }
        else
        {
            underAttackSound.Play();
            // A hit from the last monster also ends the battle as a victory once the spawner has
            // stopped and no monster children remain.
            if (_monsterSp.spawningPool == false)
            {
                if (_monsterSp.transform.childCount == 0)
                {
                    active_skill_init();
                    mainManager.VictoryBattle();
                    battleBackBtnObj.SetActive(false);
                }
            }
        }

    }
    public void VictoryBattle()
    {
        // The battleFlag guard makes repeat calls do nothing.
        if (!battleFlag)
        {
            return;
        }
        battleFlag = false;
        active_skill_init();
        mainManager.VictoryBattle();
        battleBackBtnObj.SetActive(false);
        SkillInit();
    }

    public void CountDieMonster(int monsterNum)
    {
        if (_monsterSp.spawningPool == false)
        {
            if (_monsterSp.transform.childCount == 0)
            {
                VictoryBattle();
            }
        }
        // A negative monsterNum skips the billing check.
        if(monsterNum >= 0)
        {
            mainManager.checkMonsterBilling(monsterNum);
        }
    }

    /// <summary>
    /// Enables the first unlockLevel samurai, at most 3, with damage 500 + 20 per damage level and
    /// speed 2.0 + 0.1 per speed level.
    /// </summary>
    public void SpawnSamurai()
    {
        int speedLevel = mainManager._dM.myPlayerData.samuraiSkill[0];
        int damageLevel = mainManager._dM.myPlayerData.samuraiSkill[1];
        int unlockLevel = mainManager._dM.myPlayerData.samuraiSkill[2];
        for (int i = 0; i < 3; i++)
        {
            if (i < unlockLevel)
            {
                samuraiArray[i].gameObject.SetActive(true);
                samuraiArray[i].damage = 500 + damageLevel * 20;
                samuraiArray[i].speed = 2.0f + 0.1f * speedLevel;
                samuraiArray[i].transform.localPosition = samuraiSpawnPos[i];
                // The tier comes from the sum of levels: above 40 gives 2, above 20 gives 1; for
                // example, 15 + 10 = 25 gives tier 1.
                if (damageLevel + speedLevel > 40)
                {
                    samuraiArray[i].SetSamurai(2);
                }
                else if (damageLevel + speedLevel > 20)
                {
                    samuraiArray[i].SetSamurai(1);
                }
                else
                {
                    samuraiArray[i].SetSamurai(0);
                }
            }
            else
            {
                samuraiArray[i].gameObject.SetActive(false);
            }
        }
    }
    public void hideSamurai()
    {
        for (int i = 0; i < 3; i++)
        {
                samuraiArray[i].gameObject.SetActive(false);
        }
    }
}
