/*
 * Brings scene objects and unlocks into line with the player's highest reached stage.
 * checkEventState compares myPlayerData.stage with the stage of fixed event entries (1, 3, 9, 10,
 * 15 and 16) to switch objects and pandaFlag. It then scans every event to move locked shurikens
 * and active skills from -1 to 0. It needs LoadJson to have filled myEventData with at least 17
 * entries.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{
    public DataManager _dM;
    public GameObject dangniObj;
    public GameObject kkyakkyuObj;
    public GameObject samuraiObj;
    public GameObject goldgooseObj;
    public GameObject recycleLandObj;
    public GameObject recycleBtnObj;
    public GameObject recycleGrandpaObj;
    public GameObject recycleWardObj;
    public bool pandaFlag;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void checkEventState()
    {
        int current_stage = _dM.myPlayerData.stage;
        EventInform[] events = _dM.myEventData.events;
        
        // A feature opens only once the stage is strictly beyond the event's stage; for example,
        // an event at stage 4 opens at stage 5. The achievement fires only when the object
        // switches from inactive to active, so repeated calls don't count it again.
        if (current_stage > events[1].stage)
        {
            if(!dangniObj.activeSelf)
            {
                _dM.AddAchieve(0);

                dangniObj.SetActive(true);
            }
        }
        else
        {
            dangniObj.SetActive(false);
        }

        if (current_stage > events[3].stage)
        {
            if(!kkyakkyuObj.activeSelf)
            {
                _dM.AddAchieve(1);
                kkyakkyuObj.SetActive(true);
            }
        }
        else
        {
            kkyakkyuObj.SetActive(false);
        }

        if (current_stage > events[9].stage)
        {
            pandaFlag = true;
        }
        else
        {
            pandaFlag = false;
        }

        if (current_stage > events[10].stage)
        {
            if(!samuraiObj.activeSelf)
            {
                //사무라이에게 강타 스킬부여.
                if(_dM.myPlayerData.samuraiSkill[2] == 0)
                {
                    _dM.myPlayerData.samuraiSkill[2]=1;
                }
                _dM.AddAchieve(6);
                samuraiObj.SetActive(true);
            }
        }
        else
        {
            samuraiObj.SetActive(false);
        }

        if(current_stage > events[15].stage)
        {
            goldgooseObj.SetActive(true);
        }
        else
        {
            goldgooseObj.SetActive(false);
        }
        
        if(current_stage > events[16].stage)
        {
            recycleGrandpaObj.SetActive(true);
            recycleWardObj.SetActive(false);
        }
        else
        {
            recycleGrandpaObj.SetActive(false);
            recycleWardObj.SetActive(true);
        }


        for(int i=0;i<events.Length;i++)
        {
            // An id of -1 or above 100 is skipped, and ids 0 to 5 fall through both branches.
            if(events[i].event_result_img_id<=100 && events[i].event_result_img_id!=-1)
            {
                //새로운 컨텐츠 열리는것.
                //6~22까지는 수리검 신규컨텐츠.
                if(events[i].event_result_img_id >5 && events[i].event_result_img_id <23)
                {
                    //수리검이 이벤트 개방일지 체크
                    if(current_stage > events[i].stage)
                    {
                        //다른 수리검과는 인덱스가 3이 차이남.
                        int shurikenNum = events[i].event_result_img_id -3;

                        if(_dM.myPlayerData.shurikenLevel[shurikenNum] == -1)
                        {
                            //-1이면
                            _dM.myPlayerData.shurikenLevel[shurikenNum] =0;
                        }
                        //이미 해금한 놈들이면 패스~
                    }
                }
                else if(events[i].event_result_img_id >22)
                {
                    if(current_stage > events[i].stage)
                    {
                        // For example, id 25 opens activeSkill[5]. Only -1 becomes 0, so skills
                        // already unlocked or levelled keep their value.
                        int activekillNum = events[i].event_result_img_id - 20;
                        if(_dM.myPlayerData.activeSkill[activekillNum] == -1)
                        {
                            _dM.myPlayerData.activeSkill[activekillNum] = 0;
                        }
                    }
                }
            }
        }
    }
}
