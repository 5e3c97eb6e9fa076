// A plain stand-in for the Unity engine, not the engine: a flat scene of objects and a frame loop
// that calls the scripts' messages, so that the game's scripts build and run on .NET.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine.Networking;

namespace UnityEngine {
	/// <summary>
	/// The host's side: it runs frames as the engine's player loop would.
	/// </summary>
	public static class Engine {
		public static readonly List<GameObject> scene = new List<GameObject> ();
		internal static Dictionary<GameObject, float> destroyAt = new Dictionary<GameObject, float> ();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode> ();
		internal static double now;

		public static void Frame (float length) {
			now += length;
			GUI.boxes.Clear ();
			MonoBehaviour[] behaviours = scene.Where (o => o.activeSelf).SelectMany (o => o.components).OfType<MonoBehaviour> ().ToArray ();
			foreach (MonoBehaviour b in behaviours.Where (b => !b.awoken)) {
				b.awoken = true;
				Call (b, "Awake", null);
			}
			foreach (MonoBehaviour b in behaviours.Where (b => !b.started)) {
				b.started = true;
				Call (b, "Start", null);
			}
			foreach (MonoBehaviour b in behaviours) {
				Call (b, "Update", null);
			}
			foreach (MonoBehaviour b in behaviours) {
				Call (b, "OnGUI", null);
			}
			foreach (GameObject o in destroyAt.Where (d => d.Value <= Time.time).Select (d => d.Key).ToArray ()) {
				Object.DestroyImmediate (o);
			}
			keys.Clear ();
		}

		/// <summary>
		/// The key is down in the next frame.
		/// </summary>
		public static void Press (KeyCode key) {
			keys.Add (key);
		}

		public static void Reset () {
			scene.Clear ();
			destroyAt.Clear ();
			keys.Clear ();
			now = 0;
			GUI.boxes.Clear ();
			GUI.color = Color.white;
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
			Application.quitCalled = false;
			NetworkServer.active = false;
			NetworkClient.active = false;
			NetworkManager.singleton = null;
			ClientScene.ready = false;
			ClientScene.localPlayers.Clear ();
		}

		internal static void Call (Component c, string method, object value) {
			MethodInfo m = c.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) {
				m.Invoke (c, value == null ? null : new object[] { value });
			}
		}
	}

	public class Object {
		public string name;

		/// <summary>
		/// Casts to GameObject, so passing a component throws here, where Unity removes just that
		/// component. The delay is stored in destroyAt and carried out at the end of a later frame.
		/// </summary>
		public static void Destroy (Object obj, float t = 0f) {
			Engine.destroyAt[(GameObject)obj] = Time.time + t;
		}

		/// <summary>
		/// Removes the object and its children from the scene now, calling their OnDestroy.
		/// </summary>
		public static void DestroyImmediate (Object obj) {
			GameObject o = (GameObject)obj;
			if (!Engine.scene.Remove (o)) {
				return;
			}
			Engine.destroyAt.Remove (o);
			o.SendMessage ("OnDestroy");
			foreach (Transform child in o.transform.children) {
				DestroyImmediate (child.gameObject);
			}
		}

		/// <summary>
		/// Includes components on inactive objects, unlike Unity's FindObjectOfType, which skips
		/// them by default.
		/// </summary>
		public static T FindObjectOfType<T> () {
			return Engine.scene.SelectMany (o => o.components).OfType<T> ().FirstOrDefault ();
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component> ();
		public Transform transform;
		public int layer;
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.scene.Add (this);
		}

		public T AddComponent<T> () where T : Component, new () {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		/// <summary>
		/// Only sets the flag: OnEnable and OnDisable are not called and children are not affected,
		/// unlike Unity.
		/// </summary>
		public void SetActive (bool value) {
			activeSelf = value;
		}

		public void SendMessage (string methodName, object value = null) {
			foreach (Component c in components.ToArray ()) {
				Engine.Call (c, methodName, value);
			}
		}

		/// <summary>
		/// Matches inactive objects too and only whole names, unlike Unity's Find, which returns
		/// active objects only and accepts a hierarchy path.
		/// </summary>
		public static GameObject Find (string name) {
			return Engine.scene.Find (o => o.name == name);
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 eulerAngles;
		internal List<Transform> children = new List<Transform> ();

		/// <summary>
		/// +z turned by the x, then the y angle; 90 degrees about x looks down.
		/// </summary>
		public Vector3 forward {
			get {
				double x = eulerAngles.x * Math.PI / 180, y = eulerAngles.y * Math.PI / 180;
				return new Vector3 ((float)(Math.Cos (x) * Math.Sin (y)), (float)-Math.Sin (x), (float)(Math.Cos (x) * Math.Cos (y)));
			}
		}

		public void Rotate (float x, float y, float z) {
			eulerAngles = eulerAngles + new Vector3 (x, y, z);
		}

		/// <summary>
		/// Never removes the transform from an earlier parent's children, whereas Unity moves it to
		/// the new parent.
		/// </summary>
		public void SetParent (Transform parent) {
			parent.children.Add (this);
		}

		public Transform FindChild (string name) {
			return children.Find (t => t.gameObject.name == name);
		}
	}

	public class RectTransform : Transform {
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		public static void print (object message) {
			Debug.Log (message);
		}
	}

	public class Camera : Component {
		/// <summary>
		/// There is no renderer: the point comes back unchanged.
		/// </summary>
		public Vector3 WorldToScreenPoint (Vector3 position) {
			return position;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}

		public static void Log (object message, Object context) {
			Log (message);
		}
	}

	public static class Time {
		public static float time {
			get { return (float)Engine.now; }
		}
	}

	public static class Input {
		public static bool GetKeyDown (KeyCode key) {
			return Engine.keys.Contains (key);
		}
	}

	public enum KeyCode {
		Escape,
		X,
	}

	public enum CursorLockMode {
		None,
		Locked,
		Confined,
	}

	public static class Cursor {
		public static CursorLockMode lockState;
		public static bool visible = true;
	}

	public static class Screen {
		public static int width;
	}

	public static class Application {
		public static bool quitCalled;

		public static void Quit () {
			quitCalled = true;
		}
	}

	public struct NetworkPlayer {
		public string ipAddress;
	}

	public static class Network {
		/// <summary>
		/// This machine's first IPv4 address, or loopback when it has none; looked up once.
		/// </summary>
		static readonly Lazy<string> address = new Lazy<string> (() => (Dns.GetHostAddresses (Dns.GetHostName ()).FirstOrDefault (a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback (a)) ?? IPAddress.Loopback).ToString ());

		public static NetworkPlayer player {
			get { return new NetworkPlayer { ipAddress = address.Value }; }
		}

		public static void Disconnect () {
			Debug.Log ("Network.Disconnect");
		}
	}
}
