using UnityEngine;
using UnityEngine.Networking;


public class PlayerName : NetworkBehaviour {

	// Left empty, the HUD labels the player "Rabbit <energy>".
	[SyncVar]
	public string playerID = string.Empty;
}
