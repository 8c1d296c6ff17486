/*
 * Destroys its object t_time seconds after Start, using a scheduled Invoke.
 */
using UnityEngine;

public class DestroyMe : MonoBehaviour {
	public float t_time = 1;

	void Start () {
		Invoke ("DestryInvoke", t_time);
	}

	void Update () {
		
	}

	void DestryInvoke(){
		Destroy (gameObject);
	}
}
