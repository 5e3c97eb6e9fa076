/*
 * Tilts the object 90 degrees on start; destroys it after five seconds.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {


	void Start () {
		gameObject.transform.Rotate (90f, 0f, 0f);
		Destroy (gameObject, 5);
	}

	
}
