using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the gold label. MainManager.AddGold enables it for a gain above 1: it counts the label up from
/// the value shown then to the player's gold over COUNT_SECONDS, then disables itself.
/// </summary>
public class CoinManager : MonoBehaviour {
    public DataManager _dM;

    private const float COUNT_SECONDS = 0.5f;

    private Text goldText;
    private int startGold;
    private float countTime;

    void OnEnable()
    {
        // Runs inside AddGold, before refreshGold writes the new gold.
        goldText = GetComponent<Text>();
        int.TryParse(goldText.text, out startGold);
        countTime = 0f;
    }

    void Update()
    {
        countTime += Time.deltaTime;
        int gold = _dM.myPlayerData.gold;
        if (countTime >= COUNT_SECONDS)
        {
            goldText.text = gold.ToString();
            enabled = false;
            return;
        }
        goldText.text = (startGold + (int)((gold - startGold) * (countTime / COUNT_SECONDS))).ToString();
    }
}
