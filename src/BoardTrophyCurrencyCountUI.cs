using UnityEngine;

public class BoardTrophyCurrencyCountUI : MonoBehaviour
{
    [SerializeField] private UnlockCurrencyCounter m_currencyCounter;
    [SerializeField] private Transform m_trophyTarget;
    [SerializeField] private GameObject m_currencyEarnPrefab;
    [SerializeField] private RectTransform m_positioningParent; // The object whose anchored position will be slid up and down to show/hide
    private readonly float m_yDistanceOffscreen = 120f; // How many pixels to hide asset below screen until time to show
    private readonly float m_maxDisplayTime = 3f; // About how long to display after showing
    private Vector3 m_hiddenPosition;
    private Vector3 m_shownPosition;
    private float m_displayTimer; // Only active when shown and counts down towards time to hide

    private void Start()
    {
        m_shownPosition = m_positioningParent.anchoredPosition; // The default position is considered the shown position
        // The hidden position is m_yDistanceOffscreen (120) units up the anchored y axis from the
        // shown one, so a shown y of -50 gives a hidden y of 70.
        m_hiddenPosition = m_positioningParent.anchoredPosition + (Vector2.up * m_yDistanceOffscreen);
        // Starts hidden, and stays hidden until the first trophy calls Show.
        m_positioningParent.anchoredPosition = m_hiddenPosition;
    }

    private void OnDisable()
    {
        // Stops any running tween and clears the timer, so a re-enabled counter starts hidden with
        // no pending hide.
        m_positioningParent.LeanCancel();
        m_displayTimer = 0f;
        m_positioningParent.anchoredPosition = m_hiddenPosition; // Reset in case we are interrupting a hide tween
    }

    private void Update()
    {
        // Hide after timer has expired
        if(m_displayTimer > 0f)
        {
            // The countdown runs only while the timer is positive. Each Show resets it to 3
            // seconds, so repeated trophies keep the counter visible.
            m_displayTimer -= Time.deltaTime;
            if(m_displayTimer <= 0f)
            {
                Hide();
            }
        }
    }

    /// <summary>
    /// Takes in an in-world position (world space) and spawns a trophy effect based on that position
    /// </summary>
    public void GiveTrophyFromPlayerPosition(GamePlayer player, int amount)
    {
        // Converts world space to screen pixels, then to canvas units by scaling with canvas size
        // over screen size. On a 1920x1080 screen with a 960x540 canvas, pixel (960,540) becomes
        // (480,270), plus 40 up gives (480,310).
        Vector2 playerspos = Camera.main.WorldToScreenPoint(player.BoardObject.transform.position);
        Vector2 canvaspos = ((RectTransform)GetComponentInParent<Canvas>().transform).sizeDelta;
        Vector2 ratiopos = new Vector2(playerspos.x / Screen.width, playerspos.y / Screen.height);
        Vector2 canvascoord = new Vector2(ratiopos.x * canvaspos.x, ratiopos.y * canvaspos.y);
        Vector2 anchoredTarget = canvascoord + Vector2.up * 40.0f; // Add the offset to start the trophy slightly above the player

        GiveTrophyFromUIPosition(anchoredTarget, amount);
    }

    /// <summary>
    /// Takes in a position based on slot screen coordinates and spawns a trophy effect based on that position
    /// </summary>
    public void GiveTrophyFromScreenPixelPosition(Vector2 screenPixelPosition, int amount)
    {
        // Same screen-to-canvas scaling as above, but without the upward offset.
        var playerspos = screenPixelPosition;
        Vector2 canvaspos = ((RectTransform)GetComponentInParent<Canvas>().transform).sizeDelta;
        Vector2 ratiopos = new Vector2(playerspos.x / Screen.width, playerspos.y / Screen.height);
        Vector2 canvascoord = new Vector2(ratiopos.x * canvaspos.x, ratiopos.y * canvaspos.y);
        GiveTrophyFromUIPosition(canvascoord, amount);
    }

    /// <summary>
    /// Spawns a trophy in the game UI and tweens it to the trophy count display
    /// </summary>
    /// <param name="UIPixelPosition">Pixel position from bottom-left, based on canvas sizing</param>
    public void GiveTrophyFromUIPosition(Vector2 UIPixelPosition, int amount)
    {
        // Slides the counter in before spawning, so it is on its way in while the trophy flies
        // toward it.
        Show();

        // Set up and start the trophy effect
        var trophy = Instantiate(m_currencyEarnPrefab, transform.parent.parent);
        var effect = trophy.GetComponent<CurrencyEarnCollectUI>();
        effect.SetEndTarget(m_trophyTarget);
        effect.AddEndPosOffset(Vector2.down * m_yDistanceOffscreen); // Adjusts for the slide hiding offset
        effect.SetStartScreenPosition(UIPixelPosition);
        effect.SetCurrencyCounter(m_currencyCounter);
        effect.StartAnimation(amount);
    }

    private void Show()
    {
        // Cancels first so a running hide tween cannot fight the show tween.
        m_positioningParent.LeanCancel();
        LeanTween.moveY(m_positioningParent, m_shownPosition.y, 0.25f).setEaseOutQuad();
        m_displayTimer = m_maxDisplayTime;
    }

    private void Hide()
    {
        m_positioningParent.LeanCancel();
        // Leaves the timer alone because Update only calls this once the timer has reached zero or
        // below.
        LeanTween.moveY(m_positioningParent, m_hiddenPosition.y, 0.25f).setEaseInQuad();
    }
}
