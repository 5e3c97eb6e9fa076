/*
 * Drives the LAN menu. UI button handlers only set request flags, and OnGUI consumes each flag
 * once to start a host, client or server, or to stop whichever is running. Update and OnGUI both
 * keep button interactability in step with NetworkServer.active and NetworkClient.active, and
 * Escape toggles the menus and the cursor lock. Discovery goes through the DiscoveryNetwork
 * component. Scene objects are found by name in Awake, so they must exist and be active then. The
 * GameManager's networkState moves to isConnected once a connection exists.
 */
using UnityEngine;
using System.ComponentModel;
using UnityEngine.UI;

namespace UnityEngine.Networking
{
	/// <summary>
	/// Needs a NetworkManager on the same object, which Awake fetches and sets to port 7777.
	/// </summary>
	[AddComponentMenu("Network/NetworkManagerHUD")]
	[RequireComponent(typeof(NetworkManager))]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ManagerMain : MonoBehaviour {
		public NetworkManager manager;

		[SerializeField] public bool showGUI = true;

		[SerializeField] public int offsetX;
		[SerializeField] public int offsetY;

		private string ipAddress = "localhost";

		private Button ButtonLanHost;
		private Button ButtonLanStop;
		private Button ButtonLanClient;
		private Button ButtonQuit;
		private Button ButtonMenu;
		private Button ButtonFreeWorld;
		private Button ButtonSolo;
		private Button ButtonSpectate;
		private Button ButtonVersus;
		private GameObject menuHelp;
		private GameObject menuNetwork;
		private GameObject objectInputIpAdress;
		private GameObject objectButtonLanStop;
		private GameObject menuGame;
		private InputField inputIP;
		private Text statusText;
		private Color originButtonColor;

		private GameManager gameManager;
		private NetworkDiscovery networkDiscovery;
		private DiscoveryNetwork discoveryNetwork;

		private Text helpText;

		/// <summary>
		/// Request flags set by the button handlers and cleared by OnGUI when acted on.
		/// </summary>
		private bool lanHostBT;
		private bool lanClientBT;
		private bool lanServerBT;
		private bool lanStopBT;
		private bool lanClientReadyBT;

		private bool lanMatchMaker;
		void Awake () {
			// Later calls use these two directly, so a DiscoveryNetwork and a GameManager must
			// both be present.
			discoveryNetwork = GetComponent<DiscoveryNetwork>();
			gameManager = FindObjectOfType<GameManager>();
			manager = GetComponent<NetworkManager> ();
			manager.networkPort = 7777;

			// GameObject.Find only returns active objects, so these lookups must run before the
			// menus below are deactivated.
			objectInputIpAdress = GameObject.Find("InputAddress");
			inputIP = objectInputIpAdress.GetComponent<InputField>();

			statusText = GameObject.Find("Status Text").GetComponent<Text>();
			helpText = GameObject.Find("Help Text").GetComponent<Text>();

			ButtonLanHost = GameObject.Find("ButtonLanHost").GetComponent<Button>();
			ButtonLanStop = GameObject.Find("ButtonLanStop").GetComponent<Button>();
			ButtonLanClient = GameObject.Find("ButtonLanClient").GetComponent<Button>();
			ButtonQuit = GameObject.Find("ButtonQuit").GetComponent<Button>();
			ButtonMenu = GameObject.Find("ButtonMenu").GetComponent<Button>();

			ButtonFreeWorld = GameObject.Find("ButtonFreeWorld").GetComponent<Button>();
			ButtonSolo = GameObject.Find("ButtonSolo").GetComponent<Button>();
			ButtonVersus = GameObject.Find("ButtonVersus").GetComponent<Button>();
			ButtonSpectate = GameObject.Find("ButtonSpectate").GetComponent<Button>();

			menuHelp = GameObject.Find("UI Help");
			menuNetwork = GameObject.Find("UI Network");
			menuGame = GameObject.Find("UI Game");

			menuHelp.SetActive(false);
			menuNetwork.SetActive(false);
			menuGame.SetActive(false);

			ButtonFreeWorld.interactable = false;
			ButtonSolo.interactable = false;
			ButtonSpectate.interactable = false;
			ButtonVersus.interactable = false;

			showGUI = true;
		}

		void Update () {
			// Checked before the early return, so Escape can reopen the menu even while it is
			// hidden.
			if(Input.GetKeyDown(KeyCode.Escape)){
				showGUI = ! showGUI;
			}

			if(!showGUI){
				return;
			}

			// While connected, X requests a stop through the same flag the Stop button sets.
			if (NetworkServer.active || NetworkClient.active) {
				ButtonLanHost.interactable = false;
				ButtonLanClient.interactable = false;
				ButtonLanStop.interactable = true;
				if(Input.GetKeyDown(KeyCode.X)){
					lanStopBT = true;
				}
			}

			statusText.text = string.Empty;
			if (NetworkClient.active) {
				statusText.text = "try to connect as client, please stop if needed";
				statusText.text = "look for game...";
			}

			// Runs on each frame the menu is shown while a server is active, so the broadcast call
			// repeats every frame.
			if (NetworkServer.active){
				helpText.text = "This is a server" + "\n" + " try to join automatically." + "\n" + " or indicate this ip:" + Network.player.ipAddress;
				discoveryNetwork.startBroadcastAsServer ();
			}

		}

		void OnGUI () {
			// Hidden menus lock and hide the cursor for play; shown menus confine it to the
			// window.
			menuHelp.SetActive(showGUI);
			menuNetwork.SetActive(showGUI);
			menuGame.SetActive(showGUI);

			if(!showGUI){
				Cursor.lockState = CursorLockMode.Locked;
				Cursor.visible = false;
				return;
			}

			Cursor.lockState = CursorLockMode.Confined;
			Cursor.visible = true;

			// Starting anything is allowed only when no client, server or matchmaker is active; a
			// start flag set at other times stays pending until this holds.
			if (!NetworkClient.active && !NetworkServer.active && manager.matchMaker == null) {
				ButtonLanHost.interactable = true;
				ButtonLanClient.interactable = true;
				ButtonLanStop.interactable = false;

				if(lanHostBT){
					lanHostBT = false;

					if(!NetworkClient.active ){
						manager.StartHost ();
					}
					discoveryNetwork.startBroadcastAsServer ();
				}
				if(lanClientBT){
					lanClientBT = false;
					// An empty address field means finding a host by discovery; otherwise the
					// client connects straight to the typed address.
					if (inputIP.text == string.Empty) {
						discoveryNetwork.startBroadcastAsClient ();
					} else {
						ipAddress = inputIP.text;
						manager.networkAddress = ipAddress;
						manager.StartClient();
					}
				}
				if(lanServerBT){
					lanServerBT = false;
					manager.StartServer ();
				}
			} else {
				ButtonLanHost.interactable = false;
				ButtonLanClient.interactable = false;
				ButtonLanStop.interactable = true;
				inputIP.interactable = false;

				if (NetworkServer.active) {
					statusText.text = "server ok";
				}
				if (NetworkClient.active)
				{
					statusText.text = "client ok";
				}
			}
			// On request, a connected client that is not yet ready marks its connection ready and
			// adds player controller 0 if it has no local player.
			if (NetworkClient.active && !ClientScene.ready) {
				if(lanClientReadyBT){
					lanClientReadyBT = false;
					ClientScene.Ready(manager.client.connection);

					if (ClientScene.localPlayers.Count == 0) {
						ClientScene.AddPlayer(0);
					}
				}

				ButtonLanHost.interactable = false;
				ButtonLanClient.interactable = false;
				ButtonLanStop.interactable = true;
				inputIP.interactable = false;
			}


			// The stop is chosen by role: client only stops the client, host stops both, and a
			// server alone stops the server.
			if(lanStopBT){
				lanStopBT = false;
				discoveryNetwork.stopTheBroadcast ();
	
				ButtonLanHost.interactable = true;
				ButtonLanClient.interactable = true;
				ButtonLanHost.interactable = false;
				inputIP.interactable = true;
	
				if (NetworkClient.active && !NetworkServer.active) {
					manager.StopClient ();
					print ("stopclient");
				}
				if (NetworkClient.active && NetworkServer.active) {
					manager.StopHost ();
					print ("stophost");
				}
				if (!NetworkClient.active && NetworkServer.active) {
					manager.StopServer ();
					print ("stopSever");
				}
				Cursor.visible = true;
				Cursor.lockState = CursorLockMode.None;
			}

			//new connection arrived?
			if(gameManager.networkState == GameManager.NetworkState.notConnected) {
				Debug.Log("state:" + gameManager.networkState,gameObject);
				// Moves networkState to isConnected, so the welcome runs on the first GUI pass
				// that sees a connection.
				if(NetworkClient.active || NetworkServer.active){
					gameManager.networkState = GameManager.NetworkState.isConnected;
					gameManager.welcomeOnConnection ();
				}
			}

		}

		public void OnConnected(NetworkMessage netMsg) {
			Debug.Log("Connected to server");
		}

		/// <summary>
		/// Each handler ignores its bool argument; the request is acted on by the next OnGUI call.
		/// </summary>
		public void buttonLanHost(bool val){
			lanHostBT = true;
			print ("request Lanhost");
		}
		public void buttonLanClient(bool val){
			lanClientBT = true;
			print ("request LanClient");
		}
		public void buttonLanStop(bool val){
			lanStopBT = true;
			print ("request LanStop");
		}
		public void buttonQuit(bool val){
			print ("try to Quit");
			Application.Quit();
		}
		public void buttonMenuToggle(bool val){
			showGUI = ! showGUI;
			print ("show gui or not");
		}
		/// <summary>
		/// Hides the menus; OnGUI then locks the cursor.
		/// </summary>
		public void buttonOk(bool val){
			showGUI = false;
		}


		/// <summary>
		/// Disconnects through the legacy Network API when this object is destroyed.
		/// </summary>
		void OnDestroy() {
			Network.Disconnect();
		}
	}

}
