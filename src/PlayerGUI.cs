/*
 * Draws the local player's HUD. Start looks up the scene's Text objects once, and each OnGUI pass
 * refreshes the stage, score and time labels from GameManager and PlayerInfo. Each pass also shows
 * or hides a timed info message and labels other players in front of the camera with a name box
 * and an energy bar. Non-local copies return early from Start and OnGUI, so their cached
 * references stay unset. setGameInfoMessage stores a message and its expiry, which
 * displayServerMessage compares with Time.time.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PlayerGUI : NetworkBehaviour {

	Transform fps;
	RaycastHit[] hits;

	Text ipAdressText;
	Text roundTimeText;
	Text stageText;
	Text powerText;
	Text scoreText;
	Text realPlayerNameText;
	string ipAdress;
	GameObject gameInfo;
	GameObject gameInfoBackground;
	float messageDisplayTime;
	string messageText;
	GameObject menuGame;
	PlayerInfo playerInfo;
	ManagerMain managerMain;
	GameManager gameManager;
	GUISkin guiSkin;
	GUIStyle guiStyle;
	int fontMultiplier;
	Texture2D texture;

	//---------------------------- For rabbit GUI -------------------
	public RectTransform healthbar;
	//---------------------------- For rabbit GUI End -------------------

	//---------------------------- For Stage Time Limt GUI -------------------
	float roundTimeLimit;
	//---------------------------- For Stage Time Limt GUI End -------------------

	// Use this for initialization
	void Start () {

	

		if (!isLocalPlayer) {
			return;
		}


		// Integer division: a width of 1600 gives 2, 1024 gives 1, and anything under 800 gives 0.
		fontMultiplier = Screen.width / 800;
		gameManager = FindObjectOfType<GameManager>();
		playerInfo = GetComponent<PlayerInfo> ();

		powerText = GameObject.Find("Power Text").GetComponent<Text>();
		stageText = GameObject.Find("Stage Text").GetComponent<Text>();
		scoreText = GameObject.Find("Score Text").GetComponent<Text>();
		roundTimeText = GameObject.Find("Time Text").GetComponent<Text>();
		realPlayerNameText = GameObject.Find ("Real Name Text").GetComponent<Text> ();

		// Shows the message for one second. displayServerMessage only runs from OnGUI, so
		// gameInfoBackground is assigned below before it is needed.
		setGameInfoMessage ("Look For Carrots", 1);

		roundTimeText = GameObject.Find("Time Text").GetComponent<Text>();


		gameInfoBackground = GameObject.Find ("gameInfo Background");
		// A 1x1 gray texture that OnGUI sets as the box background. Apply uploads the pixel that
		// SetPixel wrote.
		texture = new Texture2D (1, 1);
		texture.SetPixel (0,0, Color.gray);
		texture.Apply ();
	}

	void beginRound(){
		if (!isServer)
			return;
			
		// Runs only on the server and sets a deadline 60 seconds from now.
		roundTimeLimit = Time.time + 60f;
	}

	void getTarget(){
		fps = transform.FindChild("FirstPersonCharacter");	
		Vector3 boxSize = new Vector3(50f, 10f, 1f);
		Vector3 boxPosition = fps.transform.position;
		Quaternion rotationQuaternion = Quaternion.identity;
		// Casts only against layer 8, sweeping a box with half extents 50x10x1 for 70 units
		// forward. Each call replaces hits.
		int layerMask = 1 << 8;
		hits = Physics.BoxCastAll (boxPosition, boxSize, fps.transform.forward, rotationQuaternion, 70, layerMask);
	}

	void OnGUI(){
	


		if (!isLocalPlayer) {
			return;
		}
	
		GUI.skin.box.normal.background = texture;


		stageText.text = "STAGE:" + gameManager.gameStage;
		scoreText.text = "SCORE: " + playerInfo.score;
		roundTimeText.text = "TIME:" + gameManager.roundTime;

  			getTarget();
			displayServerMessage ();

			// Each hit is drawn at a height set by its index: hit 2 puts its name at y 40 and its
			// bar at y 62. The gray bar is 120 wide and the cyan fill is energy wide, so an energy
			// of 60 fills half.
			if (hits != null && hits.Length > 2) {
				
				for (int i = 0; i < hits.Length; i++) {
					// FOR IDENTIFYING DIFFERENT PLAYERS AND DISPLAYING THEIR INFORMATION
					RaycastHit hit = hits[i];
					NetworkInstanceId id = hit.transform.GetComponent<NetworkIdentity>().netId;
					// Skips the local player's own object.
					if (id != GetComponent<NetworkIdentity>().netId) {
						Transform cameraTransform = transform.FindChild ("PlayerCamera");
						Camera cameraComponent = cameraTransform.GetComponent<Camera> ();
						Vector3 location = cameraComponent.WorldToScreenPoint (hit.transform.position);
						PlayerName playerName = hit.transform.GetComponent<PlayerName>();
						string name = playerName.playerID;
						int healthbarInt = hit.transform.GetComponent<PlayerInfo>().energy;
						// Players without an ID are labelled with their energy, for example
						// "Rabbit 80".
						if (name == string.Empty){
							name = "Rabbit " + healthbarInt;
						}

						guiStyle = new GUIStyle (GUI.skin.box);
						guiStyle.fontSize = guiStyle.fontSize * fontMultiplier;
						guiStyle.normal.textColor = Color.white;
						GUI.color = Color.white;
						GUI.Box (new Rect (location.x, (20 * i), 120, 20), name, guiStyle);
						GUI.Box(new Rect(location.x, 20*i + 22, 120, 5), GUIContent.none);
						GUI.color = Color.cyan;
						GUI.Box(new Rect(location.x, 20*i + 22, healthbarInt, 5), GUIContent.none);
						
					}
				}
			}
	}

	public void setGameInfoMessage(string str, float timing){
		if (!isLocalPlayer) {
			return;
		}
		
		messageText = str;
		// The timing is in seconds, and a newer call replaces both the text and the expiry.
		messageDisplayTime = Time.time + timing;
	}

	void displayServerMessage(){
		if (!isLocalPlayer) {
			return;
		}
		
	
		Text gameInfo = GameObject.Find ("gameInfo Text").GetComponent<Text> ();
		if (messageDisplayTime > Time.time) {
			gameInfoBackground.SetActive (true);
			gameInfo.text = messageText;
		} else {
			gameInfo.text = string.Empty;
			gameInfoBackground.SetActive (false);
		}

	}

	void UNetVersion () {}

	// for data serialization purpose
	public override bool OnSerialize (NetworkWriter writer, bool forceAll) {
		// Returning false reports that nothing was written, so no state is synced.
		return false;
	}

	// for data deserialization purpose 
	public override void OnDeserialize (NetworkReader reader, bool initialState) {
	
	}
}
