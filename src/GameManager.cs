/*
 * Holds the round clock and the stage shared over the network. On the server, starting a round
 * sets roundPlaying with an end time 180 seconds ahead, and each frame roundTime is derived from
 * that end time. The state becomes roundNearEnd under ten seconds and roundEnd once the time goes
 * negative. roundTime, gameStage and gameState are SyncVars, so clients see the server's values;
 * networkState is local and is advanced by ManagerMain.
 */
using UnityEngine;
using UnityEngine.Networking;


public class GameManager : NetworkBehaviour {

	public enum NetworkState {
		justConnected = 0,
		isConnected = 1,
		notConnected = 2,
		isConnecting = 3,
		wasKicked = 4,
		roundStart = 5,
		roundNearEnd = 6,
		roundEnd = 7,
	}
	public enum GameState {
		roundStart = 0,
		roundPlaying = 1,
		roundNearEnd = 2,
		roundEnd = 3,
	}

	private float roundEndTime;
	private int roundDuration = 180; //in seconds
	[SyncVar]
	public int roundTime;
	[SyncVar]
	public int gameStage = 1;
	[SyncVar]
	public GameState gameState = GameState.roundEnd;

	public NetworkState networkState = NetworkState.notConnected;


	public void welcomeOnConnection () {
		Debug.Log ("just connected, the stage is:" + gameStage);
	}

	public void devUtilButton () {
		if(!isServer) {return;}

		gameStage = gameStage + 1;
		startNewRound ();

		Debug.Log ("DEV UTIL BUTTON:" + gameStage);
	}

	void Start () {

	}

	void startNewRound () {
		roundEndTime = Time.time + roundDuration;
		gameState = GameState.roundPlaying;
	}

	void Update () {
		// Only the server counts the round down; clients get roundTime and gameState synced.
		if(!isServer) {return;}
		if(gameState == GameState.roundPlaying || gameState == GameState.roundNearEnd) {

			// The cast truncates toward zero: 9.7 seconds left gives 9 (near end), but -0.5 gives
			// 0, so roundEnd waits until a full second has passed.
			roundTime = (int)(roundEndTime - Time.time);
			Debug.Log ("round playing, time:" + roundTime);
			if(roundTime < 10 && roundTime > 0) {
				gameState = GameState.roundNearEnd;
			}
			if(roundTime < 0) {
				gameState = GameState.roundEnd;
			}

		}

	}
}
