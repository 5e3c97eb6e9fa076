/*
 * On first contact, deals 10 damage to any PlayerInfo on the struck object and destroys the bullet
 * 0.15 seconds later.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Bullet : NetworkBehaviour {
	GameObject objectHit;
	private PlayerInfo playerInfo;

	float endTime;
	private Component halo;

	int activateHalo;

	bool onlyFirstCollision = true;

	void OnCollisionEnter (Collision collision){
		if(onlyFirstCollision){
			// Cleared first so contacts during that delay deal no more damage.
			onlyFirstCollision = false;
			objectHit = collision.gameObject;
			playerInfo = objectHit.GetComponent<PlayerInfo>();
			if (playerInfo != null) {playerInfo.TakeDamage (10);}
			Destroy (gameObject, 0.15f);

		}
	}
}
