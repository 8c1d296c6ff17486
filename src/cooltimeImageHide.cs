/*
 * Drains an Image's fill over t_time seconds after each enable and deactivates the object when the
 * fill reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class cooltimeImageHide : MonoBehaviour {
	public float t_time;
	public float c_time;

	private Image myImg;

	void OnEnable(){
		c_time = t_time;
		myImg = GetComponent<Image> ();
		// Starts at t_time rather than 1; fillAmount clamps to 0..1, so values above 1 show a full
		// fill.
		myImg.fillAmount = c_time;
	}

	void Update () {
		// With t_time at 0 or below nothing runs, so the object stays active.
		if (c_time > 0) {
			c_time -= Time.deltaTime;
			myImg.fillAmount = c_time / t_time;
			if (c_time <= 0) {
				gameObject.SetActive (false);
			}
		}
	}
}
