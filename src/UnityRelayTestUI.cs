/*
 * Provides button handlers for trying out the relay flow: one hosts, and the other joins with a
 * typed code. Each handler starts a coroutine that creates the NetUnityRelay singleton as host or
 * client and waits for the interface to initialize. It then waits for server creation or for the
 * join-code connection, logging the outcomes. Success comes from the callback result and is
 * checked only after the task completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnityRelayTestUI : MonoBehaviour
{
    [SerializeField]
    private InputField m_joinCodeInput;

    public void UI_StartRelayServer()
    {
        StartCoroutine(StartRelayServer());
    }

    public void UI_JoinGameFromCode()
    {
        StartCoroutine(JoinGameFromCode(m_joinCodeInput.text));
    }

    private IEnumerator StartRelayServer()
    {
        NetUnityRelay.Create(true);

        // The callback sets this flag. It stays false unless the callback reports Success.
        bool initSuccess = false;

        var initTask = NetUnityRelay.Instance.InitializeRelayInterface((result) =>
        {
            if (result == UnityRelayResultType.Success)
            {
                initSuccess = true;
            }
        });

        // WaitUntil polls once per frame, so the wait does not block the main thread.
        yield return new WaitUntil(() => initTask.IsCompleted);

        if (initSuccess)
        {
            Debug.LogError("Done Signing In!");

            bool serverCreationSuccess = false;
            var createServerTask = NetUnityRelay.Instance.CreateRelayServer((result) =>
            {
                if (result == UnityRelayResultType.Success)
                {
                    serverCreationSuccess = true;
                }
            });
            yield return new WaitUntil(() => createServerTask.IsCompleted);

            if (serverCreationSuccess)
            {
                Debug.LogError("Success creating relay server");
            }
            else
            {
                Debug.LogError("Failed creating relay server");
            }
        }
        else
        {
            Debug.LogError("Failed signing in to unity services");
        }
    }

    private IEnumerator JoinGameFromCode(string joinCode)
    {
        // Passing false creates the relay as a client rather than as the host.
        NetUnityRelay.Create(false);

        bool initSuccess = false;

        var initTask = NetUnityRelay.Instance.InitializeRelayInterface((result) =>
        {
            if (result == UnityRelayResultType.Success)
            {
                initSuccess = true;
            }
        });

        yield return new WaitUntil(() => initTask.IsCompleted);

        if (initSuccess)
        {
            bool joinSuccess = false;
            var joinTask = NetUnityRelay.Instance.ConnectWithJoinCode(joinCode, (result) =>
            {
                if (result == UnityRelayResultType.Success)
                {
                    joinSuccess = true;
                }
            });

            yield return new WaitUntil(() => joinTask.IsCompleted);

            // The Lidgren connect starts only after a successful relay join. If initialization
            // fails, this path logs nothing.
            Debug.LogError($"JoinResult = {joinSuccess}");
            if (joinSuccess)
            {
                NetUnityRelay.Instance.DoLidgrenConnect();
            }
        }
    }
}
