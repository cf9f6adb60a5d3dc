using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The canvas controller of a scene: it takes the button events of the scene's menus, shows large
/// messages and world texts, and holds the roots and dialogs that game code puts its UI into. The
/// controller of the loaded scene registers itself as GameManager.UIController.
/// </summary>
public class UIController : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_minigameUIRoot;

	[SerializeField]
	private InteractionDialogUI m_boardPopupDialog;

	[SerializeField]
	private MinigameLoadingScreen m_minigameLoadScreen;

	[SerializeField]
	private CanvasGroup m_inputGroup;

	[Header("Large text")]
	[SerializeField]
	private Text m_largeText;

	[SerializeField]
	private Color[] m_largeTextColors = new Color[] { Color.white, Color.white };

	[Header("World text")]
	[SerializeField]
	private UIWorldText m_worldTextPrefab;

	[SerializeField]
	private RectTransform m_worldTextRoot;

	[SerializeField]
	private WorldTextData[] m_worldTextData = new WorldTextData[0];

	private readonly Queue<LargeTextRequest> m_largeTextQueue = new Queue<LargeTextRequest>();
	private Coroutine m_largeTextRoutine;
	private readonly List<KeyValuePair<UIWorldText, int>> m_worldTextOrder = new List<KeyValuePair<UIWorldText, int>>();

	private struct LargeTextRequest
	{
		public string text;
		public LargeTextType type;
		public float duration;
		public bool animate;
	}

	/// <summary>
	/// Root that minigame code parents its screen-space UI to.
	/// </summary>
	public RectTransform MinigameUIRoot
	{
		get { return m_minigameUIRoot; }
	}

	/// <summary>
	/// The dialog that board popup interactions show their choices in.
	/// </summary>
	public InteractionDialogUI BoardPopupDialog
	{
		get { return m_boardPopupDialog; }
	}

	public MinigameLoadingScreen MinigameLoadScreen
	{
		get { return m_minigameLoadScreen; }
	}

	protected virtual void Awake()
	{
		GameManager.UIController = this;
	}

	protected virtual void OnDestroy()
	{
		if (GameManager.UIController == this)
		{
			GameManager.UIController = null;
		}
	}

	/// <summary>
	/// Carries out a button's event. The in-game controller has no menu windows of its own, so an
	/// event it does not know is reported.
	/// </summary>
	public virtual void DoButtonEvent(MainMenuButtonEventType eventType)
	{
		if (eventType != MainMenuButtonEventType.None)
		{
			Debug.LogWarning("UIController: unhandled button event " + eventType);
		}
	}

	/// <summary>
	/// Turns the input of this canvas on or off.
	/// </summary>
	public void SetInputStatus(bool enabled)
	{
		if (m_inputGroup != null)
		{
			m_inputGroup.interactable = enabled;
			m_inputGroup.blocksRaycasts = enabled;
		}
	}

	/// <summary>
	/// Shows a large message for duration seconds. With replaceCurrent the message replaces the one
	/// showing and any waiting; otherwise it waits for those to finish.
	/// </summary>
	public void ShowLargeText(string text, LargeTextType type, float duration, bool animate, bool replaceCurrent)
	{
		LargeTextRequest request = new LargeTextRequest { text = text, type = type, duration = duration, animate = animate };

		if (replaceCurrent)
		{
			m_largeTextQueue.Clear();
			if (m_largeTextRoutine != null)
			{
				StopCoroutine(m_largeTextRoutine);
				m_largeTextRoutine = null;
			}
		}

		m_largeTextQueue.Enqueue(request);
		if (m_largeTextRoutine == null)
		{
			m_largeTextRoutine = StartCoroutine(ShowLargeTextQueue());
		}
	}

	private IEnumerator ShowLargeTextQueue()
	{
		while (m_largeTextQueue.Count > 0)
		{
			LargeTextRequest request = m_largeTextQueue.Dequeue();
			if (m_largeText != null)
			{
				m_largeText.text = request.text;
				m_largeText.color = m_largeTextColors[Mathf.Clamp((int)request.type, 0, m_largeTextColors.Length - 1)];
				m_largeText.gameObject.SetActive(true);
				m_largeText.transform.localScale = request.animate ? Vector3.zero : Vector3.one;
			}

			float time = 0f;
			while (time < request.duration)
			{
				time += Time.deltaTime;
				if (m_largeText != null && request.animate)
				{
					// Grows in over the first quarter second.
					m_largeText.transform.localScale = Vector3.one * Mathf.Clamp01(time / 0.25f);
				}
				yield return null;
			}

			if (m_largeText != null)
			{
				m_largeText.gameObject.SetActive(false);
			}
		}
		m_largeTextRoutine = null;
	}

	/// <summary>
	/// Spawns a text at a world position, seen through camera, styled by the data of its type. Texts
	/// with a higher sortOrder are drawn over those with a lower one.
	/// </summary>
	public UIWorldText SpawnWorldText(string text, Vector3 position, float timeToLive, WorldTextType type, int sortOrder, Camera camera)
	{
		RectTransform root = m_worldTextRoot != null ? m_worldTextRoot : (RectTransform)transform;
		UIWorldText worldText = Instantiate(m_worldTextPrefab, root);
		worldText.Initialize(text, position, timeToLive, m_worldTextData[(int)type], root);
		worldText.SetCamera(camera);

		// Destroyed texts compare equal to null and drop out of the order.
		m_worldTextOrder.RemoveAll(entry => entry.Key == null);
		int index = m_worldTextOrder.Count;
		while (index > 0 && m_worldTextOrder[index - 1].Value > sortOrder)
		{
			index--;
		}
		m_worldTextOrder.Insert(index, new KeyValuePair<UIWorldText, int>(worldText, sortOrder));
		for (int i = 0; i < m_worldTextOrder.Count; i++)
		{
			m_worldTextOrder[i].Key.transform.SetAsLastSibling();
		}
		return worldText;
	}
}
