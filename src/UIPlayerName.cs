/*
 * Drives one player nametag, either screen-space or one of the world-space kinds. Setup fills in
 * the name and colours and starts the tag hidden through canvas group alpha 0. For world-space
 * tags it also assigns a mask material chosen by the player's GlobalID. Each frame the caller
 * moves the tag with UpdatePosition and fades it with SetDesiredVisibility, and world-space tags
 * rewrite their material's size and depth-test settings on every update. Refresh picks up a
 * changed player name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerName : MonoBehaviour
{
    [SerializeField]
    private Text m_nameText;
    [SerializeField]
    private Image m_background;
    [SerializeField]
    private UIPlayerNameTagType m_tagType;
    [SerializeField]
    private Material[] m_worldSpaceMaskMaterials;

    [SerializeField]
    private RectTransform m_rectTransform;

    // outline around the player's name
    [SerializeField]
    private NicerOutline m_outline;

    // stays centered around object
    [SerializeField]
    private RectTransform m_playerNameRect;

    // used to show/hide
    [SerializeField]
    private CanvasGroup m_canvasGroup;

    private Canvas m_canvas;

    // material to show/hide via stencil buffer
    private Material m_curMaterial;

    private GamePlayer m_player;
    private bool m_hasWarnedCameraMissing;

    public void Setup(GamePlayer player, UIPlayerNameTagType tagType)
    {
        Debug.Log($"<color=magenta>Setup nametag for player {player.Name} with type {tagType}</color>");

        m_player = player;
        m_tagType = tagType;

        gameObject.SetActive(true);
        m_canvasGroup.alpha = 0;

        m_nameText.text = player.Name;
        m_nameText.color = player.Color.uiColor;

        m_outline.effectColor = player.Color.textOutlineColor;

        if (m_tagType != UIPlayerNameTagType.ScreenSpace)
        {
            // GlobalID indexes the material array, so the array needs an entry for every id in
            // use.
            SetMaterial(m_worldSpaceMaskMaterials[player.GlobalID]);
        }
    }

    public void SetDesiredVisibility(bool isVisible)
    {
        // did this with canvasgroup so we can animate/fade in the future
        float speed = 0.1f;
        // Each call moves alpha by at most 0.1, so a full fade from 0 to 1 takes ten calls. A
        // single call only nudges it.
        float desiredAmount = isVisible ? 1f : 0f;
        m_canvasGroup.alpha = Mathf.MoveTowards(m_canvasGroup.alpha, desiredAmount, speed);
    }

    public void SetCanvas(Canvas canvas)
    {
        m_canvas = canvas;
    }

    public void UpdatePosition(Camera camera, Vector3 target, Vector3 worldOffset, Vector3 uiOffset)
    {
        if (m_tagType != UIPlayerNameTagType.ScreenSpace)
        {
            UpdateMaterialProperties();
        }

        Vector3 pos = target + worldOffset;

        // we use no-op rect transforms, so we have to do this to do screen space ui
        if (m_tagType == UIPlayerNameTagType.ScreenSpace)
        {
            // Without a camera the tag stays where it was. The error is logged once per nametag,
            // guarded by m_hasWarnedCameraMissing.
            if (camera != null)
            {
                // The screen point in pixels, plus uiOffset, becomes the transform position.
                transform.position = camera.WorldToScreenPoint(pos) + uiOffset;
            }
            else if (!m_hasWarnedCameraMissing)
            {
                Debug.LogError("nametag missing camera for minigame " + GameManager.Minigame.name);
                m_hasWarnedCameraMissing = true;
            }
        }
        else
        {
            // World-space tags sit at the world position, and uiOffset shifts only the inner name
            // rect.
            m_playerNameRect.anchoredPosition = uiOffset;
            transform.position = pos;
        }
    }

    public Material GetMaterial()
    {
        return m_curMaterial;
    }

    public void SetMaterial(Material material)
    {
        m_curMaterial = material;

        // The text and the background get the same material, so the property changes in
        // UpdateMaterialProperties apply to both.
        m_nameText.material = material;
        m_background.material = material;
        UpdateMaterialProperties();
    }

    private void UpdateMaterialProperties()
    {
        // The two world-size kinds turn constant screen size off, and every other kind turns it
        // on. The shader float and the keyword are both set so they stay in step.
        if (m_tagType == UIPlayerNameTagType.WorldSpaceWorldSize || m_tagType == UIPlayerNameTagType.WorldSpaceWorldSizeOccluded)
        {
            m_curMaterial.SetFloat("_UseConstantScreenSize", 0);
            m_curMaterial.DisableKeyword("CONSTANT_SCREEN_SIZE");
        }
        else
        {
            m_curMaterial.SetFloat("_UseConstantScreenSize", 1);
            m_curMaterial.EnableKeyword("CONSTANT_SCREEN_SIZE");
        }

        // Only the occluded kind depth-tests with LessEqual, so scene geometry can hide it. The
        // other kinds draw with Always.
        if (m_tagType == UIPlayerNameTagType.WorldSpaceWorldSizeOccluded)
        {
            m_curMaterial.SetFloat("_ZTest", (float)UnityEngine.Rendering.CompareFunction.LessEqual);
        }
        else
        {
            m_curMaterial.SetFloat("_ZTest", (float)UnityEngine.Rendering.CompareFunction.Always);
        }
    }

    public void Refresh()
    {
        // The text is written only when the name has changed. Before Setup, m_player is null and
        // nothing happens.
        if (m_player != null && m_player.Name != m_nameText.text)
        {
            m_nameText.text = m_player.Name;
        }
    }
}
