/*
 * Publishes this camera's name tag mask to all shaders as the global _CameraNameTagMask before
 * each render.
 */
using UnityEngine;

public class NameTagRendererCamera : MonoBehaviour
{
	public float PlayerNameTagMask
    {
        set { m_playerNameTagMask = value; }
    }

    private float m_playerNameTagMask;

    public void OnPreRender()
    {
        // Adds 1, so a mask of 0 is sent as 1 and stays distinct from the 0 written in OnDestroy.
        Shader.SetGlobalFloat("_CameraNameTagMask", m_playerNameTagMask + 1);
    }

    public void OnDestroy()
    {
        Shader.SetGlobalFloat("_CameraNameTagMask", 0);
    }
}
