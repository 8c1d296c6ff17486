/*
 * After delayTime seconds from each enable, either fades the CanvasGroup alpha from 1 to 0 over
 * targetTime and then deactivates, or, with onlyDeactive, waits targetTime longer and deactivates
 * without touching the alpha.
 */
using UnityEngine;

public class FadeOutCanvasGroupMe : MonoBehaviour {
	public float targetTime = 1;
	public bool onlyDeactive = false;

	public float delayTime = 0;
	private float cTime;
	private float dTime;

	void OnEnable () {
		dTime = delayTime;
		if (onlyDeactive) {
			cTime = targetTime;
		} else {
			GetComponent<CanvasGroup> ().alpha = 1;
		}
	}
	
	void Update () {
		if (dTime > 0) {
			dTime -= Time.deltaTime;
			return;
		}

		if (onlyDeactive) {
			cTime -= Time.deltaTime;
			if(cTime <= 0){
				gameObject.SetActive (false);
			}
		} else {
			GetComponent<CanvasGroup> ().alpha -= Time.deltaTime / targetTime;
			if (GetComponent<CanvasGroup> ().alpha <= 0) {
				gameObject.SetActive (false);
			}
		}
	}
}
