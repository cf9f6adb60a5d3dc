/*
 * Drives a health bar from a current and maximum value. SetHealthPercent and SetHealthValues first
 * make sure the text's starting scale is recorded, then call UpdateHealthBar. UpdateHealthBar sets
 * the fill amount, the fill colour, the number text and the two vertex colours of the text's
 * UIGradient from two gradients evaluated at current/max. It also pops the text scale to 1.75, and
 * Update eases it back each frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MinigameUIHealthBar : MonoBehaviour
{
    public Image m_healthFill;
    public Image m_healthBorder;
    public Text m_healthText;
    public Gradient m_gradient;
    public Gradient m_textSecondGradient;
    private UIGradient m_textUIGradient;
    /// <summary>
    /// Scale the text jumps to on each UpdateHealthBar call, before Update shrinks it back toward
    /// m_healthScaleOriginal.
    /// </summary>
    private readonly float m_healthScaleOnHit = 1.75f;
    private readonly float m_healthTextShrinkSpeedMultiplier = 0.1f;
    /// <summary>
    /// Stays zero until InitializeHealthBar records the text's x scale; Update eases toward this
    /// value.
    /// </summary>
    private float m_healthScaleOriginal = 0.0f;
    private int m_currentHealth = 100;
    private int m_maxHealth = 100;
    private bool m_isInitialized = false;

    public void SetColor(Color color) => m_healthBorder.color = color;

    private void Start()
    {
        if (m_textUIGradient == null)
        {
            m_textUIGradient = m_healthText.GetComponent<UIGradient>();
        }
    }

    /// <summary>
    /// Berechnet den Ursprungs-Scale des Textes, um später Änderungen rückgängig zu machen und natürlich aussehende Skalierungsänderungen zu benutzen.
    /// </summary>
    public void InitializeHealthBar()
    {
        // Without this guard, a later call could capture the enlarged on-hit scale as the
        // original.
        if (m_isInitialized)
        {
            return;
        }

        m_healthScaleOriginal = m_healthText.rectTransform.localScale.x;
        m_isInitialized = true;
    }

    public void SetHealthPercent(float percent)
    {
        if (!m_isInitialized)
        {
            InitializeHealthBar();
        }

        m_maxHealth = 100;
        // For example, 0.456 becomes 46 against a max of 100, so the text shows 46 and the fill is
        // 0.46.
        m_currentHealth = Mathf.RoundToInt(percent * 100.0f);
        UpdateHealthBar();
    }

    public void SetHealthValues(int currentHealth, int maxHealth)
    {
        if (!m_isInitialized)
        {
            InitializeHealthBar();
        }

        m_maxHealth = maxHealth;
        m_currentHealth = currentHealth;
        UpdateHealthBar();
    }

    /// <summary>
    /// Setzt den Gradienten und die Lebensanzeige den aktuellen Lebenswerten entsprechend.
    /// </summary>
    public void UpdateHealthBar()
    {
        if (m_healthText == null)
        {
            return;
        }

        if (m_textUIGradient == null)
        {
            m_textUIGradient = m_healthText.GetComponent<UIGradient>();
        }

        // For example, 30 of 120 gives 0.25, which sets the fill amount and picks both gradient
        // colours.
        float percent = (float)m_currentHealth / (float)m_maxHealth;
        Color gradientColor = m_gradient.Evaluate(percent);
        Color textSecondGradientColor = m_textSecondGradient.Evaluate(percent);
        m_healthFill.fillAmount = percent;
        m_healthFill.color = gradientColor;
        m_healthText.text = $"{m_currentHealth}";
        m_healthText.rectTransform.localScale = m_healthScaleOnHit * Vector3.one;

        m_textUIGradient.vertex1 = gradientColor;
        m_textUIGradient.vertex2 = textSecondGradientColor;
    }

    /// <summary>
    /// Verkleinert die Lebensanzeigeschrift bis sie der UrsprungsGröße entspricht, um die Anzeige lebendiger zu machen.
    /// </summary>
    private void Update()
    {
        if (m_healthText.rectTransform.localScale.x != m_healthScaleOriginal)
        {
            RectTransform rectTransform = m_healthText.rectTransform;
            // Each frame closes a tenth of the remaining gap, so going from 1.75 toward 1 the
            // first step gives 1.675.
            rectTransform.localScale = rectTransform.localScale + (m_healthScaleOriginal - m_healthText.rectTransform.localScale.x) * m_healthTextShrinkSpeedMultiplier * Vector3.one;
            // The easing only approaches the target, so it snaps once within 0.01, which lets the
            // outer check stop.
            if (m_healthText.rectTransform.localScale.x - m_healthScaleOriginal < 0.01f)
            {
                m_healthText.rectTransform.localScale = m_healthScaleOriginal * Vector3.one;
            }
        }
    }
}
