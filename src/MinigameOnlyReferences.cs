/*
 * Inspector-assigned scene references: the lobby scene, the podiums and the podium camera.
 */
using UnityEngine;
using DG.Tweening;

public class MinigameOnlyReferences : MonoBehaviour
{
    public MultiplayerLobbyScene multiplayerLobbyScene;
    public MinigamesOnlyPodium[] Podiums;
    public Camera PodiumCamera;
}
