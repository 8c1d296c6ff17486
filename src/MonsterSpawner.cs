/*
 * Spawns a stage's monsters: SpawnStart launches one coroutine per spawn entry, and each coroutine
 * places its monsters over time and initialises them from monster or boss data, where ids of 300
 * and up mean bosses. spawningPoolCnt counts monsters still to spawn, so a finishing coroutine can
 * report the end to BattleManager. The other methods reach the spawned monsters through this
 * object's children to freeze, end or clear them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonsterSpawner : MonoBehaviour
{
    public DataManager _dM;
    public BattleManager _battleM;
    public GameObject[] monsterPrefabs;
    public GameObject[] bossPrefabs;
    public StageSpawnInform[] stageSpawns;
    public Transform monsterPTr;
    public Vector3 spawnLocalPoint;
    public float spawnLeftX, spawnRightX, zPos;

    Vector3 spawnPos;
    /// <summary>
    /// True from SpawnStart until spawning ends or a boss kill stops it; the end report fires only
    /// while it is still true.
    /// </summary>
    public bool spawningPool;
    public int spawningPoolCnt; int coroutiuneCnt;

    /// <summary>
    /// Kept so a boss kill or a defeat can stop every spawn coroutine at once.
    /// </summary>
    List<Coroutine> myRunningCoroutineList = new List<Coroutine>();

    void Start()
    {

    }

    void Update()
    {

    }

    public void AllStopSpawnCoroutine()
    {
        for(int i = 0; i < myRunningCoroutineList.Count; i++)
        {
            StopCoroutine(myRunningCoroutineList[i]);
        }
    }

    public void SetStopSkill(bool onFlag)
    {
        // Freezes or releases movement of every active monster under the spawner; their status
        // timers keep running.
        MonsterBasic[] mbs = GetComponentsInChildren<MonsterBasic>();
        foreach(MonsterBasic mb in mbs)
        {
            mb.absolutelystopFlag = onFlag;
        }
    }
    public void BattleDefeated()
    {
        // battleEndFlag makes each monster's Update return at once, halting movement and status
        // timers; spawning stops too.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<MonsterBasic>().battleEndFlag = true;
        }
        AllStopSpawnCoroutine();
    }
    public void MonsterClear()
    {
        // Removes monsters through DieTimerOn, so none of them pays gold or counts as killed.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<MonsterBasic>().DieTimerOn();
        }

    }
    public int SpawnStart(int stageNum)
    {
        // Returns the stage's total monster count, summed from each entry's spawnCount;
        // spawningPoolCnt starts at the same number.
        int counter = 0;
        coroutiuneCnt = 0;

        spawnLocalPoint.z = zPos;

        spawningPool = true;
        spawningPoolCnt = 0;
        for (int i = 0; i < stageSpawns[stageNum].monsterSpawns.Length; i++)
        {
            int coroutinNum = i;
            Coroutine myRunningCoroutine = StartCoroutine(spawnMonsterCoroutine(stageSpawns[stageNum].monsterSpawns[coroutinNum], coroutinNum));
            myRunningCoroutineList.Add(myRunningCoroutine);
            counter += stageSpawns[stageNum].monsterSpawns[coroutinNum].spawnCount;
        }
        spawningPoolCnt += counter;
        return counter;
    }

    IEnumerator spawnMonsterCoroutine(MonsterSpawnInform msInform, int myCoroutineNum)
    {
        
        for (int i = 0; i < msInform.spawnCount; i++)
        {
            if (i == 0)
            {
                // The first monster waits startTime; later ones wait only the interval after the
                // previous spawn.
                yield return new WaitForSeconds((msInform.startTime));
            }


            GameObject go = Instantiate(msInform.monsterNum < 300 ? monsterPrefabs[msInform.monsterNum] : bossPrefabs[msInform.monsterNum - 300]);
            go.transform.parent = monsterPTr;
            // Half of regular monsters face the other way: the body turns 180 degrees about y, and
            // child 0 is mirrored in x, set to z 20 and turned back 180 degrees so its net
            // rotation is zero.
            if(Random.Range(0,100) < 50 && msInform.monsterNum < 300)
            {
                go.transform.localEulerAngles = new Vector3(0, 180, 0);
                go.transform.GetChild(0).localPosition = new Vector3(-go.transform.GetChild(0).localPosition.x, go.transform.GetChild(0).localPosition.y, 20);
                go.transform.GetChild(0).localEulerAngles = new Vector3(0, 180, 0);
            }
            if (msInform.randomXFlag)
            {
                

                // spawnLocalPoint is shared by all coroutines; its z was set from zPos in
                // SpawnStart.
                spawnLocalPoint.x = Random.Range(spawnLeftX , spawnRightX);
            }
            else
            {
                spawnLocalPoint.x = msInform.startXPos;
            }
            go.transform.localPosition = spawnLocalPoint;

            spawnPos = go.transform.position;
            // Same depth rule as MonsterBasic's movement, z = y * 0.1.
            spawnPos.z = spawnPos.y * 0.1f;
            go.transform.position = spawnPos;


            if (msInform.monsterNum < 300)
            {
                go.GetComponent<MonsterBasic>().InitMonster(_battleM, _dM.myMonsterData.monsters[msInform.monsterNum]);
            }
            else
            {
                go.GetComponent<MonsterBasic>().InitMonster(_battleM, _dM.myBossData.bosses[msInform.monsterNum - 300]);
            }
            
            spawningPoolCnt--;


            int league_num = (_dM.myPlayerData.current_stage - 1) / 100;
            // Intervals shrink 3% per league, down to 70%: league 5 waits 0.85 of the interval,
            // league 10 and above wait 0.7.
            float interval_low_rate = Mathf.Clamp(1.0f - 0.03f * league_num, 0.7f, 1.0f);
            yield return new WaitForSeconds((msInform.interval * interval_low_rate));
        }

        // Only the first coroutine that finds the count at zero or below signals the end of spawning,
        // through CountDieMonster(-1), which counts no kill.
        if (spawningPool && spawningPoolCnt <= 0)
        {
            Debug.Log("SpawnEnd");
           
            spawningPool = false;
            _battleM.CountDieMonster(-1);
        }
    }

}
