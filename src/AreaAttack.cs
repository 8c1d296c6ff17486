/*
 * A short-lived area hit that damages or slows small monsters entering its trigger, then removes
 * itself 0.1 s after Start. Each damage hit spawns a floating number halfway between the area and
 * the monster.
 */
using UnityEngine;

public class AreaAttack : MonoBehaviour
{
    public GameObject dmgPrefab;
    public GameObject cdmgPrefab;

    public int area_damage;
    public int area_mode;// 0 : 데미지공격 1: 슬로우
    public float slow_time;
    public float slow_amount;
    public int criticalRate;
    // Use this for initialization
    void Start()
    {
        // Only monsters that overlap the trigger within this 0.1 s window are hit.
        Invoke("DestroyMe", 0.1f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform.tag == "Monster_small")
        {
            if (area_mode == 0)
            {
                // The integer range is 0–299, so the chance is criticalRate/300; for example,
                // criticalRate 30 gives 10%.
                if(Random.Range(0,300) < criticalRate)
                {
                    GameObject cd = Instantiate(cdmgPrefab);
                    // A critical hit doubles both the damage shown and the damage dealt.
                    cd.GetComponent<Damage>().dmgAmount = area_damage * 2;
                    collision.gameObject.GetComponent<MonsterBasic>().UnderAttack((int)(area_damage * 2));
                    cd.transform.position = Vector3.Lerp(transform.position, collision.transform.position, 0.5f);
                }
                else
                {
                    GameObject d = Instantiate(dmgPrefab);
                    d.GetComponent<Damage>().dmgAmount = area_damage;
                    collision.gameObject.GetComponent<MonsterBasic>().UnderAttack((int)(area_damage));
                    d.transform.position = Vector3.Lerp(transform.position, collision.transform.position, 0.5f);
                }
            }else if(area_mode == 1)
            {
                collision.gameObject.GetComponent<MonsterBasic>().SetSlow(slow_amount, slow_time);
            }
        }
    }

    void DestroyMe()
    {
        Destroy(gameObject);
    }
}
