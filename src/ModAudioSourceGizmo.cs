/*
 * When the audio source has any spatial blend, draws two 16-segment wire spheres at its position,
 * sized by its min and max distance, in the editor's audio colour.
 */
using UnityEngine;
public class ModAudioSourceGizmo : ModGizmo
{
    public override void OnDrawGizmo()
    {
        ModAudioSource src = (ModAudioSource)Behaviour;

        DebugDraw.Instance.SetColor(EditorSystem.Instance.m_audioSourceColor);
        DebugDraw.Instance.SetMatrix(Matrix4x4.TRS(src.transform.position, Quaternion.identity, Vector3.one));
        if (src.spatialBlend != 0)
        {
            DebugDraw.Instance.DrawWireSphere(Vector3.zero, src.minDistance, 16, 360);
            DebugDraw.Instance.DrawWireSphere(Vector3.zero, src.maxDistance, 16, 360);
        }
    }
}
