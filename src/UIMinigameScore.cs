/*
 * Drives one player's in-game score panel. It shows a colour-tinted portrait, name and animated
 * score, finished and death indicators, and a health bar. Initialize binds the panel to a
 * GamePlayer and reads the current minigame definition to decide which sections to show. Later
 * SetScore, SetHealth, SetFinished and SetDead calls update it. In solo mode, Start also resizes
 * the surrounding horizontal layout to fit the player count.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMinigameScore : MonoBehaviour
{
	public void Awake()
	{
		// The name stays hidden until Initialize fills it in.
		this.playerNameText.gameObject.SetActive(false);
	}

	public void Start()
	{
		// The death indicator is optional, so every use of it is null-checked. The finished
		// indicator is not checked.
		if (this.m_deathIndicatorImage != null)
		{
			this.m_deathIndicatorImage.enabled = false;
		}
		this.m_finishedIndicatorImage.enabled = false;
		this.m_scoreSpawnAnimator = base.GetComponent<Animator>();
		if (GameManager.PlayingSoloMode)
		{
			HorizontalLayoutGroup componentInParent = base.GetComponentInParent<HorizontalLayoutGroup>();
			if (componentInParent != null)
			{
				this.m_scalerRect = (RectTransform)base.transform.parent;
				// With more than four players, entries shrink to 0.75 scale and spacing tightens
				// per count: 5→100, 6→80, 7→40, 8→20. Any other count above four keeps the
				// existing spacing. With four or fewer players, spacing is 150 with no padding.
				if (GameManager.GetPlayerCount() > 4)
				{
					this.m_scalerRect.localScale = new Vector3(0.75f, 0.75f, 0.75f);
					int playerCount = GameManager.GetPlayerCount();
					if (playerCount != 5)
					{
						if (playerCount != 6)
						{
							if (playerCount != 7)
							{
								if (playerCount == 8)
								{
									componentInParent.spacing = 20f;
								}
							}
							else
							{
								componentInParent.spacing = 40f;
							}
						}
						else
						{
							componentInParent.spacing = 80f;
						}
					}
					else
					{
						componentInParent.spacing = 100f;
					}
					componentInParent.padding = new RectOffset(0, 0, 0, 10);
					componentInParent.childControlWidth = false;
					componentInParent.childControlHeight = false;
				}
				else
				{
					componentInParent.spacing = 150f;
					componentInParent.padding = new RectOffset(0, 0, 0, 0);
				}
				((RectTransform)base.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this.m_scalerRect.sizeDelta.y);
			}
		}
	}

	private void Update()
	{
		// The timer only advances while the animator is enabled. Once it passes two seconds, the
		// animator is turned off. The timer is never reset, so an animator that is re-enabled
		// later gets disabled again on the next frame.
		if (this.m_scoreSpawnAnimator.enabled)
		{
			this.m_disableAnimatorTimer += Time.deltaTime;
			if (this.m_disableAnimatorTimer > this.m_disableAnimatorAfterSeconds)
			{
				this.m_scoreSpawnAnimator.enabled = false;
			}
		}
	}

	public void SetTextUpdateSettings(int updateSpeed, int minChange)
	{
		this.m_scoreText.SetTextUpdateSettings(updateSpeed, minChange);
	}

	public void SetFinished(bool isFinished)
	{
		this.m_finishedIndicatorImage.enabled = isFinished;
		// The 45° punch rotation over 0.6 s plays on every call, including when isFinished is
		// false.
		this.m_finishedIndicatorParent.gameObject.LeanRotateAroundLocal(Vector3.forward, 45f, 0.6f).setEasePunch();
	}

	public void SetDead(bool isDead)
	{
		if (this.m_deathIndicatorImage != null)
		{
			this.m_deathIndicatorImage.enabled = isDead;
			// The indicator punches 50 units up over 0.6 s. The portrait is tinted red (1, 0.4,
			// 0.4) while dead and white otherwise.
			this.m_deathIndicatorImage.gameObject.LeanMoveLocal(this.m_deathIndicatorImage.transform.localPosition + Vector3.up * 50f, 0.6f).setEasePunch();
			this.portrait.color = ((!isDead) ? Color.white : new Color(1f, 0.4f, 0.4f, 1f));
		}
	}

	public void SetHealth(float percent)
	{
		this.m_healthBar.SetHealthPercent(percent);
	}

	public void SetHealth(int currentHealth, int maxHealth)
	{
		this.m_healthBar.SetHealthValues(currentHealth, maxHealth);
	}

	public void Initialize(GamePlayer player, bool showPlayerName)
	{
		this.m_player = player;
		Color uiColor = player.Color.uiColor;
		// The score display restarts at 0 in the player's colour.
		this.m_scoreText.Setup(0, player.Color.uiColor);
		if (GameManager.CurrentMinigameDef != null)
		{
			// Points are hidden when the minigame hides them from the UI, or in team mode when the
			// definition hides per-player points. Without a current definition, the score section
			// and health bar keep their prefab state.
			bool hidePlayerPoints = GameManager.PlayingTeamMode && GameManager.CurrentMinigameDef.hidePlayerPointsInTeamMode;
			bool showPoints = GameManager.CurrentMinigameDef.pointsVisibleInUI && !hidePlayerPoints;
			this.m_scoreText.enabled = showPoints;
			this.m_scoreSection.SetActive(showPoints);
			bool showUIHealthBar = GameManager.CurrentMinigameDef.showUIHealthBar;
			this.m_healthBar.gameObject.SetActive(showUIHealthBar);
			this.m_healthBar.SetColor(player.Color.uiColor);
		}
		this.m_colorBackground.color = uiColor;
		// The UV table repeats four quarter-width slices. IDs 0–3 and 4–7 use the same slices, but
		// IDs 4 and up read from portraitAtlas2.
		this.portrait.uvRect = this.m_portraitUVs[(int)player.GlobalID];
		if (player.GlobalID >= 4)
		{
			this.portrait.texture = this.portraitAtlas2;
		}
		this.playerNameText.gameObject.SetActive(true);
		this.playerNameText.text = player.Name;
		this.playerNameText.color = uiColor;
	}

	public void RefreshName()
	{
		// Before Initialize there is no player, so this does nothing.
		if (this.m_player != null)
		{
			this.playerNameText.text = this.m_player.Name;
		}
	}

	public void SetScore(int value)
	{
		// The displayed number then counts toward the value over later frames in
		// UIMinigameScoreText.
		this.m_scoreText.SetScore(value, true);
	}

	private readonly float m_disableAnimatorAfterSeconds = 2f;

	private readonly Rect[] m_portraitUVs = new Rect[]
	{
		new Rect(0f, 0f, 0.25f, 1f),
		new Rect(0.25f, 0f, 0.25f, 1f),
		new Rect(0.5f, 0f, 0.25f, 1f),
		new Rect(0.75f, 0f, 0.25f, 1f),
		new Rect(0f, 0f, 0.25f, 1f),
		new Rect(0.25f, 0f, 0.25f, 1f),
		new Rect(0.5f, 0f, 0.25f, 1f),
		new Rect(0.75f, 0f, 0.25f, 1f)
	};

	[SerializeField]
	private Image m_colorBackground;

	[SerializeField]
	private Image m_deathIndicatorImage;

	[SerializeField]
	private Image m_finishedIndicatorImage;

	[SerializeField]
	private GameObject m_finishedIndicatorParent;

	[SerializeField]
	private GameObject m_scoreSection;

	[SerializeField]
	private MinigameUIHealthBar m_healthBar;

	[SerializeField]
	private UIMinigameScoreText m_scoreText;

	public RawImage portrait;

	public RenderTexture portraitAtlas2;

	public Text playerNameText;

	private RectTransform m_scalerRect;

	[SerializeField]
	private Canvas m_dynamicCanvas;

	private Animator m_scoreSpawnAnimator;

	private float m_disableAnimatorTimer;

	private GamePlayer m_player;
}
