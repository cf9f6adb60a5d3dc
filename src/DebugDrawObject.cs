/*
 * Forwards this camera's pre-cull and post-render callbacks to the shared DebugDraw instance.
 */
using UnityEngine;

public class DebugDrawObject : MonoBehaviour
{
    private void OnPreCull()
    {
        DebugDraw.Instance.OnPreCull();
    }

    private void OnPostRender()
    {
        DebugDraw.Instance.OnPostRender();
    }
}
