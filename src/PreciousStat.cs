/*
 * Colours the treasure bonus labels by the player's treasure count each time the panel is shown.
 */
using UnityEngine;
using UnityEngine.UI;
public class PreciousStat : MonoBehaviour
{
    public DataManager _dM;
    public Text[] preciousStats;

    public Color precousStatActiveColor;
    public Color precousStatDeactiveColor;


    private void OnEnable()
    {
        int count = MainManager.treasure_cnt;
        for(int i = 0; i < preciousStats.Length; i++)
        {
            // Label i lights at 3(i+1) treasures: with 7 treasures, labels 0 and 1 are active.
            if((i+1) * 3 <= count)
            {
                preciousStats[i].color = precousStatActiveColor;
            }
            else
            {
                preciousStats[i].color = precousStatDeactiveColor;
            }
        }
    }
    

    public void hideMe()
    {
        this.gameObject.SetActive(false);
    }
}
