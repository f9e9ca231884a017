// Stand-in for the multiplayer server client: never connected, so there is no room and nothing is sent.
using UnityEngine;

public enum PhotonTargets
{
	AllViaServer,
	Others
}

/// <summary>
/// A room of the server; there is none without a connection.
/// </summary>
public class Room
{
}

public static class PhotonNetwork
{
	public static bool connectedAndReady
	{
		get { return false; }
	}

	public static Room room
	{
		get { return null; }
	}

	public static bool isMasterClient
	{
		get { return false; }
	}
}

/// <summary>
/// Sends remote calls to the players of the room; without a connection each call is refused
/// with an error, as the client does.
/// </summary>
public class PhotonView : MonoBehaviour
{
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		Debug.LogError("RPC " + methodName + " was not sent: the client is not connected");
	}
}
