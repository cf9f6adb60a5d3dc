/*
 * Draws the camera's frustum in the camera colour, placed at the camera's position and rotation
 * with unit scale.
 */
using UnityEngine;

public class ModCameraGizmo : ModGizmo
{
    public override void OnDrawGizmo()
    {
        ModCamera camera = (ModCamera)Behaviour;
        DebugDraw.Instance.SetColor(EditorSystem.Instance.m_cameraColor);
        DebugDraw.Instance.SetMatrix(Matrix4x4.TRS(camera.transform.position, camera.transform.rotation, Vector3.one));
        DebugDraw.Instance.DrawFrustrum(camera.GetCam());
    }
}
