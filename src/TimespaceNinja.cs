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
            GameObject d = Instantiate(_bM.dmgPrefab);
            d.GetComponent<Damage>().dmgAmount = m_damage;
            Vector3 hPos = mb.transform.position;
            hPos.z = -30;
            d.transform.position = hPos;
            mb.UnderAttack(m_damage);
        }
        Invoke("HideTimespace", showTime);
    }

    void HideTimespace()
    {
        _bM.timespaceSkillObj.SetActive(false);
    }
}
