using UnityEngine;

/// <summary>
/// A samurai on the battlefield: goes for the monster nearest the wall, registers with it and
/// strikes it for damage while in reach; HeisDie sends it to the next one.
/// </summary>
public class SamuraiManager : MonoBehaviour
{
    public BattleManager _bM;

    /// <summary>
    /// Set by BattleManager.SpawnSamurai: damage a strike, speed in units a second.
    /// </summary>
    public int damage;
    public float speed;

    public float reach = 1.5f;
    public float strikeTime = 1f;

    MonsterBasic target;
    bool zilpungFlag = false;
    float strikeTimer = 0;

    /// <summary>
    /// Shows look m_look (0-2) of the children and hides the others.
    /// </summary>
    public void SetSamurai(int m_look)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == m_look);
        }
    }

    public void zilpungSamuraiOn()
    {
        zilpungFlag = true;
    }

    public void zilpungSamuraiOff()
    {
        zilpungFlag = false;
    }

    /// <summary>
    /// Its monster died or reached the wall.
    /// </summary>
    public void HeisDie()
    {
        target = null;
    }

    void Update()
    {
        if (!_bM.battleFlag)
        {
            return;
        }
        if (target == null || target.dieFlag)
        {
            target = ShurikenNinja.NearestMonster(ShurikenNinja.FindMonsters());
            if (target == null)
            {
                return;
            }
            target.addMySamurai(this);
        }
        // The fast skill doubles both the walk and the strikes.
        float rate = zilpungFlag ? 2f : 1f;
        Vector3 targetPos = target.transform.position;
        if (ShurikenNinja.Distance2D(transform.position, targetPos) > reach)
        {
            targetPos.z = transform.position.z;
            transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * rate * Time.deltaTime);
            return;
        }
        strikeTimer -= Time.deltaTime * rate;
        if (strikeTimer > 0)
        {
            return;
        }
        strikeTimer = strikeTime;
        ShurikenNinja.HitWithNumber(_bM.dmgPrefab, target, damage);
    }
}
