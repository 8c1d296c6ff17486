/*
 * Drains an Image's fill from 1 to 0 over targetCooltime seconds after each enable, then
 * deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoolTimeHide : MonoBehaviour {
	public float targetCooltime = 1;
	private float cTime;

	private Image myImage;

	void OnEnable(){
		cTime = targetCooltime;
		myImage = GetComponent<Image> ();
		myImage.fillAmount = 1;
	}

	void Update () {
		cTime -= Time.deltaTime;
		if(cTime > 0){
			myImage.fillAmount = cTime / targetCooltime;
		}else{
			gameObject.SetActive (false);
		}
	}
}
