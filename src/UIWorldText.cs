/*
 * Floats a text label over a world position by drawing it on a screen-space canvas. Initialize
 * sets the text, colour, size, underlay and outline from a WorldTextData and restarts the
 * lifetime. The owner must then call UpdateText every frame. Each call advances time, samples the
 * data's alpha, height and scale curves, and projects the raised world point through the camera
 * into canvas-centred coordinates. IsAlive turns false once the lifetime ends, unless the label
 * was set to stay alive, in which case it holds until Kill clears that flag.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIWorldText : MonoBehaviour
{
    public float TimeAlive
    {
        get
        {
            return m_timeAlive;
        }
    }

    public bool IsAlive
    {
        get
        {
            return m_isAlive;
        }
    }

    public bool Active
    {
        get
        {
            return m_active;
        }
        set
        {
            m_textMesh.enabled = value;
            m_active = value;
        }
    }

    public void SetCamera(Camera camera)
    {
        m_camera = camera;
    }

    public void Awake()
    {
        m_textMesh = GetComponentInChildren<TextMeshProUGUI>();
    }

    public void Initialize(string textString, Vector3 position, float timeToLive, WorldTextData worldTextData, RectTransform canvasRect, bool stayAlive = false)
    {
        m_position = position;
        m_timeToLive = timeToLive;
        m_stayAliveUntilManuallyDisabled = stayAlive;
        m_textData = worldTextData;
        m_canvasRect = canvasRect;
        
        // This covers the case where Awake has not yet run to cache the text component.
        if (m_textMesh == null)
        {
            m_textMesh = GetComponentInChildren<TextMeshProUGUI>();
        }
        Active = true;

        m_camera = GameManager.CurrentCamera();

        m_textMesh.text = textString;

        m_textMesh.color = m_textData.text_color;
        m_textMesh.fontSize = m_textData.font_size;

        var material = m_textMesh.fontMaterial;

        if (m_textData.shadow)
        {
            material.EnableKeyword("UNDERLAY_ON");
            material.SetColor("_UnderlayColor", m_textData.shadow_color);
        }
        else
        {
            material.DisableKeyword("UNDERLAY_ON");
        }

        if (m_textData.outline)
        {
            material.SetColor("_OutlineColor", m_textData.outline_color);
            material.SetFloat("_OutlineWidth", m_textData.outlineEffectDistance);
        }
        else
        {
            material.SetFloat("_OutlineWidth", 0);
        }

        m_timeAlive = 0f;
        m_isAlive = true;
    }

    public void UpdateText()
    {
        if (m_isAlive && m_textMesh != null)
        {
            // Time advances at double speed, so a timeToLive of 2 runs out after about one real
            // second.
            m_timeAlive += Time.deltaTime * 2.0f;

            if (m_stayAliveUntilManuallyDisabled)
            {
                // A stay-alive label freezes at three quarters of its lifetime, for example 1.5 of
                // 2, so the curves hold at time 0.75 until Kill lets the lifetime run out.
                m_timeAlive = Mathf.Min(m_timeAlive, m_timeToLive * 0.75f);
            }
            else
            {
                if (m_timeAlive > m_timeToLive)
                {
                    m_isAlive = false;
                }
            }

            // This normalised time runs from 0 at the start to about 1 at expiry, and every curve
            // is sampled with it.
            float time = m_timeAlive / m_timeToLive;
            var color = m_textMesh.color;
            color.a = m_textData.alpha.Evaluate(time);
            m_textMesh.SetTextColor(color);

            m_currentHeight = m_textData.height.Evaluate(time);
            
            float scale = m_textData.scale.Evaluate(time);
            m_textMesh.rectTransform.localScale = new Vector3(scale, scale, 1f);
            
            //converting world space to screenspace

            Vector3 screenPos = m_position + new Vector3(0.0f, m_currentHeight * m_textData.text_height, 0.0f);
            // It starts negative, so the label stays hidden when no camera is set.
            float dot = -1.0f;
            if (m_camera != null)
            {
                // A positive dot product between the camera's forward vector and the direction to
                // the point means the point lies in front of the camera.
                dot = Vector3.Dot(m_camera.transform.forward, (screenPos - m_camera.transform.position).normalized);
            }

            m_textMesh.enabled = dot > 0.0f;

            Vector2 ViewportPosition = -Vector2.one;
            if (m_camera != null)
            {
                ViewportPosition = m_camera.WorldToViewportPoint(m_position + new Vector3(0.0f, m_currentHeight * m_textData.text_height, 0.0f));
            }
            // Viewport coordinates from 0 to 1 are mapped onto a canvas whose origin is its
            // centre: x 0.75 on an 800-wide canvas gives 600 - 400 = 200.
            Vector2 WorldObject_ScreenPosition = new Vector2(
            ((ViewportPosition.x * m_canvasRect.sizeDelta.x) - (m_canvasRect.sizeDelta.x * 0.5f)),
            ((ViewportPosition.y * m_canvasRect.sizeDelta.y) - (m_canvasRect.sizeDelta.y * 0.5f)));

            m_textMesh.rectTransform.anchoredPosition = WorldObject_ScreenPosition;
        }
    }

    public void Kill()
    {
        m_stayAliveUntilManuallyDisabled = false;
    }

    private float m_timeToLive;
    private Vector3 m_position;
    private WorldTextData m_textData;
    private Camera m_camera;
    private float m_currentHeight;
    private float m_timeAlive;
    private bool m_isAlive;
    private bool m_stayAliveUntilManuallyDisabled;
    private TextMeshProUGUI m_textMesh;
    private RectTransform m_canvasRect;
    private bool m_active;
}
