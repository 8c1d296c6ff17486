/*
 * Fills an event result panel from a code number and a text. Codes below 100 pick an image: above
 * 22 puts a skill sprite on slot 7, 6 to 22 puts a shuriken sprite on slot 6, and 0 to 5 shows
 * that image slot directly. Codes of 100 or more are read as a reward, with jewels from the last
 * two digits and gold from the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventResult : MonoBehaviour {

    public MainManager  _mainM;

    public Text    resultText;
    public Text    goldText;
    public Text    jewelText;

    public GameObject[]     eventImgs;

    public Sprite[] shurikenSprites;
    public Sprite[] skillSPrites;

    // Use this for initialization
    void Start () {
	    
	}

    public void ResultInit(int target_num, string target_text){
        if (target_num < 100){
            goldText.transform.parent.gameObject.SetActive(false);
            jewelText.transform.parent.gameObject.SetActive(false);
            for (int i = 0; i < eventImgs.Length; i++){
                eventImgs[i].SetActive(false);
            }
            // For example, 25 shows skillSPrites[2] on slot 7, and 10 shows shurikenSprites[4] on
            // slot 6.
            if (target_num > 22){
                eventImgs[7].SetActive(true);
                eventImgs[7].GetComponent<Image>().sprite = skillSPrites[target_num-23];
            }
            else if (target_num > 5){
                eventImgs[6].SetActive(true);
                eventImgs[6].GetComponent<Image>().sprite = shurikenSprites[target_num-6];
            }else{
                eventImgs[target_num].SetActive(true);
            }
            
        }else {
            for (int i = 0; i < eventImgs.Length; i++){
                eventImgs[i].SetActive(false);
            }
            // For example, 1203 gives 3 jewels and 1200 gold. 150 gives 50 jewels and no gold,
            // because gold is only read from 200 up, and a zero amount hides its row.
            int tmpJewel = target_num%100;
            int tmpGold = ((target_num >= 200)?((target_num)/10*10):0);   //  일의 자리에 계산을 버림 (예를 들까 target_num이 2568 이면 tmpGold가 2560이 된다)
            if (tmpJewel > 0){
                jewelText.transform.parent.gameObject.SetActive(true);
                jewelText.text = tmpJewel.ToString();
            }else{
                jewelText.transform.parent.gameObject.SetActive(false);
            }
            if (tmpGold > 0){
                goldText.transform.parent.gameObject.SetActive(true);
                goldText.text = tmpGold.ToString();
            }else{
                goldText.transform.parent.gameObject.SetActive(false);
            }
        }

        resultText.text = target_text;
    }
}
