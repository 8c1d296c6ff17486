using UnityEngine;

/// <summary>
/// Moves upward at climbSpeed units per second and destroys itself after dTime seconds.
/// </summary>
public class ClimbAndDestroy : MonoBehaviour {
	public float dTime = 1;
	public float climbSpeed = 1;
	private float cTime;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		cTime += Time.deltaTime;
		if(cTime > dTime){
			cTime = 0;
			Destroy (gameObject);
		}

		transform.Translate (Vector3.up * Time.deltaTime * climbSpeed);
	}
}
