/*
 * Deactivates its object once the base-layer Animator state named END is playing.
 */
using UnityEngine;

public class AnimStopHide : MonoBehaviour
{
	private Animator myAnim;

	void Start()
	{
		myAnim = GetComponent<Animator>();
	}
	void Update()
	{
		if (myAnim == null) {
			myAnim = GetComponent<Animator>();
		}
		if (myAnim.GetCurrentAnimatorStateInfo (0).IsName ("END")) {
			gameObject.SetActive (false);
		}
	}
}
