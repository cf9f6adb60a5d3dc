using System.Collections;
using UnityEngine;

/// <summary>
/// Represents the clients side for a network ID and the object that will receive the network messages being send on said ID.
/// </summary>
public class NetworkID : MonoBehaviour
{
    private MonoBehaviour m_targetBehaviour;
    public MonoBehaviour TargetBehaviour { get => m_targetBehaviour; set => m_targetBehaviour = value; }
    public bool IsRegistered { get; private set; }
    /// <summary>
    /// int.MinValue means no ID has been assigned yet.
    /// </summary>
    public int ID { get; private set; } = int.MinValue;

    public void Awake()
    {
        Register();
    }

    private IEnumerator WaitForBoard()
    {
        //This should in theory never happen.
        if (GameManager.Board == null)
        {
            yield return new WaitUntil(() => GameManager.Board != null);
        }
        GameManager.Board.RegisterNetworkIDObject(this);
        IsRegistered = true;
    }

    public void SetID(int id, bool register = true)
    {
        ID = id;
        if (register)
        {
            Register();
        }
    }

    public void ForceRegister()
    {
        Register();
    }

    private void Register()
    {
        // Objects under the SteamManager never register with the board.
        if (GetComponentInParent<SteamManager>() != null)
        {
            return;
        }

        // Awake only registers if a target is already set. Otherwise registration waits for SetID
        // or ForceRegister.
        if (TargetBehaviour == null)
        {
            return;
        }

        if (!IsRegistered)
        {
            // Registration is deferred until the board exists. IsRegistered stays false until
            // then.
            GameManager.DoCoroutine(WaitForBoard());
        }
    }

    public void OnDestroy()
    {
        if (GameManager.Board != null)
        {
            GameManager.Board.RemoveNetworkID(this);
        }
    }

    public static implicit operator int(NetworkID netID)
    {
        return netID.ID;
    }
}
