/*
 * Runs the game's scripts without the engine. BuildScene creates named objects with the components
 * those scripts look up, then runs one frame so their Awake and Start have run. Main then hands
 * each console line to Command until input ends or Application.Quit is called, and then tears the
 * scene down. Command turns a line into an action plus a number of 0.1 s frames, spawns or removes
 * the local player after each frame, and prints the screen through Show. The button table, the
 * spawned list and the player are static and shared by these steps, so BuildScene must run before
 * any command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene that the engine would load, reads one command a line, runs the
/// frames and prints what the screen would show.
/// </summary>
public class Program {
	/// <summary>
	/// Every command advances time in frames of this length; a "wait" command is converted into a
	/// count of them.
	/// </summary>
	const float frameLength = 0.1f;

	/// <summary>
	/// Maps a button object's name to its click handler. A null handler names a button that exists
	/// and can be clicked but does nothing. Show also uses the keys to list which buttons are
	/// interactable.
	/// </summary>
	static Dictionary<string, Action> buttons;
	/// <summary>
	/// Objects created by commands; Show prints only those still in the scene, so destroyed bullets
	/// and arrows drop out of the output.
	/// </summary>
	static List<GameObject> spawned;
	/// <summary>
	/// The local player made by SpawnPlayer; null while no client is active.
	/// </summary>
	static GameObject player;

	public static void Main () {
		BuildScene ();
		Show ();
		string line;
		// The quit check comes before the read, so once a command quits, the remaining input lines
		// are never run.
		while (!Application.quitCalled && (line = Console.ReadLine ()) != null) {
			Command (line);
		}
		DestroyScene ();
	}

	public static void BuildScene () {
		// Clears the engine's and network's static state so BuildScene can be called again, as
		// each test does.
		Engine.Reset ();
		Screen.width = 1600;
		spawned = new List<GameObject> ();
		player = null;

		GameObject networkManager = new GameObject ("NetworkManager");
		networkManager.AddComponent<NetworkManager> ();
		networkManager.AddComponent<DiscoveryNetwork> ();
		ManagerMain managerMain = networkManager.AddComponent<ManagerMain> ();
		GameObject gameManagerObject = new GameObject ("GameManager");
		GameManager gameManager = gameManagerObject.AddComponent<GameManager> ();
		gameManagerObject.AddComponent<NetworkIdentity> ();

		// These are only looked up by name and toggled active; they need no components.
		foreach (string name in new[] { "UI Help", "UI Network", "UI Game", "gameInfo Background" }) {
			new GameObject (name);
		}
		foreach (string name in new[] { "Status Text", "Help Text", "Power Text", "Stage Text", "Score Text", "Time Text", "Real Name Text", "gameInfo Text" }) {
			new GameObject (name).AddComponent<Text> ();
		}
		new GameObject ("InputAddress").AddComponent<InputField> ();

		buttons = new Dictionary<string, Action> {
			{ "ButtonLanHost", () => managerMain.buttonLanHost (true) },
			{ "ButtonLanClient", () => managerMain.buttonLanClient (true) },
			{ "ButtonLanStop", () => managerMain.buttonLanStop (true) },
			{ "ButtonQuit", () => managerMain.buttonQuit (true) },
			{ "ButtonMenu", () => managerMain.buttonMenuToggle (true) },
			{ "ButtonOk", () => managerMain.buttonOk (true) },
			{ "ButtonDevUtil", gameManager.devUtilButton },
			{ "ButtonFreeWorld", null },
			{ "ButtonSolo", null },
			{ "ButtonVersus", null },
			{ "ButtonSpectate", null },
		};
		foreach (string name in buttons.Keys) {
			new GameObject (name).AddComponent<Button> ();
		}
		// One frame makes every behaviour created above run Awake and Start, so
		// NetworkManager.singleton is set before the first Show or command.
		Engine.Frame (frameLength);
	}

	/// <summary>
	/// Runs one command and its frames, then prints the screen. A mistake is said and skipped.
	/// </summary>
	public static void Command (string line) {
		float seconds = frameLength;
		// Empty entries are removed, so a blank or all-space line gives zero words and is reported
		// as skipped without running a frame.
		string[] words = line.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || !Act (words, ref seconds)) {
			Console.WriteLine ("? skipped: " + line);
			return;
		}
		// Frame count is seconds / 0.1 rounded, but at least 1: "wait 1.5" gives 15 frames and
		// "wait 0.01" still gives 1. The player is spawned after a frame, so its scripts first run
		// in the following frame.
		for (int i = 0; i < Math.Max (1, (int)Math.Round (seconds / frameLength)) && !Application.quitCalled; i++) {
			Engine.Frame (frameLength);
			SpawnPlayer ();
		}
		Show ();
	}

	static bool Act (string[] words, ref float seconds) {
		// Only the first object with that exact name is found; commands without a second word get
		// null.
		GameObject target = words.Length > 1 ? GameObject.Find (words[1]) : null;
		switch (words[0]) {
		case "click":
			Action handler;
			if (target == null || !buttons.TryGetValue (target.name, out handler)) {
				return false;
			}
			// A disabled button or one with a null handler still counts as a valid click, so the
			// frames run and the screen prints.
			if (target.GetComponent<Button> ().interactable && handler != null) {
				handler ();
			}
			return true;
		case "type":
			InputField input = GameObject.Find ("InputAddress").GetComponent<InputField> ();
			if (input.interactable) {
				// Everything after "type" is rejoined with single spaces, so a bare "type" clears
				// the field; a locked field keeps its text.
				input.text = string.Join (" ", words.Skip (1));
			}
			return true;
		case "key":
			KeyCode key;
			// Enum.TryParse also accepts numbers such as "5"; IsDefined rejects those that match
			// no key.
			if (words.Length < 2 || !Enum.TryParse (words[1], out key) || !Enum.IsDefined (key)) {
				return false;
			}
			Engine.Press (key);
			return true;
		case "wait":
			// The parsed value replaces the default frame length through the ref parameter. The
			// invariant culture makes "1.5" parse the same on every locale; a bad number returns
			// false and the line is skipped.
			return words.Length > 1 && float.TryParse (words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
		case "broadcast":
			if (words.Length < 3) {
				return false;
			}
			// The engine hands a broadcast on only while discovery listens as a client.
			DiscoveryNetwork discovery = GameObject.Find ("NetworkManager").GetComponent<DiscoveryNetwork> ();
			if (discovery.running && discovery.isClient) {
				discovery.OnReceivedBroadcast (words[1], words[2]);
			}
			return true;
		case "rabbit":
			float[] xyz = new float[3];
			// Needs a name and three coordinates; a sixth word, if present, becomes the player ID.
			if (words.Length < 5) {
				return false;
			}
			for (int k = 0; k < 3; k++) {
				if (!float.TryParse (words[k + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out xyz[k])) {
					return false;
				}
			}
			GameObject rabbit = new GameObject (words[1]);
			// The same layer the local player gets, so layer-masked casts that find players also
			// find these objects.
			rabbit.layer = 8;
			rabbit.transform.position = new Vector3 (xyz[0], xyz[1], xyz[2]);
			rabbit.AddComponent<NetworkIdentity> ();
			rabbit.AddComponent<PlayerInfo> ();
			// Without a sixth word the ID is left empty.
			rabbit.AddComponent<PlayerName> ().playerID = words.Length > 5 ? words[5] : string.Empty;
			spawned.Add (rabbit);
			return true;
		case "shoot":
			if (target == null) {
				return false;
			}
			GameObject bullet = new GameObject ("Bullet");
			bullet.AddComponent<Bullet> ();
			spawned.Add (bullet);
			// The same collision is sent twice; the tests rely on the target's energy still
			// dropping only once, from 120 to 110.
			Collision collision = new Collision { gameObject = target };
			bullet.SendMessage ("OnCollisionEnter", collision);
			bullet.SendMessage ("OnCollisionEnter", collision);
			return true;
		case "arrow":
			GameObject arrow = new GameObject ("Arrow");
			arrow.AddComponent<Arrow> ();
			spawned.Add (arrow);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Spawns the local player while a client is active and removes it when none is, as the engine
	/// does with the player prefab.
	/// </summary>
	static void SpawnPlayer () {
		// Frame collects its behaviours when it starts, so a player made here first gets Awake and
		// Start in the next frame.
		if (NetworkClient.active && player == null) {
			player = new GameObject ("Player");
			player.layer = 8;
			player.AddComponent<NetworkIdentity> ();
			player.AddComponent<PlayerInfo> ();
			player.AddComponent<PlayerName> ();
			// Set by hand here, in place of the networking layer.
			player.AddComponent<PlayerGUI> ().isLocalPlayer = true;
			// Both children are registered on the player's transform so they can be found by name
			// and are destroyed together with the player.
			new GameObject ("FirstPersonCharacter").transform.SetParent (player.transform);
			GameObject playerCamera = new GameObject ("PlayerCamera");
			playerCamera.AddComponent<Camera> ();
			playerCamera.transform.SetParent (player.transform);
		} else if (!NetworkClient.active && player != null) {
			// Also destroys the two children and calls OnDestroy on every component of each.
			GameObject.DestroyImmediate (player);
			player = null;
		}
	}

	public static void DestroyScene () {
		// Copied first because DestroyImmediate removes objects from the scene list during the
		// loop; children already removed with their parent return early.
		foreach (GameObject o in Engine.scene.ToArray ()) {
			GameObject.DestroyImmediate (o);
		}
	}

	static string TextOf (string name) {
		// Newlines become " /" so each text prints on one line: "a\nb" prints as "a /b".
		return GameObject.Find (name).GetComponent<Text> ().text.Replace ("\n", " /");
	}

	static void Show () {
		// The menu is reported as shown or hidden from UI Help alone.
		Console.WriteLine ("menu " + (GameObject.Find ("UI Help").activeSelf ? "shown" : "hidden") + ", cursor " + Cursor.lockState + (Cursor.visible ? " visible" : " invisible"));
		Console.WriteLine ("Status Text: " + TextOf ("Status Text"));
		Console.WriteLine ("Help Text: " + TextOf ("Help Text"));
		Console.WriteLine ("interactable: " + string.Join (" ", buttons.Keys.Where (name => GameObject.Find (name).GetComponent<Button> ().interactable)));
		InputField input = GameObject.Find ("InputAddress").GetComponent<InputField> ();
		Console.WriteLine ("InputAddress: \"" + input.text + "\" " + (input.interactable ? "editable" : "locked"));
		// The HUD texts are printed only once a local player exists.
		if (player != null) {
			Console.WriteLine ("HUD: " + TextOf ("Stage Text") + " | " + TextOf ("Score Text") + " | " + TextOf ("Time Text") + " | gameInfo \"" + TextOf ("gameInfo Text") + "\", background " + (GameObject.Find ("gameInfo Background").activeSelf ? "shown" : "hidden"));
		}
		// Only the boxes drawn in the last frame; Frame clears the list at its start.
		foreach (var box in GUI.boxes) {
			Console.WriteLine ("box " + box.rect + " \"" + box.text + "\" " + box.color);
		}
		foreach (GameObject o in spawned.Where (Engine.scene.Contains)) {
			PlayerInfo info = o.GetComponent<PlayerInfo> ();
			Console.WriteLine (o.name + ": rotation " + o.transform.eulerAngles + (info != null ? ", energy " + info.energy : string.Empty));
		}
	}
}
