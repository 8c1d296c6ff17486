using UnityEngine;

/// <summary>
/// The storm skill: once a second for 3 seconds it hits every small monster within radius of it,
/// then destroys itself.
/// </summary>
public class ShurikenStorm : MonoBehaviour
{
    public GameObject dmgPrefab;
    public float radius = 3f;

    int damage;
    int hitCnt = 0;

    /// <summary>
    /// Called before BattleManager moves the storm to the drop point, so the first hit waits a
    /// second.
    /// </summary>
    public void InitStorm(int m_damage)
    {
        damage = m_damage;
        InvokeRepeating("StormHit", 1f, 1f);
    }

    void StormHit()
    {
        foreach (MonsterBasic mb in ShurikenNinja.FindMonsters())
        {
            if (ShurikenNinja.Distance2D(transform.position, mb.transform.position) > radius)
            {
                continue;
            }
            ShurikenNinja.HitWithNumber(dmgPrefab, mb, damage);
        }
        hitCnt++;
        if (hitCnt >= 3)
        {
            Destroy(gameObject);
        }
    }
}
