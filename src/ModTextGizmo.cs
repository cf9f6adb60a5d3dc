/*
 * Outlines a text element's rect in yellow in its local space, using the rect transform's
 * sizeDelta as the square's size, then resets the draw matrix.
 */
using UnityEngine;

public class ModTextGizmo : ModGizmo
{
    private ModText m_text;
    private static readonly Color32 m_lineColor = new Color32(62, 202, 229, 255);

    public override void OnDrawConstantGizmo()
    {
        m_text = (ModText)Behaviour;

        DebugDraw.Instance.SetColor(m_lineColor);
        DebugDraw.Instance.SetMatrix(m_text.transform.localToWorldMatrix);
        Vector2 size = m_text.GetComponent<RectTransform>().sizeDelta;

        DebugDraw.Instance.SetColor(Color.yellow);
        DebugDraw.Instance.DrawWireSquare(size, Vector3.forward);
        DebugDraw.Instance.SetMatrix(Matrix4x4.identity);
    }
}
