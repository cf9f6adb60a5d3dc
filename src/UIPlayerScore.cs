/*
 * Draws one board player's score row: backgrounds tinted with the player's UI colour, the name, a
 * two-part health bar, gold, trophies and a placement marker. Setup binds the player and draws the
 * first stats. UpdateStats later moves the active placement marker and refreshes the numbers. It
 * stores the position both on the player and locally, so OnEnable can redraw the row when it is
 * enabled again. The height and Y-position methods let a layout owner stack rows by anchored
 * position.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerScore : MonoBehaviour, IScoreUI
{
    public void OnEnable()
    {
        // The RectTransform is cached only here, so SetYPosition and GetYPosition need the row to
        // have been enabled first.
        m_rectTransform = GetComponent<RectTransform>();
        if (player != null)
        {
            UpdateStats(lastPosition);
            IsTurn = IsTurn;
        }
    }

    public void Setup(BoardPlayer player, int position)
    {
        this.player = player;
        var color = player.GamePlayer.Color.uiColor;
        color.a = colorBackgroundBaseAlpha;
        foreach (var co in colorBackgrounds)
        {
            co.color = color;
        }
        nameText.text = player.GamePlayer.Name;
        UpdateStats(position);
    }

    public void UpdateName()
    {
        if (player == null || player.GamePlayer == null)
        {
            return;
        }
        nameText.text = player.GamePlayer.Name;
    }

    public void UpdateStats(int position)
    {
        // The player's previous marker is hidden before the new one is shown, and both positions
        // index m_placements directly.
        m_placements[player.CurScorePosition].SetActive(false);
        m_placements[position].SetActive(true);

        player.CurScorePosition = position;
        lastPosition = position;

        // Float division gives the health fraction, so 30 of 40 fills the first image to 0.75 and
        // the second to 0.25.
        healthBackground1.fillAmount = (float)player.ServerHealth / (float)player.maxHealth;
        healthBackground2.fillAmount = 1.0f - healthBackground1.fillAmount;

        healthText.text = player.ServerHealth.ToString();
        goldText.text = string.Format("{0}", player.Gold);
        trophyText.text = string.Format("{0}", player.GoalScore);
    }

    public float GetUIHeight()
    {
        return 75f;
    }

    public void SetYPosition(float y)
    {
        m_rectTransform.anchoredPosition = new Vector2(m_rectTransform.anchoredPosition.x, y);
    }

    public int GetPlacement()
    {
        return player.CurScorePosition;
    }

    public float GetYPosition()
    {
        return m_rectTransform.anchoredPosition.y;
    }

    [HeaderAttribute("Values")]
    public float colorBackgroundBaseAlpha = 1.0f;

    bool isTurn;
    [HeaderAttribute("References")]
    public Image[] colorBackgrounds;
    public Text nameText;
    public Text healthText;
    public Text goldText;
    public Text trophyText;
    public Image healthBackground1;
    public Image healthBackground2;
    [SerializeField] private GameObject[] m_placements;
    public Sprite itemEmptyIcon;
    public Sprite icon;
    public bool IsTurn { get => isTurn; set => isTurn = value; }
    public BoardPlayer Player => player;

    private BoardPlayer player;
    private int lastPosition;
    private RectTransform m_rectTransform;
}
