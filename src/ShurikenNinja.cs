using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ninjas on the castle wall, one per placement slot. While a battle runs each placed ninja
/// throws its slot's shuriken at the monster nearest the wall; the thrown shurikens fly straight
/// and are moved and tested against the monsters here.
/// </summary>
public class ShurikenNinja : MonoBehaviour
{
    public DataManager _dM;
    public MainManager _mainM;
    public BattleManager _bM;

    /// <summary>
    /// One per placed_shuriken slot; a shuriken is thrown from its ninja's position.
    /// </summary>
    public GameObject[] ninjaObjs;
    public GameObject shurikenPrefab;
    public Transform shuriken_parent_tr;

    public float shurikenSpeed = 20f;
    /// <summary>
    /// A shuriken hits a monster whose position is within this distance (x and y only).
    /// </summary>
    public float hitRange = 1f;
    /// <summary>
    /// A shuriken that has flown this far without using up its durability is removed.
    /// </summary>
    public float flyRange = 40f;

    /// <summary>
    /// Set and cleared by BattleManager's fast skill: every ninja throws twice as often.
    /// </summary>
    public bool fastflag = false;

    bool battleFlag = false;
    float[] throwTimers;

    class Flight
    {
        public Transform tr;
        public Vector3 dir;
        public int shurikenNum;
        public float flown;
        public List<MonsterBasic> hitList = new List<MonsterBasic>();
    }
    List<Flight> flights = new List<Flight>();

    /// <summary>
    /// Every living monster tagged Monster_small, the tag AreaAttack and the lightning skill test.
    /// </summary>
    public static List<MonsterBasic> FindMonsters()
    {
        List<MonsterBasic> monsters = new List<MonsterBasic>();
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Monster_small"))
        {
            MonsterBasic mb = go.GetComponent<MonsterBasic>();
            if (!mb.dieFlag)
            {
                monsters.Add(mb);
            }
        }
        return monsters;
    }

    /// <summary>
    /// Monsters march down to the wall, so the nearest is the lowest one.
    /// </summary>
    public static MonsterBasic NearestMonster(List<MonsterBasic> m_monsters)
    {
        MonsterBasic nearest = null;
        foreach (MonsterBasic mb in m_monsters)
        {
            if (nearest == null || mb.transform.position.y < nearest.transform.position.y)
            {
                nearest = mb;
            }
        }
        return nearest;
    }

    public static float Distance2D(Vector3 m_a, Vector3 m_b)
    {
        float dx = m_a.x - m_b.x;
        float dy = m_a.y - m_b.y;
        return Mathf.Sqrt(dx * dx + dy * dy);
    }

    public void setPlaceNinja()
    {
        for (int i = 0; i < ninjaObjs.Length; i++)
        {
            ninjaObjs[i].SetActive(_dM.myPlayerData.placed_shuriken[i] >= 0);
        }
    }

    public void BattleStart()
    {
        throwTimers = new float[ninjaObjs.Length];
        battleFlag = true;
    }

    /// <summary>
    /// Called from several places, also twice in a row.
    /// </summary>
    public void BattleEnd()
    {
        battleFlag = false;
        for (int i = shuriken_parent_tr.childCount - 1; i >= 0; i--)
        {
            Destroy(shuriken_parent_tr.GetChild(i).gameObject);
        }
        flights.Clear();
    }

    void Update()
    {
        if (!battleFlag)
        {
            return;
        }
        List<MonsterBasic> monsters = FindMonsters();
        ThrowShurikens(NearestMonster(monsters));
        MoveShurikens(monsters);
    }

    void ThrowShurikens(MonsterBasic m_target)
    {
        int[] placed = _dM.myPlayerData.placed_shuriken;
        for (int i = 0; i < ninjaObjs.Length; i++)
        {
            if (placed[i] < 0)
            {
                continue;
            }
            throwTimers[i] -= Time.deltaTime * (fastflag ? 2f : 1f);
            if (throwTimers[i] > 0 || m_target == null)
            {
                continue;
            }
            throwTimers[i] = _dM.myShurikenData.shurikens[placed[i]].rate_time;

            GameObject go = Instantiate(shurikenPrefab);
            go.transform.parent = shuriken_parent_tr;
            go.transform.position = ninjaObjs[i].transform.position;
            Vector3 dir = m_target.transform.position - go.transform.position;
            dir.z = 0;
            Flight flight = new Flight();
            flight.tr = go.transform;
            flight.dir = dir / Distance2D(m_target.transform.position, go.transform.position);
            flight.shurikenNum = placed[i];
            flights.Add(flight);
        }
    }

    /// <summary>
    /// A shuriken hits each monster it meets once, up to its row's durability of them.
    /// </summary>
    void MoveShurikens(List<MonsterBasic> m_monsters)
    {
        for (int k = flights.Count - 1; k >= 0; k--)
        {
            Flight flight = flights[k];
            // BattleManager.DefeatBattle destroys the shurikens itself.
            if (flight.tr == null)
            {
                flights.RemoveAt(k);
                continue;
            }
            flight.tr.position += flight.dir * shurikenSpeed * Time.deltaTime;
            flight.flown += shurikenSpeed * Time.deltaTime;
            int durability = _dM.myShurikenData.shurikens[flight.shurikenNum].durability;
            foreach (MonsterBasic mb in m_monsters)
            {
                if (flight.hitList.Count >= durability)
                {
                    break;
                }
                if (mb.dieFlag || flight.hitList.Contains(mb) || Distance2D(flight.tr.position, mb.transform.position) > hitRange)
                {
                    continue;
                }
                flight.hitList.Add(mb);
                HitMonster(flight.shurikenNum, mb);
                // The hit may have won the battle, and BattleEnd has cleared the flights.
                if (!battleFlag)
                {
                    return;
                }
            }
            if (flight.hitList.Count >= durability || flight.flown > flyRange)
            {
                Destroy(flight.tr.gameObject);
                flights.RemoveAt(k);
            }
        }
    }

    /// <summary>
    /// special_num → effect, value v = special_f + lvup_special_f × (level − 1), with level − 1
    /// capped at 100 for 9 and 10 as shurikenInform shows:
    ///  0 damage alone
    ///  1 poison: v damage a second for 3 s (SetPoison)
    ///  2 bleed: v damage a second for 3 s (SetBleed)
    ///  3 slow: slowed for v s (SetSlow)
    ///  4 explosion: v damage to every small monster in the blast; the row's grade 1 has the second
    ///    blast effect (SetExplosion)
    ///  5 ice explosion: every small monster in the blast slowed for v s (SetSlowExplosion)
    ///  6 ghost explosion: v damage in a wider blast (SetGhostExplosion)
    ///  7 critical mark for v s, which raises the lightning skill's critical rate (SetCritical)
    ///  8 v % chance that the hit also takes 30 % of the monster's health (SetThirtyPercent)
    ///  9 drain mana: v % of max mana back (SetDrainMP, MainManager.AddMana)
    /// 10 drain life: v % of the castle's durability back (SetDrainHP, MainManager.AddCastleHP)
    /// </summary>
    void HitMonster(int m_shurikenNum, MonsterBasic m_monster)
    {
        Shuriken shuriken = _dM.myShurikenData.shurikens[m_shurikenNum];
        int level = _dM.myPlayerData.shurikenLevel[m_shurikenNum];
        int[] passiveSkillArr = _dM.myPlayerData.passiveSkill;

        // The attack bonus the all-stat panel prints: passiveSkill[0] + 1 %, 10 % more from 6
        // treasures.
        int attPer = passiveSkillArr[0] + 1 + (MainManager.treasure_cnt >= 6 ? 10 : 0);
        int damage = (int)((shuriken.damage + shuriken.lvup_damage * (level - 1)) * (100 + attPer) * 0.01f);

        // Out of 300, the rate MonsterBasic's explosions use.
        int crt_rate = 3 + (int)(passiveSkillArr[1] * 0.6f);
        crt_rate += MainManager.treasure_cnt >= 12 ? 15 : 0;
        if (_bM.criticalFlag)
        {
            crt_rate += 150;
        }
        bool critical = Random.Range(0, 300) < crt_rate;
        if (critical)
        {
            damage *= 2;
        }

        int special_num = shuriken.special_num;
        int grow = (special_num == 9 || special_num == 10) ? Mathf.Min(level - 1, 100) : level - 1;
        float value = shuriken.special_f + shuriken.lvup_special_f * grow;
        switch (special_num)
        {
            case 1:
                m_monster.SetPoison((int)value, 3f);
                break;
            case 2:
                m_monster.SetBleed((int)value, 3f);
                break;
            case 3:
                m_monster.SetSlow(0.6f, value);
                break;
            case 4:
                m_monster.SetExplosion(value, shuriken.grade);
                break;
            case 5:
                m_monster.SetSlowExplosion(0.6f, value);
                break;
            case 6:
                m_monster.SetGhostExplosion(value);
                break;
            case 7:
                m_monster.SetCritical(value);
                break;
            case 8:
                if (Random.Range(0, 100f) < value)
                {
                    damage += (int)(m_monster.health * 0.3f);
                    m_monster.SetThirtyPercent();
                }
                break;
            case 9:
                m_monster.SetDrainMP();
                _mainM.AddMana(value);
                break;
            case 10:
                m_monster.SetDrainHP();
                _mainM.AddCastleHP(value);
                break;
        }

        HitWithNumber(critical ? _bM.cdmgPrefab : _bM.dmgPrefab, m_monster, damage);
    }

    /// <summary>
    /// Damages the monster and shows the number m_dmgPrefab makes in front of it, as BattleManager
    /// draws the lightning's number.
    /// </summary>
    public static void HitWithNumber(GameObject m_dmgPrefab, MonsterBasic m_monster, int m_damage)
    {
        GameObject d = Instantiate(m_dmgPrefab);
        d.GetComponent<Damage>().dmgAmount = m_damage;
        Vector3 hPos = m_monster.transform.position;
        hPos.z = -30;
        d.transform.position = hPos;
        m_monster.UnderAttack(m_damage);
    }
}
