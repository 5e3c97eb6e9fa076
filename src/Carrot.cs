/*
 * An empty NetworkBehaviour with no members of its own.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Carrot : NetworkBehaviour {
}
