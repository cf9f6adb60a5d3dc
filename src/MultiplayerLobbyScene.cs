using UnityEngine;

/// <summary>
/// The 3D lobby scene behind the multiplayer lobby menu: the stage its player figures stand on and
/// the camera that shows it.
/// </summary>
public class MultiplayerLobbyScene : MonoBehaviour
{
    public Camera lobbyCamera;
    public Transform[] playerPositions;
}
