// A plain stand-in for the Unity engine's networking, not the engine: no sockets, no syncing.
// Starting and stopping only set the active state and write a log line; discovery only keeps its
// state, and the host hands it the broadcasts that arrive.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking {
	public class SyncVarAttribute : Attribute {
	}

	public class NetworkMessage {
	}

	public class NetworkWriter {
	}

	public class NetworkReader {
	}

	public class NetworkConnection {
	}

	public class NetworkBehaviour : MonoBehaviour {
		/// <summary>
		/// Set by the host for the local player.
		/// </summary>
		public bool isLocalPlayer;

		public bool isServer {
			get { return NetworkServer.active; }
		}

		public virtual bool OnSerialize (NetworkWriter writer, bool initialState) {
			return false;
		}

		public virtual void OnDeserialize (NetworkReader reader, bool initialState) {
		}
	}

	public record struct NetworkInstanceId (uint Value);

	public class NetworkIdentity : MonoBehaviour {
		static uint lastId;
		/// <summary>
		/// The id comes from a static counter as soon as the component is made, unlike Unity, where
		/// the server assigns it on spawn.
		/// </summary>
		public NetworkInstanceId netId = new NetworkInstanceId (++lastId);
	}

	public static class NetworkServer {
		public static bool active;
	}

	public class NetworkClient {
		public static bool active;
		public NetworkConnection connection = new NetworkConnection ();
	}

	public static class ClientScene {
		public static bool ready;
		public static List<short> localPlayers = new List<short> ();

		public static bool Ready (NetworkConnection conn) {
			ready = true;
			return true;
		}

		public static bool AddPlayer (short playerControllerId) {
			localPlayers.Add (playerControllerId);
			return true;
		}
	}

	public class NetworkManager : MonoBehaviour {
		public static NetworkManager singleton;
		public int networkPort = 7777;
		public string networkAddress = "localhost";
		public object matchMaker;
		public NetworkClient client;

		void Awake () {
			singleton = this;
		}

		public NetworkClient StartHost () {
			Set (true, true, "host started");
			return client;
		}

		public NetworkClient StartClient () {
			Set (NetworkServer.active, true, "client started");
			return client;
		}

		public bool StartServer () {
			Set (true, NetworkClient.active, "server started");
			return true;
		}

		public void StopHost () {
			Set (false, false, "host stopped");
		}

		public void StopClient () {
			Set (NetworkServer.active, false, "client stopped");
		}

		public void StopServer () {
			Set (false, NetworkClient.active, "server stopped");
		}

		void Set (bool server, bool clientActive, string what) {
			NetworkServer.active = server;
			NetworkClient.active = clientActive;
			client = clientActive ? client ?? new NetworkClient () : null;
			Debug.Log (what + ", " + networkAddress + ":" + networkPort);
		}
	}

	public class NetworkDiscovery : MonoBehaviour {
		public bool running, isServer, isClient;
		bool initialized;

		/// <summary>
		/// Always succeeds here, while Unity's Initialize can fail and return false.
		/// </summary>
		public bool Initialize () {
			initialized = true;
			return true;
		}

		public bool StartAsServer () {
			return Begin (true);
		}

		public bool StartAsClient () {
			return Begin (false);
		}

		bool Begin (bool server) {
			running = initialized;
			isServer = running && server;
			isClient = running && !server;
			return running;
		}

		public void StopBroadcast () {
			running = isServer = isClient = false;
		}

		public virtual void OnReceivedBroadcast (string fromAddress, string data) {
		}
	}
}
