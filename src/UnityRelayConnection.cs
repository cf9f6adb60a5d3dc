using System.Net;
using Unity.Networking.Transport;

/// <summary>
/// A relay transport connection and the made-up endpoint NetUnityRelay gives it, so the game's
/// network layer can address the peer behind it like any other endpoint.
/// </summary>
public class UnityRelayConnection
{
    public NetworkConnection connection;
    public IPEndPoint virtualEndPoint;

    public UnityRelayConnection()
    {
    }

    public UnityRelayConnection(NetworkConnection connection)
    {
        this.connection = connection;
    }
}
