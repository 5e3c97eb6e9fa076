/*
 * Wraps LAN broadcast discovery. A host advertises itself; a client listens and, on the first
 * broadcast it hears, connects the singleton NetworkManager to the sender's address.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;


public class DiscoveryNetwork : NetworkDiscovery {
	public NetworkManager manager;
	private GameObject objectInputIpAdress;
	private InputField inputFieldIP;


	// Use this for initialization
	void Start () {
		Initialize ();
	}

	public void startBroadcastAsServer (){
		StartAsServer ();
		Debug.Log ("broadcast as server");
	}

	public void startBroadcastAsClient (){
		StartAsClient ();

		objectInputIpAdress = GameObject.Find("InputAddress");
		inputFieldIP = objectInputIpAdress.GetComponent<InputField>();

		Debug.Log ("broadcast as client");
	}

	public void stopTheBroadcast(){
		StopBroadcast ();
		Debug.Log ("stop broadcast");
	}

	public override void OnReceivedBroadcast(string fromAddress, string data) {
		// Stopping first keeps further broadcasts from setting the address and starting the client
		// again.
		stopTheBroadcast ();
		Debug.Log ("--->> OnReceivedBroadcast:" + fromAddress + " data:" + data);
		NetworkManager.singleton.networkAddress = fromAddress;

		NetworkManager.singleton.StartClient ();

	}
}
