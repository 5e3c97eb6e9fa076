/*
 * Drives Program as the console would, then checks both the scene and the collected console
 * output. xUnit makes a new instance per test, so the constructor points Console at a fresh writer
 * and rebuilds the scene. Engine.Reset inside BuildScene clears the static engine and network
 * state left by the previous test. Because that state is static, these tests depend on xUnit
 * running the tests of one class one at a time.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing the game does, run through the start's scene and commands, then the
/// cases that these rest on.
/// </summary>
public class JobTests {
	/// <summary>
	/// Collects everything written to Console, both Show's screens and Debug.Log lines, for the
	/// Contains checks.
	/// </summary>
	readonly StringWriter log = new StringWriter ();

	public JobTests () {
		// Redirected before BuildScene so log lines from the first frame's Awake and Start are
		// captured too.
		Console.SetOut (log);
		Program.BuildScene ();
	}

	static void Run (params string[] lines) {
		foreach (string line in lines) {
			Program.Command (line);
		}
	}

	/// <summary>
	/// Returns the raw text, unlike Program.TextOf, so expected strings keep their "\n".
	/// </summary>
	static string TextOf (string name) {
		return GameObject.Find (name).GetComponent<Text> ().text;
	}

	static bool Interactable (string name) {
		return GameObject.Find (name).GetComponent<Button> ().interactable;
	}

	static bool AddressEditable () {
		return GameObject.Find ("InputAddress").GetComponent<InputField> ().interactable;
	}

	static DiscoveryNetwork Discovery () {
		return GameObject.Find ("NetworkManager").GetComponent<DiscoveryNetwork> ();
	}

	static GameManager Game () {
		return GameObject.Find ("GameManager").GetComponent<GameManager> ();
	}

	/// <summary>
	/// Shown means all three menu objects are active and the cursor is Confined and visible; hidden
	/// means Locked and invisible.
	/// </summary>
	static void AssertMenu (bool shown) {
		foreach (string menu in new[] { "UI Help", "UI Network", "UI Game" }) {
			Assert.Equal (shown, GameObject.Find (menu).activeSelf);
		}
		Assert.Equal (shown ? CursorLockMode.Confined : CursorLockMode.Locked, Cursor.lockState);
		Assert.Equal (shown, Cursor.visible);
	}

	/// <summary>
	/// While connected, the host and client buttons and the address field are locked, the stop
	/// button is enabled, and a local player exists.
	/// </summary>
	static void AssertConnected (bool connected) {
		Assert.Equal (!connected, Interactable ("ButtonLanHost"));
		Assert.Equal (!connected, Interactable ("ButtonLanClient"));
		Assert.Equal (connected, Interactable ("ButtonLanStop"));
		Assert.Equal (!connected, AddressEditable ());
		Assert.Equal (connected, GameObject.Find ("Player") != null);
	}

	[Fact]
	public void MenuTogglesHidesAndComesBack () {
		// The scene starts with the menu shown.
		AssertMenu (true);
		Run ("key Escape");
		AssertMenu (false);
		Run ("key Escape");
		AssertMenu (true);
		Run ("click ButtonMenu");
		AssertMenu (false);
		Run ("click ButtonMenu");
		AssertMenu (true);
		Run ("click ButtonOk");
		AssertMenu (false);
		// After OK the mode buttons are expected to stay disabled.
		foreach (string mode in new[] { "ButtonFreeWorld", "ButtonSolo", "ButtonVersus", "ButtonSpectate" }) {
			Assert.False (Interactable (mode));
		}
	}

	[Fact]
	public void HostStartsServerClientAndBroadcast () {
		Run ("click ButtonLanHost");
		Assert.True (NetworkServer.active && NetworkClient.active);
		// The port must fall within the valid TCP and UDP range.
		Assert.InRange (NetworkManager.singleton.networkPort, 1, 65535);
		Assert.True (Discovery ().running && Discovery ().isServer);
		Assert.Contains ("broadcast as server", log.ToString ());
		Assert.Contains ("just connected, the stage is:1", log.ToString ());
		// The player is created after the click's frame, so this extra frame lets its scripts run
		// once before the texts are read.
		Run ("wait 0.1");
		Assert.Equal ("client ok", TextOf ("Status Text"));
		// The help text contains this machine's own address, looked up the same way the stub does.
		Assert.Equal ("This is a server\n try to join automatically.\n or indicate this ip:" + Network.player.ipAddress, TextOf ("Help Text"));
		AssertConnected (true);
	}

	[Fact]
	public void ClientJoinsTypedAddress () {
		Run ("type 127.0.0.1", "click ButtonLanClient", "wait 0.1");
		Assert.Equal ("127.0.0.1", NetworkManager.singleton.networkAddress);
		Assert.True (NetworkClient.active);
		Assert.False (NetworkServer.active);
		Assert.Equal ("client ok", TextOf ("Status Text"));
		Assert.Equal (string.Empty, TextOf ("Help Text"));
		AssertConnected (true);
	}

	[Fact]
	public void EmptyAddressListensThenJoinsTheBroadcaster () {
		// With no address typed, no client starts; discovery listens instead.
		Run ("click ButtonLanClient");
		Assert.False (NetworkClient.active);
		Assert.True (Discovery ().running && Discovery ().isClient);
		Assert.Contains ("broadcast as client", log.ToString ());
		// The broadcast is delivered because discovery is now running as a client.
		Run ("broadcast 127.0.0.1 game");
		Assert.Contains ("stop broadcast", log.ToString ());
		Assert.Contains ("--->> OnReceivedBroadcast:127.0.0.1 data:game", log.ToString ());
		Assert.False (Discovery ().running);
		Assert.Equal ("127.0.0.1", NetworkManager.singleton.networkAddress);
		Assert.True (NetworkClient.active);
	}

	[Fact]
	public void KeyXStopsHostOnlyWhileRunning () {
		// X pressed before anything is hosted must not stop anything.
		Run ("key X");
		Assert.DoesNotContain ("stop broadcast", log.ToString ());
		Run ("click ButtonLanHost", "key X", "wait 0.1");
		Assert.Contains ("stop broadcast", log.ToString ());
		Assert.Contains ("stophost", log.ToString ());
		Assert.DoesNotContain ("stopclient", log.ToString ());
		Assert.False (NetworkServer.active || NetworkClient.active || Discovery ().running);
		Assert.Equal (string.Empty, TextOf ("Status Text"));
		AssertConnected (false);
	}

	[Fact]
	public void StopButtonStopsClientOnly () {
		Run ("type 127.0.0.1", "click ButtonLanClient", "click ButtonLanStop", "wait 0.1");
		Assert.Contains ("stopclient", log.ToString ());
		Assert.DoesNotContain ("stophost", log.ToString ());
		Assert.False (NetworkClient.active);
		AssertConnected (false);
	}

	[Fact]
	public void QuitEndsTheStartAndDisconnects () {
		// Standard input is replaced; Main stops after the quit, so the Escape line never runs and
		// "menu hidden" never appears.
		Console.SetIn (new StringReader ("click ButtonQuit\nkey Escape\n"));
		Program.Main ();
		Assert.Contains ("try to Quit", log.ToString ());
		Assert.True (Application.quitCalled);
		Assert.DoesNotContain ("menu hidden", log.ToString ());
		Assert.Contains ("Network.Disconnect", log.ToString ());
		// DestroyScene has emptied the scene on the way out.
		Assert.Empty (Engine.scene);
	}

	[Fact]
	public void RoundCountsDownNearsEndAndEndsAtMinusOne () {
		Run ("click ButtonLanHost", "click ButtonDevUtil");
		Assert.Contains ("DEV UTIL BUTTON:2", log.ToString ());
		Assert.Equal (2, Game ().gameStage);
		Assert.Contains ("round playing, time:179", log.ToString ());
		Assert.Equal ("TIME:179", TextOf ("Time Text"));
		// Separate short waits step the clock so each state change is checked right at its
		// boundary.
		Run ("wait 169");
		Assert.Equal (GameManager.GameState.roundPlaying, Game ().gameState);
		Run ("wait 1");
		Assert.Equal (GameManager.GameState.roundNearEnd, Game ().gameState);
		Run ("wait 10");
		Assert.Equal (0, Game ().roundTime);
		Assert.Equal (GameManager.GameState.roundNearEnd, Game ().gameState);
		Run ("wait 1", "wait 1");
		Assert.Equal (-1, Game ().roundTime);
		Assert.Equal (GameManager.GameState.roundEnd, Game ().gameState);
	}

	[Fact]
	public void DevUtilOnClientOnlyChangesNothing () {
		Run ("type 127.0.0.1", "click ButtonLanClient", "click ButtonDevUtil");
		Assert.Equal (1, Game ().gameStage);
		Assert.Equal (GameManager.GameState.roundEnd, Game ().gameState);
		// As the server's sync would set it; the client must not count down on its own.
		Game ().gameState = GameManager.GameState.roundPlaying;
		Run ("wait 1.5");
		Assert.Equal (GameManager.GameState.roundPlaying, Game ().gameState);
		Assert.Equal (0, Game ().roundTime);
	}

	[Fact]
	public void HudShowsTextsMessageAndLabelsFromThreeHits () {
		Run ("click ButtonLanHost", "wait 0.1");
		Assert.Equal ("STAGE:1 SCORE: 0 TIME:0", TextOf ("Stage Text") + " " + TextOf ("Score Text") + " " + TextOf ("Time Text"));
		Assert.Equal ("Look For Carrots", TextOf ("gameInfo Text"));
		Assert.True (GameObject.Find ("gameInfo Background").activeSelf);
		// Rabbit A sits at x 0 and carries the ID "Bob"; no boxes are drawn after this command's
		// frame.
		Run ("rabbit A 0 0 30 Bob");
		Assert.Empty (GUI.boxes);
		Run ("rabbit B 10 0 50");
		// The stub camera returns positions unchanged, so each label's x equals the rabbit's world
		// x. Each rabbit gets a 120×20 name box, a white 120×5 track and a cyan bar over it, full
		// at energy 120. B has no ID, so it is labelled "Rabbit 120".
		Assert.Equal (new[] {
			(new Rect (0, 20, 120, 20), "Bob", Color.white),
			(new Rect (0, 42, 120, 5), string.Empty, Color.white),
			(new Rect (0, 42, 120, 5), string.Empty, Color.cyan),
			(new Rect (10, 40, 120, 20), "Rabbit 120", Color.white),
			(new Rect (10, 62, 120, 5), string.Empty, Color.white),
			(new Rect (10, 62, 120, 5), string.Empty, Color.cyan),
		}, GUI.boxes);
		// The info message and its background are cleared after 1.5 s.
		Run ("wait 1.5");
		Assert.Equal (string.Empty, TextOf ("gameInfo Text"));
		Assert.False (GameObject.Find ("gameInfo Background").activeSelf);
	}

	[Fact]
	public void BulletDamagesOncePlayersOnlyAndIsRemoved () {
		// Two collision messages, yet energy drops only once, from 120 to 110.
		Run ("rabbit A 0 0 30", "shoot A");
		Assert.Equal (110, GameObject.Find ("A").GetComponent<PlayerInfo> ().energy);
		Assert.NotNull (GameObject.Find ("Bullet"));
		// GameManager has no PlayerInfo; two frames later no object named Bullet is left.
		Run ("shoot GameManager", "wait 0.1");
		Assert.Null (GameObject.Find ("Bullet"));
	}

	[Fact]
	public void ArrowTurnsUprightAndIsRemovedAfterFiveSeconds () {
		Run ("arrow");
		GameObject arrow = GameObject.Find ("Arrow");
		// After its first frame the arrow is turned 90° about x.
		Assert.Equal (new Vector3 (90f, 0f, 0f), arrow.transform.eulerAngles);
		// Counting the arrow command's own frame, time is at 4.9 s, still under five seconds; the
		// next 0.3 s passes it.
		Run ("wait 4.8");
		Assert.Contains (arrow, Engine.scene);
		Run ("wait 0.3");
		Assert.DoesNotContain (arrow, Engine.scene);
	}
}
