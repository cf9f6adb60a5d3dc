/*
 * Animates the Workshop rating popup driven by the WorkshopVotePopup on the same object,
 * subscribing to its show, hide and vote events. Showing fills in the title, preview image and
 * timer, then slides the panel up; each frame the timer fill mirrors the remaining display time
 * unless paused. A vote locks the other buttons, freezes the timer, shakes that side's icons and
 * tints its borders. Hiding disables every button and slides the panel down, and only when that
 * slide completes are buttons, timer and border colours reset for the next showing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WorkshopVotePopupUI : MonoBehaviour
{
    /// <summary>
    /// Anchored y of the hidden and shown panel; both slide tweens move between these two values in
    /// 0.3 seconds.
    /// </summary>
    private readonly float m_hideYValue = -100f;
    private readonly float m_showYValue = 64f;
    
    private WorkshopVotePopup m_workshopVotePopup;
    private RectTransform m_rectTransform;
    private CanvasGroup m_canvasGroup;
    
    private static readonly Color32 m_green = new Color32(90, 214, 120, 255);
    private static readonly Color32 m_red = new Color32(224, 102, 102, 255);
    private static readonly Color32 m_grey = new Color32(193, 193, 193, 255);

    [SerializeField] private Texture2D m_missingPreviewImage;
    
    [SerializeField] private Image m_timerImage;
    [SerializeField] private RawImage m_previewImage;
    [SerializeField] private TextMeshProUGUI m_titleText;

    [Header("Buttons")]
    [SerializeField] private Button m_upvoteButton;
    [SerializeField] private Button m_downvoteButton;
    [SerializeField] private Button m_closeButton;

    [SerializeField] private GameObject[] m_downvoteImages;
    [SerializeField] private GameObject[] m_upvoteImages;
    [SerializeField] private Image[] m_downvoteBorderImages;
    [SerializeField] private Image[] m_upvoteBorderImages;

    /// <summary>
    /// Set by a vote or a hide so the timer fill stays where it was; cleared only when the
    /// slide-off completes.
    /// </summary>
    private bool m_visuallyPauseTimer = false;
    
    private void Awake()
    {
        m_workshopVotePopup = GetComponent<WorkshopVotePopup>();
        m_rectTransform = GetComponent<RectTransform>();
        m_canvasGroup = GetComponent<CanvasGroup>();
        // Starts invisible and lowered, so nothing shows before the first OnShowPopup.
        m_canvasGroup.alpha = 0.0f;
        m_rectTransform.anchoredPosition = Vector2.up * m_hideYValue;
    }

    private void OnEnable()
    {
        // Relies on Awake having cached m_workshopVotePopup, which Unity runs before OnEnable on
        // the same component.
        m_workshopVotePopup.OnShowPopup += ShowPopup;
        m_workshopVotePopup.OnHidePopup += HidePopup;
        m_workshopVotePopup.OnVoteDown += DownVote;
        m_workshopVotePopup.OnVoteUp += UpVote;
    }

    private void OnDisable()
    {
        m_workshopVotePopup.OnShowPopup -= ShowPopup;
        m_workshopVotePopup.OnHidePopup -= HidePopup;
        m_workshopVotePopup.OnVoteDown -= DownVote;
        m_workshopVotePopup.OnVoteUp -= UpVote;
    }

    private void Update()
    {
        if (m_visuallyPauseTimer == false)
        {
            m_timerImage.fillAmount = m_workshopVotePopup.GetNormalizedTimeRemaining();
        }
    }

    private void ShowPopup()
    {
        UpdateModDetails();
        SlideOnScreen();
    }

    private void HidePopup()
    {
        m_visuallyPauseTimer = true;
        m_upvoteButton.interactable = false;
        m_downvoteButton.interactable = false;
        m_closeButton.interactable = false;
        SlideOffScreen();
    }

    private void UpdateModDetails()
    {
        m_timerImage.fillAmount = m_workshopVotePopup.GetNormalizedTimeRemaining();
        //If the preview image hasn't beend downloaded yet, use the missing texture instead.
        m_previewImage.texture = m_workshopVotePopup.GetModPreviewImage() != null ? m_workshopVotePopup.GetModPreviewImage() : m_missingPreviewImage;
        // E.g. a title of Lava Race shows as RATE LAVA RACE?
        m_titleText.text = "RATE " + m_workshopVotePopup.GetModTitle().ToUpper() + "?";
    }

    private void ShakeRotateGameObject(GameObject go)
    {
        const float rotateDegrees = 20.0f;
        const float duration = 0.42f;
        const float endDuration = 1.6f;
            
        // Endless looping shake of 20 degrees around the local forward axis, each cycle lasting
        // 0.42 seconds.
        LTDescr shakeTween = LeanTween.rotateAroundLocal(go, Vector3.forward, rotateDegrees, duration)
            .setEase(LeanTweenType.easeShake)
            .setLoopClamp()
            .setRepeat(-1);
            
        // A second 1.6 second tween eases from 20 to 0 and writes that into the shake's target, so
        // the swing dies out while the loop keeps repeating.
        LeanTween.value(go, rotateDegrees, 0f, endDuration).setOnUpdate(val =>
            shakeTween.setTo(Vector3.right * val)).setEase(LeanTweenType.easeOutQuad);
    }
    
    [ContextMenu("Downvote")]
    private void DownVote()
    {
        // Only the upvote and close buttons are locked here; the downvote button stays
        // interactable until HidePopup locks all three.
        m_closeButton.interactable = false;
        m_upvoteButton.interactable = false;
        m_visuallyPauseTimer = true;

        foreach (GameObject icon in m_downvoteImages)
        {
            ShakeRotateGameObject(icon);
        }

        foreach (Image borderImage in m_downvoteBorderImages)
        {
            borderImage.color = m_red;
        }
    }

    [ContextMenu("Upvote")]
    private void UpVote()
    {
        m_closeButton.interactable = false;
        m_downvoteButton.interactable = false;
        m_visuallyPauseTimer = true;
        
        foreach (GameObject icon in m_upvoteImages)
        {
            ShakeRotateGameObject(icon);
        }

        foreach (Image borderImage in m_upvoteBorderImages)
        {
            borderImage.color = m_green;
        }
    }

    private void SlideOnScreen()
    {
        // Cancels tweens on this object without running their completion callbacks.
        LeanTween.cancel(gameObject, false);
        // Alpha jumps to 1 at once; only the position is tweened.
        m_canvasGroup.alpha = 1.0f;
        LeanTween.value(gameObject, m_hideYValue, m_showYValue, 0.3f)
            .setEase(LeanTweenType.easeInOutExpo)
            .setOnUpdate( f =>
            {
                m_rectTransform.anchoredPosition = Vector2.up * f;
            });
    }

    private void SlideOffScreen()
    {
        LeanTween.cancel(gameObject, false);
        LeanTween.value(gameObject, m_showYValue, m_hideYValue, 0.3f)
            .setEase(LeanTweenType.easeInOutExpo)
            .setOnUpdate( f =>
            {
                m_rectTransform.anchoredPosition = Vector2.up * f;
            }).setOnComplete(() =>
            {
                m_canvasGroup.alpha = 0.0f;
                m_downvoteButton.interactable = true;
                m_upvoteButton.interactable = true;
                m_closeButton.interactable = true;
                m_visuallyPauseTimer = false;
                foreach (Image borderImage in m_upvoteBorderImages)
                {
                    borderImage.color = m_grey;
                }

                foreach (Image borderImage in m_downvoteBorderImages)
                {
                    borderImage.color = m_grey;
                }
            });
    }
}
