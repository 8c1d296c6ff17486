using UnityEngine;

/// <summary>
/// The timespace skill's ninja, child 0 of BattleManager.timespaceSkillObj: one cut down its
/// vertical line hits every small monster within halfWidth of its x, then the skill object hides.
/// </summary>
public class TimespaceNinja : MonoBehaviour
{
    public BattleManager _bM;
    public float halfWidth = 1f;
    public float showTime = 1f;

    public void InitTimespace(int m_damage)
    {
        foreach (MonsterBasic mb in ShurikenNinja.FindMonsters())
        {
            if (Mathf.Abs(mb.transform.position.x - transform.position.x) > halfWidth)
            {
                continue;
            }
            ShurikenNinja.HitWithNumber(_bM.dmgPrefab, mb, m_damage);
        }
        Invoke("HideTimespace", showTime);
    }

    void HideTimespace()
    {
        _bM.timespaceSkillObj.SetActive(false);
    }
}
