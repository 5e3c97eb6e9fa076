using UnityEngine;
using UnityEngine.Networking;


public class PlayerInfo : NetworkBehaviour {

	[SyncVar]
	public int score;
	// Full energy fills the HUD's 120 px track.
	[SyncVar]
	public int energy = 120;

	public void TakeDamage (int amount) {
		energy = energy - amount;
	}
}
