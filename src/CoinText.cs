using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The +N label a dying monster leaves: child 0 shows gold, child 1 a jewel. The battle's gold is
/// counted by BattleManager.AddGold, not here.
/// </summary>
public class CoinText : MonoBehaviour
{
    public void InitCoin(int m_amount, bool m_isJewel, MainManager m_mainM)
    {
        GameObject shownObj = transform.GetChild(m_isJewel ? 1 : 0).gameObject;
        transform.GetChild(m_isJewel ? 0 : 1).gameObject.SetActive(false);
        shownObj.SetActive(true);
        shownObj.GetComponent<Text>().text = "+" + m_amount;
        if (m_isJewel)
        {
            m_mainM.jewel_pickup.Play();
        }
        else
        {
            m_mainM.gold_pickup.Play();
        }
    }
}
