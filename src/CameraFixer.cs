/*
 * Keeps this object from moving while the minigame controller is in the EnablePlayers state by
 * putting it back at the last position recorded outside that state.
 */
using DG.Tweening;
using UnityEngine;

public class CameraFixer : MonoBehaviour
{
    private MinigameController controller;
    private Vector3 lastPosition;

    private void Start()
    {
        controller = GameManager.Minigame;
    }

    private void Update()
    {
        if (controller.State == MinigameControllerState.EnablePlayers)
        {
            transform.position = lastPosition;
        }
        else
        {
            lastPosition = transform.position;
        }
    }

    /// <summary>
    /// The same check is repeated after all Update calls, so a move made by another script's Update
    /// during EnablePlayers is also undone before rendering.
    /// </summary>
    private void LateUpdate()
    {
        if (controller.State == MinigameControllerState.EnablePlayers)
        {
            transform.position = lastPosition;
        }
        else
        {
            lastPosition = transform.position;
        }
    }
}
