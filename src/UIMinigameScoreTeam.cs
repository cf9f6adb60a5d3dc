/*
 * Shows one team's panel in a minigame score bar: a slot for each member, a summed team score, the
 * team colour and emblem, and a finished marker. The owner calls SetTeam, then AddPlayer once per
 * member, then Initialize. Initialize hides the unused slots and sizes the panel from the member
 * count and the current minigame definition. SetWidth reads m_team, so SetTeam has to run before
 * Initialize. Member scores arrive through SetMemberScore and are summed again on every change.
 * Start reshapes the enclosing horizontal layout by player count, and Update turns the spawn
 * animator off after a fixed delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMinigameScoreTeam : MonoBehaviour
{
    [SerializeField]
    private UIMinigameScore[] m_minigamePlayerScores;
    [SerializeField]
    private GameObject m_teamScoreArea;
    [SerializeField]
    private Text m_teamNameText;
    [SerializeField]
    private Image m_borderImage;
    [SerializeField]
    private Image m_teamIconImage;
    [SerializeField]
    private Image m_finishedIndicatorImage;
    [SerializeField]
    private GameObject m_finishedIndicatorParent;
    [SerializeField]
    private UIMinigameScoreText m_teamScoreText;

    /// <summary>
    /// Holds member scores by player id, so only ids 0 to 7 fit and any other id throws. Slots that
    /// were never set stay 0, so they add nothing to the team sum.
    /// </summary>
    private readonly int[] m_playerScoreValues = new int[8];

    private RectTransform m_rectTransform;
    private RectTransform m_scalerRect;

    private GameTeam m_team;
    private int m_playersAdded;
    private bool m_forceHealthBarHeight;

    private readonly float m_disableAnimatorAfterSeconds = 2f;
    private Animator m_scoreSpawnAnimator;
    private float m_disableAnimatorTimer;

    private void Start()
    {
        m_scoreSpawnAnimator = GetComponent<Animator>();

        // The layout is adjusted only when a HorizontalLayoutGroup sits above this object. The
        // blocks below run in order and later ones override earlier ones. With 8 players, the >4
        // block sets scale 0.8 and padding 15, then the >6 block sets scale 0.7, padding 10 and
        // spacing 10.
        HorizontalLayoutGroup horizontalLayout = GetComponentInParent<HorizontalLayoutGroup>();
        if (horizontalLayout != null)
        {
            m_rectTransform = (RectTransform)transform;
            m_scalerRect = (RectTransform)transform.parent;

            horizontalLayout.spacing = 100;

            if (GameManager.GetPlayerCount() <= 4)
            {
                m_scalerRect.localScale = new Vector3(.8f, .8f, .8f);
            }

            if (GameManager.GetPlayerCount() > 4)
            {
                m_scalerRect.localScale = new Vector3(.8f, .8f, .8f);
                horizontalLayout.padding = new RectOffset(0, 0, 0, 15);
            }

            if (GameManager.GetPlayerCount() > 6)
            {
                m_scalerRect.localScale = new Vector3(.7f, .7f, .7f);
                horizontalLayout.padding = new RectOffset(0, 0, 0, 10);
                horizontalLayout.spacing = 10;
            }

            // The layout stops controlling child size so that it keeps the widths and heights set
            // by SetWidth and SetHeight.
            horizontalLayout.childControlWidth = false;
            horizontalLayout.childControlHeight = false;
        }
    }

    private void Update()
    {
        // disable animator since it's stuffed up w/ objects potentially being destroyed
        if (m_scoreSpawnAnimator.enabled)
        {
            // The timer runs only while the animator is enabled. Once it passes 2 seconds the
            // animator is switched off, and nothing here turns it back on.
            m_disableAnimatorTimer += Time.deltaTime;
            if (m_disableAnimatorTimer > m_disableAnimatorAfterSeconds)
            {
                m_scoreSpawnAnimator.enabled = false;
            }
        }
    }

    public void SetTextUpdateSettings(int updateSpeed, int minChange)
    {
        m_teamScoreText.SetTextUpdateSettings(updateSpeed, minChange);
    }

    public void SetMemberScore(int playerId, int score)
    {
        // playerId indexes the fixed array of 8 directly.
        m_playerScoreValues[playerId] = score;
        RefreshScore();
    }

    public void RefreshScore()
    {
        // Sums all eight slots. For example, scores of 3 and 5 in two slots show 8. The minigame's
        // hidePlayerPointsInTeamMode flag is passed along with the total.
        int scoreToShow = 0;
        foreach (int memberScore in m_playerScoreValues)
        {
            scoreToShow += memberScore;
        }
        m_teamScoreText.SetScore(scoreToShow, GameManager.CurrentMinigameDef.hidePlayerPointsInTeamMode);
    }

    public void SetTeam(GameTeam team)
    {
        m_team = team;
        m_borderImage.color = team.TeamColor.uiColor;
        m_teamNameText.text = team.TeamName;
        m_teamNameText.color = team.TeamColor.uiColor;
        m_teamScoreText.Setup(0, team.TeamColor.uiColor);
        m_teamIconImage.sprite = team.TeamEmblem;
        m_teamIconImage.color = team.TeamColor.uiColor;
    }

    public UIMinigameScore AddPlayer(GamePlayer player)
    {
        // m_playersAdded chooses the next free slot, so calling this more times than there are
        // slots throws. The slot's parent is activated because Initialize hides unused slots
        // through their parents.
        UIMinigameScore score = m_minigamePlayerScores[m_playersAdded];
        score.transform.parent.gameObject.SetActive(true);
        score.Initialize(player, true);
        m_playersAdded++;
        return score;
    }

    public void Initialize()
    {
        // Both rects are cached here because Start caches them only when a parent
        // HorizontalLayoutGroup exists, and SetWidth and SetHeight both need them.
        m_rectTransform = (RectTransform)transform;
        m_scalerRect = (RectTransform)transform.parent;

        // Slots from m_playersAdded onward are hidden, so every AddPlayer call must come before
        // this.
        for (int i = m_playersAdded; i < m_minigamePlayerScores.Length; i++)
        {
            m_minigamePlayerScores[i].transform.parent.gameObject.SetActive(false);
        }
        SetWidth();
        SetHeight();
        SetTeamFinished(false);
    }

    private void SetWidth()
    {
        // Width is 100 for the score area when points are visible, plus 200 per member. For
        // example, 3 members with points give 700. The same width is applied to this rect and to
        // the parent scaler rect.
        float width = 0;
        bool hasScore = GameManager.CurrentMinigameDef.pointsVisibleInUI;

        if (hasScore)
        {
            width += 100;
        }

        m_teamScoreArea.SetActive(hasScore);

        width += m_team.GetTeamMemberCount() * 200;

        m_rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        m_scalerRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }

    private void SetHeight()
    {
        // Height starts at 100 and gains 20 when a health bar is shown or forced. It is also
        // applied to every player slot, so the slots match the panel.
        float height = 100;

        if (GameManager.CurrentMinigameDef.showUIHealthBar || m_forceHealthBarHeight)
        {
            height += 20;
        }

        m_rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        m_scalerRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

        foreach (UIMinigameScore score in m_minigamePlayerScores)
        {
            ((RectTransform)score.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
    }

    public void ForceEnableHealthBarHeight()
    {
        // The flag stays set, so any later SetHeight call keeps the extra height.
        m_forceHealthBarHeight = true;
        SetHeight();
    }

    public void SetTeamFinished(bool isFinished)
    {
        m_finishedIndicatorImage.enabled = isFinished;
        // The punch rotation plays on every call, including the call with false from Initialize.
        m_finishedIndicatorParent.gameObject.LeanRotateAroundLocal(Vector3.forward, 45, 0.6f).setEasePunch();
    }
}
