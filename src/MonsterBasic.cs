/*
 * Drives one enemy on the battlefield. An InitMonster overload sets its stats from monster or boss
 * data, scaled by the player's league. Update then walks it straight down toward y -17.8 while it
 * ticks the slow, poison, bleed and critical timers. Hits arrive through UnderAttack, which
 * redraws the health bar and calls Die at zero; Die pays gold or a jewel, tells BattleManager and
 * the linked samurai, and schedules destruction. Bosses with a skillNum heal or summon packs
 * through Invoke chains, and reaching the castle wall damages the castle and removes the monster
 * without reward.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterBasic : MonoBehaviour
{
    /// <summary>
    /// Starting values only; every InitMonster overload overwrites both, and the health bar width
    /// is always health / maxHealth.
    /// </summary>
    public float health = 63, maxHealth = 63;
    public float speed = 1;
    public int hasGold = 10;
    /// <summary>
    /// Jewel drop weight out of 600, checked in Die; InitMonster adds its bonuses to this starting
    /// value rather than replacing it.
    /// </summary>
    public float jewel_rate = 1;
    public bool BossFlag;

    /// <summary>
    /// Ids below 300 are regular monsters; bosses get their data index plus 300, and Die tests
    /// specific ids such as 310, 315 and 318 for special handling.
    /// </summary>
    public int monsterNum;

    /// <summary>
    /// 0 means no skill, 1 selects SelfHeal, and 2 and above select SpawnPack with pack prefab
    /// index skillNum - 2.
    /// </summary>
    public int skillNum;
    public float skillActionDelay;
    public BattleManager _battleM;

    /// <summary>
    /// Speed multiplier applied in Update only while slowFlag is set; it goes back to 1 when the
    /// slow runs out.
    /// </summary>
    public float slowAmount = 1;

    public float slowTimer = 0;
    public int poisonDamage;
    public int bleedDamage;
    public float poisonTimer;
    public float bleedTimer;
    public float criticalTimer;

    /// <summary>
    /// Each holds the one instance of its status effect, parented to this monster; null means none
    /// is showing, which the setters check before creating one.
    /// </summary>
    public GameObject slowEffect, poisonEffect, bleedEffect, criticalEffect;

    public GameObject spawnObj;
    /// <summary>
    /// skillFlag freezes movement while a skill animation plays, absolutelystopFlag freezes it on
    /// the spawner's order, and dieFlag or battleEndFlag stop Update entirely, status timers
    /// included.
    /// </summary>
    public bool absolutelystopFlag,poisonFlag,slowFlag,dieFlag,bleedFlag,criticalFlag, skillFlag, battleEndFlag;
    /// <summary>
    /// Samurai engaged with this monster; each is told HeisDie when it dies or hits the castle, and
    /// the list is then emptied.
    /// </summary>
    public List<SamuraiManager> mySamuraiList;

    Vector3 targetPos, movePos;
    /// <summary>
    /// Poison and bleed share this scratch value; each writes it just before reading it, so nothing
    /// carries over between them.
    /// </summary>
    float prevFrametime = 0;
    private void Start()
    {
        // InitMonster, called right after Instantiate, sets skillNum before Unity runs Start, so
        // bosses choose their skill here. SelfHeal is tried every 7 seconds from 7 seconds on;
        // SpawnPack fires once after 6.3 seconds and may chain itself.
        if(skillNum == 1)
        {
            InvokeRepeating("SelfHeal", 7, 7);
        }
        else if(skillNum >= 2)
        {
            Invoke("SpawnPack", 6.3f);
        }
    }
    void SpawnPack()
    {
        // First half of the summon: plays the skill animation and sets skillFlag so Update stops
        // moving, then SpawnPack2 spawns after skillActionDelay. A dead monster skips both.
        if (!dieFlag)
        {
            GetComponent<Animator>().SetTrigger("skill");
            Invoke("SpawnPack2", skillActionDelay);
            skillFlag = true;
        }
    }
    void SpawnPack2()
    {
        if (!dieFlag)
        {
            _battleM.monsterSummonSound.Play();
            // The pack prefab is a container whose children are monsters; they are initialised,
            // moved under the spawner, and the emptied container is destroyed.
            spawnObj = Instantiate(_battleM.spawnPackPrefabs[skillNum - 2]);
            spawnObj.transform.parent = transform;
            spawnObj.transform.localPosition = Vector3.zero;

            spawnObj.SetActive(true);

            for (int i = spawnObj.transform.childCount - 1; i >= 0; i--)
            {
                spawnObj.transform.GetChild(i).gameObject.SetActive(true);
                // Pack members get pack index skillNum - 2, which picks a regular monster's data,
                // not boss data.
                spawnObj.transform.GetChild(i).GetComponent<MonsterBasic>().InitMonster(_battleM, skillNum - 2);
            }

            //2,3,4같은것들 이동시키는스킬 //쇼쇼바, 몹1 스킬
            //의문의 보스스킬은 그냥 이동임
            if (skillNum == 3)
            {
                // Each summoned monster starts 6.3 units above its spot and tweens back down, with
                // random duration and delay so they arrive unevenly.
                for (int i = 0; i < spawnObj.transform.childCount; i++)
                {
                    spawnObj.transform.GetChild(i).Translate(0, 6.3f, 0);
                    iTween.MoveTo(spawnObj.transform.GetChild(i).gameObject,
                        iTween.Hash("y", spawnObj.transform.GetChild(i).position.y - 6.3f,
                        "time", Random.Range(0.23f, 2.63f),
                        "delay" , Random.Range(0.023f, 0.63f)));
                }
            }
            //5,6,7,8 같은것들 몬스터 소환스킬
            else if(skillNum > 3)
            {
                // Advancing skillNum makes the next SpawnPack use the next pack prefab; the
                // children above already got the old index. With 6 pack prefabs and skillNum 4,
                // packs 2, 3, 4 and 5 appear, and the chain stops once skillNum reaches 8.
                skillNum++;
                for (int i = 0; i < spawnObj.transform.childCount; i++)
                {
                    Vector3 targetScale = spawnObj.transform.GetChild(i).localScale;
                    // Children pop in from zero scale to their prefab scale.
                    spawnObj.transform.GetChild(i).localScale = Vector3.zero;
                    iTween.ScaleTo(spawnObj.transform.GetChild(i).gameObject, iTween.Hash("scale", targetScale
                    ,"time",0.23f,"delay",(Random.Range(0.23f, 0.63f))));
                }
                if (skillNum < _battleM.spawnPackPrefabs.Length + 2)
                {
                    // Next wave 9.3 seconds later, while pack prefabs remain.
                    Invoke("SpawnPack", 9.3f);
                }
            }
            // Moving the monsters under the spawner puts them in reach of SetStopSkill,
            // BattleDefeated, MonsterClear and the boss-death sweep. The loop runs backwards
            // because each reparent removes a child from spawnObj.
            for (int i = spawnObj.transform.childCount-1; i >= 0;i--)
            {
                spawnObj.transform.GetChild(i).parent = _battleM._monsterSp.transform;
            }
            Destroy(spawnObj);
        }
        // Cleared even when the monster died mid-skill, so the flag does not stay set.
        skillFlag = false;
    }

    void SelfHeal()
    { 
        // Starts a heal only while health is under half of max; otherwise this repeating call does
        // nothing until the next 7-second tick.
        if (health / maxHealth < 0.5f && !dieFlag)
        {
            GetComponent<Animator>().SetTrigger("skill");
            Invoke("SelfHeal2", skillActionDelay);
            skillFlag = true;
        }
    }

    void SelfHeal2()
    {
        //1번 몬스터일때 회복시키기
        if (!dieFlag)
        {
            _battleM.monsterHealSound.Play();
            // Heals 30% of max: with maxHealth 63 and health 30, health becomes 48.9 and the bar
            // scales to about 0.78. Health only falls between the check and this heal, so the
            // result stays under 80% of max.
            this.health += maxHealth * 0.3f;
            transform.GetChild(0).GetChild(0).localScale = new Vector3(health / maxHealth, 1f, 1f);
        }
        skillFlag = false;
    }


    public void InitMonster(BattleManager m_battle, int spawnMonsterPackNum)
    {
        // The pack index picks a monster id from spawnPackMonsterArray, whose data then goes
        // through the MonsterInform overload.
        MonsterInform m_monInform = m_battle._dM.myMonsterData.monsters[m_battle.spawnPackMonsterArray[spawnMonsterPackNum]];
        InitMonster(m_battle, m_monInform);
    }

    public void InitMonster(BattleManager m_battle, MonsterInform m_monInform)
    {
        // League is the hundred-stage block of the current stage: stages 1 to 100 give 0, 101 to
        // 200 give 1.
        int league_num = (m_battle._dM.myPlayerData.current_stage - 1) / 100;

        if(league_num <= 10)
        {
            LeagueInform m_league = m_battle._dM.myLeagueData.leagues[league_num];

            this.monsterNum = m_monInform.monsterNum;

            _battleM = m_battle;

            // Monsters walk straight down to y -17.8, keeping their spawn x and z.
            targetPos = new Vector3(transform.position.x, -17.8f, transform.position.z);

            // HP is the data value times the league multiplier plus a flat bonus chosen by the
            // monster's tier.
            this.health = this.maxHealth = m_monInform.health * m_league.multiply_HP + m_league.add_HP[(m_monInform.tier)];

            // Speed grows 5% per league: league 4 gives 1.2, and league 10 gives 1.5, the same
            // fixed value used past league 10.
            float league_range = 1 + 0.05f * league_num;

            // Units per second, since Update multiplies it by Time.deltaTime.
            speed = 0.091f * m_monInform.speed * league_range;
            // Gold is truncated to int twice, once after league scaling and once after the
            // battle's gold_rate.
            this.hasGold = (int)(m_monInform.gold * m_league.multiply_gold + m_league.add_gold);
            this.hasGold = (int)(this.hasGold * _battleM.gold_rate);

            this.jewel_rate += (_battleM.jewel_rate + m_league.add_jewel_percent);
        }
        else
        {
            // Past league 10 the last league row is reused, and HP and gold grow 50% per extra
            // league: stage 1250 gives league 12, extra 2, factor 2.0.
            league_num = league_num - 10;
            LeagueInform m_league = m_battle._dM.myLeagueData.leagues[10];

            this.monsterNum = m_monInform.monsterNum;

            _battleM = m_battle;

            targetPos = new Vector3(transform.position.x, -17.8f, transform.position.z);

            this.health = this.maxHealth = (m_monInform.health * m_league.multiply_HP + m_league.add_HP[(m_monInform.tier)]) * (1 + league_num * 0.5f);

            float league_range = 1.5f;

            speed = 0.091f * m_monInform.speed * league_range;
            this.hasGold = (int)((m_monInform.gold * m_league.multiply_gold + m_league.add_gold) * (1 + league_num * 0.5f));
            this.hasGold = (int)(this.hasGold * _battleM.gold_rate);

            // Jewel weight gains 1.5 per extra league, capped at 30; with extra 2 that adds 3.
            this.jewel_rate += (_battleM.jewel_rate + m_league.add_jewel_percent + Mathf.Min(league_num * 1.5f, 30f));
        }

       
    }



    /// <summary>
    /// Same league scaling as the MonsterInform overload, with boss HP rules, no league jewel
    /// bonus, and skill settings copied from the boss data.
    /// </summary>
    public void InitMonster(BattleManager m_battle, BossInform m_bossInform)
    {
        int league_num = (m_battle._dM.myPlayerData.current_stage - 1) / 100;
        Debug.Log("league_num" + league_num);

        if(league_num <= 10)
        {
            LeagueInform m_league = m_battle._dM.myLeagueData.leagues[league_num];
            // The 300 offset keeps boss ids apart from regular ids; the spawner uses the same
            // offset to pick the boss prefab.
            this.monsterNum = m_bossInform.monsterNum + 300;

            _battleM = m_battle;

            targetPos = new Vector3(transform.position.x, -17.8f, transform.position.z);

            // Ids 310 and 315 take the tier 1 and tier 3 regular HP bonus instead of add_boss_HP.
            if(monsterNum == 310)
            {
                this.health = this.maxHealth = m_bossInform.health * m_league.multiply_HP + m_league.add_HP[1];
            }
            else if (monsterNum == 315)
            {
                this.health = this.maxHealth = m_bossInform.health * m_league.multiply_HP + m_league.add_HP[3];
            }
            else
            {
                this.health = this.maxHealth = m_bossInform.health * m_league.multiply_HP + m_league.add_boss_HP;
            }

            float league_range = 1 + 0.05f * league_num;

            speed = 0.091f * m_bossInform.speed * league_range;
            this.hasGold = (int)(m_bossInform.gold * m_league.multiply_gold + m_league.add_gold);
            this.hasGold = (int)(this.hasGold * _battleM.gold_rate);
            this.jewel_rate += _battleM.jewel_rate;

            // Only bosses get their skill from data; other monsters keep the prefab's skillNum and
            // skillActionDelay.
            this.skillNum = m_bossInform.skillNum;
            this.skillActionDelay = m_bossInform.skillActionDelay;
        }
        else
        {
            league_num = league_num - 10;
            LeagueInform m_league = m_battle._dM.myLeagueData.leagues[10];
            this.monsterNum = m_bossInform.monsterNum + 300;

            _battleM = m_battle;

            targetPos = new Vector3(transform.position.x, -17.8f, transform.position.z);

            if (monsterNum == 310)
            {
                this.health = this.maxHealth = (m_bossInform.health * m_league.multiply_HP + m_league.add_HP[1])*(1 + league_num * 0.5f);
            }
            else if (monsterNum == 315)
            {
                this.health = this.maxHealth = (m_bossInform.health * m_league.multiply_HP + m_league.add_HP[3]) * (1 + league_num * 0.5f);
            }
            else
            {
                this.health = this.maxHealth = (m_bossInform.health * m_league.multiply_HP + m_league.add_boss_HP) * (1 + league_num * 0.5f);
            }
            float league_range = 1.5f;

            speed = 0.091f * m_bossInform.speed * league_range;
            this.hasGold = (int)((m_bossInform.gold * m_league.multiply_gold + m_league.add_gold)*(1 + league_num * 0.5f));
            this.hasGold = (int)(this.hasGold * _battleM.gold_rate);
            this.jewel_rate += _battleM.jewel_rate;

            this.skillNum = m_bossInform.skillNum;
            this.skillActionDelay = m_bossInform.skillActionDelay;
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        // Dead or finished monsters neither move nor tick their status timers.
        if(dieFlag)
        {
            return;
        }
        else if (battleEndFlag)
        {
            return;
        }
        else
        {
            // Status timers run before the stop check below, so slow, poison and bleed keep
            // counting down while a skill or a stop freezes movement.
            if (slowFlag == true)
            {
                slowTimer -= Time.deltaTime;

                if (slowTimer <= 0)
                {
                    slowAmount = 1;
                    slowFlag = false;
                    Destroy(slowEffect);
                    slowEffect = null;
                }
            }
            if (poisonFlag == true)
            {
                prevFrametime = poisonTimer;
                poisonTimer -= Time.deltaTime;

                // One tick each time the timer crosses a whole number, including 0: a 3.5-second
                // poison ticks as it passes 3, 2, 1 and 0, four ticks. A frame long enough to
                // cross two whole numbers still deals one tick.
                if (Mathf.Floor(prevFrametime) > Mathf.Floor(poisonTimer))
                {
                    // This can call Die; the bleed tick below then returns at once inside
                    // UnderAttack because dieFlag is set.
                    UnderAttack(poisonDamage);
                }

                if (poisonTimer <= 0)
                {
                    poisonFlag = false;
                    Destroy(poisonEffect);
                    poisonEffect = null;
                }
            }
            if (bleedFlag == true)
            {
                prevFrametime = bleedTimer;
                bleedTimer -= Time.deltaTime;

                // Same whole-number tick rule as poison.
                if (Mathf.Floor(prevFrametime) > Mathf.Floor(bleedTimer))
                {
                    UnderAttack(bleedDamage);
                }

                if (bleedTimer <= 0)
                {
                    bleedFlag = false;
                    Destroy(bleedEffect);
                    bleedEffect = null;
                }
            }  
            if(criticalFlag)
            {
                criticalTimer -= Time.deltaTime;

                if (criticalTimer <= 0)
                {
                    criticalFlag = false;
                    Destroy(criticalEffect);
                    criticalEffect = null;
                }
            }

            if (absolutelystopFlag || skillFlag)
            {
                return;
            }

            if (slowFlag)
            {
                movePos = Vector3.MoveTowards(transform.position, targetPos, speed * slowAmount * Time.deltaTime);
            }
            else
            {
                movePos = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
            }

            // Depth follows height, z = y * 0.1, so monsters lower on screen get smaller z; the
            // spawner sets z the same way.
            movePos.z = movePos.y * 0.1f;
            transform.position = movePos;
        }
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Reaching an object tagged CastleWall ends this monster through AttackCastle.
        if (collision.transform.tag == "CastleWall")
        {
            AttackCastle();
        }
    }
    public void UnderAttack(int Damage)
    {
        // Ignored once dead. Child 0 holds the health bar and stays hidden until the first hit;
        // its own child 0 is scaled on x to health / maxHealth, so 21 damage to a full 63-HP
        // monster leaves 42 and a bar of about 0.67.
        if(dieFlag)
        {
            return;
        }
        if(!transform.GetChild(0).gameObject.activeSelf)
        {

            transform.GetChild(0).gameObject.SetActive(true);
        }
        GetComponent<Animator>().SetTrigger("hit");
        this.health -= Damage;
        //무른 데미지에 따른 체력
        transform.GetChild(0).GetChild(0).localScale = new Vector3(health / maxHealth, 1f, 1f);

        // Health can drop below zero; Die guards against a second call.
        if (health <= 0)
        {
            Die();
        }
    }
    public void SetPoison(int damage_per_sec, float poisonTime)
    {
        // Reapplying replaces damage and remaining time rather than stacking, and reuses the
        // existing effect object.
        poisonDamage = damage_per_sec;
        poisonTimer = poisonTime;
        poisonFlag = true;

        if (poisonEffect == null)
        {
            poisonEffect = Instantiate(_battleM.poisonEffectPrefab);
            poisonEffect.transform.parent = transform;
            poisonEffect.transform.localPosition = Vector3.zero;
        }
    }
    public void SetBleed(int damage_per_sec, float bleedTime)
    {
        // Same refresh rule as SetPoison: the latest damage and duration win.
        bleedDamage = damage_per_sec;
        bleedTimer = bleedTime;
        bleedFlag = true;
        if(bleedEffect == null)
        {
            bleedEffect = Instantiate(_battleM.bleedEffectPrefab);
            bleedEffect.transform.parent = transform;
            bleedEffect.transform.localPosition = Vector3.zero;
        }
    }
    public void SetSlow(float target_slowAmount, float slowTime)
    {
        // Bosses move at 70% speed and other monsters at 60%, for slowTime seconds counted down in
        // Update.
        slowTimer = slowTime;
        if (BossFlag)
        {
            this.slowAmount = 0.7f;
        }
        else
        {
            this.slowAmount = 0.6f;
        }
        slowFlag = true;
        if (slowEffect == null)
        {
            slowEffect = Instantiate(_battleM.slowEffectPrefab);
            slowEffect.transform.parent = transform;
            slowEffect.transform.localPosition = Vector3.zero;
        }
    }
    public void SetExplosion(float area_damage, int grade)
    {
        // Shows a visual (prefab 2 for grade 1, the base prefab otherwise) and adds an AreaAttack
        // child carrying damage and critical rate.
        if (grade == 1)
        {
            GameObject EE2 = Instantiate(_battleM.explosionEffectPrefab2);
            EE2.transform.parent = transform;
            EE2.transform.localPosition = Vector3.zero;
        }
        else
        {
            GameObject EE = Instantiate(_battleM.explosionEffectPrefab);
            EE.transform.parent = transform;
            EE.transform.localPosition = Vector3.zero;
        }

        // Critical rate is 3 plus 0.6 per point of passiveSkill[1], truncated, plus 15 with 12 or
        // more treasures, plus 150 while the battle's critical flag is on: passive 10 with 12
        // treasures gives 3 + 6 + 15 = 24.
        int crt_rate = 3 + (int)(_battleM._dM.myPlayerData.passiveSkill[1] * 0.6f);
        crt_rate += MainManager.treasure_cnt >= 12 ? 15 : 0;

        if ( _battleM.criticalFlag)
        {
            crt_rate += 150;
        }

        GameObject areaObj = Instantiate(_battleM.areaAttackPrefab);
        areaObj.transform.parent = transform;
        areaObj.transform.localPosition = Vector3.zero;
        // Damage is truncated to int.
        areaObj.GetComponent<AreaAttack>().area_damage = (int)area_damage;
        areaObj.GetComponent<AreaAttack>().criticalRate = crt_rate;
    }
    public void SetSlowExplosion(float target_slowAmount, float slowTime)
    {
        // Ice explosion: the AreaAttack switches to area_mode 1 and carries slow settings in place
        // of damage, with the same critical rate formula as SetExplosion.
        GameObject iceEE = Instantiate(_battleM.iceExplosionEffectPrefab);
        iceEE.transform.parent = transform;
        iceEE.transform.localPosition = Vector3.zero;

        int crt_rate = 3 + (int)(_battleM._dM.myPlayerData.passiveSkill[1] * 0.6f);
        crt_rate += MainManager.treasure_cnt >= 12 ? 15 : 0;

        if (_battleM.criticalFlag)
        {
            crt_rate += 150;
        }
        
        if (BossFlag)
        {
            // Bosses get 0.8 here whatever amount was passed in.
            target_slowAmount = 0.8f;
        }

        GameObject areaObj = Instantiate(_battleM.areaAttackPrefab);
        areaObj.transform.parent = transform;
        areaObj.transform.localPosition = Vector3.zero;
        areaObj.GetComponent<AreaAttack>().area_mode = 1;
        areaObj.GetComponent<AreaAttack>().slow_time = slowTime;
        areaObj.GetComponent<AreaAttack>().slow_amount = target_slowAmount;
        areaObj.GetComponent<AreaAttack>().criticalRate = crt_rate;
    }
    public void SetGhostExplosion(float area_damage)
    {
        // Same damage area as SetExplosion, but with the collider radius widened to 2.63.
        GameObject ghostEE = Instantiate(_battleM.ghostExplosionEffectPrefab);
        ghostEE.transform.parent = transform;
        ghostEE.transform.localPosition = Vector3.zero;

        int crt_rate = 3 + (int)(_battleM._dM.myPlayerData.passiveSkill[1] * 0.6f);
        crt_rate += MainManager.treasure_cnt >= 12 ? 15 : 0;

        if (_battleM.criticalFlag)
        {
            crt_rate += 150;
        }

        GameObject areaObj = Instantiate(_battleM.areaAttackPrefab);
        areaObj.transform.parent = transform;
        areaObj.transform.localPosition = Vector3.zero;
        areaObj.GetComponent<CircleCollider2D>().radius = 2.63f;
        areaObj.GetComponent<AreaAttack>().area_damage = (int)area_damage;
        areaObj.GetComponent<AreaAttack>().criticalRate = crt_rate;
    }
    public void SetCritical(float criticalTime)
    {
        // Refreshes the timer and shows one critical effect; unlike the other status setters it
        // does nothing on a dead monster.
        if (dieFlag)
        {
            return;
        }
        criticalTimer = criticalTime;
        criticalFlag = true;
        if (criticalEffect == null)
        {
            criticalEffect = Instantiate(_battleM.criticalEffectPrefab);
            criticalEffect.transform.parent = transform;
            criticalEffect.transform.localPosition = Vector3.zero;
        }
    }
    public void SetThirtyPercent()
    {
        // Only places a prefab instance on the monster; Die destroys it along with the other
        // children.
        GameObject EE2 = Instantiate(_battleM.thirtyPercentPrefab);
        EE2.transform.parent = transform;
        EE2.transform.localPosition = Vector3.zero;
    }
    public void SetDrainMP()
    {
        GameObject EE2 = Instantiate(_battleM.drainMPPrefab);
        EE2.transform.parent = transform;
        EE2.transform.localPosition = Vector3.zero;
    }
    public void SetDrainHP()
    {
        GameObject EE2 = Instantiate(_battleM.drainHPPrefab);
        EE2.transform.parent = transform;
        EE2.transform.localPosition = Vector3.zero;
    }
    public void DieTimerOn()
    {
        // Silent removal: marks the monster dead so Update and UnderAttack stop, then destroys it
        // after 1.36 seconds, with no reward, no death count and no samurai release.
        dieFlag = true;
        Invoke("DestroyMe", 1.36f);
    }

    public void Die()
    {
        // The dieFlag check makes this run once per monster. Reparenting to the BattleManager
        // first takes the monster out of its current parent, so sweeps over the spawner's children
        // skip it.
        if (dieFlag)
        {
            return;
        }
        transform.parent = _battleM.transform;
        
        GetComponent<Animator>().SetBool("isDie", true);
        this.transform.GetChild(0).gameObject.SetActive(false);
        // Disabling the collider stops further hits and castle triggers while the death animation
        // plays.
        this.GetComponent<PolygonCollider2D>().enabled = false;
        dieFlag = true;
        for (int i = 0; i < mySamuraiList.Count; i++)
        {
            mySamuraiList[i].HeisDie();
        }

        mySamuraiList.Clear();

        transform.parent = _battleM.transform;
            //골드텍스트 생성 및 이동
        GameObject go = Instantiate(_battleM.coinTextPrefab);
        Vector3 cPosition = transform.position;
        cPosition.z = 0f;
        go.transform.position = cPosition;
        // The jewel chance is jewel_rate in 600, so a weight of 6 gives 1%. A jewel replaces the
        // gold, never both.
        if (Random.Range(0, 600f) < this.jewel_rate)
        {
            go.GetComponent<CoinText>().InitCoin(1, true,_battleM.mainManager);
            _battleM.AddJewel(1);
        }
        else
        {
            go.GetComponent<CoinText>().InitCoin(this.hasGold, false, _battleM.mainManager);
            _battleM.AddGold(this.hasGold);
        }

        if(BossFlag)
        {
            // Killing any boss other than 310, 315 or 318 wins the battle: spawning stops and
            // every monster still under the spawner dies and pays out. The loop runs backwards
            // because each Die moves its monster out of the spawner.
            if (monsterNum != 310 && monsterNum != 315 && monsterNum != 318)
            {
                //대기열에 있는 몬스터 제거
                _battleM._monsterSp.AllStopSpawnCoroutine();
                _battleM._monsterSp.spawningPool = false;
                _battleM.VictoryBattle();
                for (int i = _battleM._monsterSp.transform.childCount - 1; i >= 0; i--)
                {
                    _battleM._monsterSp.transform.GetChild(i).GetComponent<MonsterBasic>().Die();
                }
            }
        }

        // Every real death is counted with its id; the spawner reports the end of spawning
        // separately with -1.
        _battleM.CountDieMonster(monsterNum);

        if (criticalEffect != null)
        {
            Destroy(criticalEffect);
            criticalEffect = null;
        }

        // Removes every child, health bar and status effects included, before the body itself is
        // destroyed.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        // Ids 316, 318 and 319 stay 3.63 seconds before removal, others 2.36 seconds.
        if(monsterNum == 318 || monsterNum == 316 || monsterNum == 319)
        {
            Invoke("DestroyMe", 3.63f);
        }
        else
        {
            Invoke("DestroyMe", 2.36f);
        }
        
    }

    void DestroyMe()
    {
        Destroy(this.gameObject);
    }

    public void AttackCastle()
    {
        // Reparenting first removes the monster from the spawner's children at once, since Destroy
        // only takes effect at frame end. Bosses call CastleUnderAttack with 2 and others with 0;
        // no gold and no death count are given.
        transform.parent = _battleM.transform;

        if (BossFlag)
        {
            _battleM.CastleUnderAttack(2);
        }
        else
        {
            _battleM.CastleUnderAttack(0);
        }

        for (int i = 0; i < mySamuraiList.Count; i++)
        {
            mySamuraiList[i].HeisDie();
        }
        mySamuraiList.Clear();
        Destroy(this.gameObject);
    }

    public void addMySamurai(SamuraiManager target_samurai)
    {
        // The linear scan keeps each samurai listed at most once.
        for(int i = 0; i < mySamuraiList.Count; i++)
        {
            if(mySamuraiList[i] == target_samurai)
            {
                return;
            }
        }
        mySamuraiList.Add(target_samurai);
    }
}
