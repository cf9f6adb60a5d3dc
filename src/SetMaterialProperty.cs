/*
 * On enable, replaces the renderer's shared material with a copy of it and sets the copy's _Color
 * and _EmissionAddStrength, so other renderers keep the original.
 */
using UnityEngine;

public class SetMaterialProperty : MonoBehaviour
{
    [SerializeField] private Color itsColor;
    [SerializeField] private Renderer itsRenderer;

    private void OnEnable()
    {
        SetPropertyBlock();
    }

    private void SetPropertyBlock()
    {
        itsRenderer.sharedMaterial = new Material(itsRenderer.sharedMaterial);
        itsRenderer.sharedMaterial.SetColor("_Color", itsColor);
        itsRenderer.sharedMaterial.SetFloat("_EmissionAddStrength", 0.2f);
    }
}
