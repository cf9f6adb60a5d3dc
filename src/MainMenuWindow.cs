using UnityEngine;

/// <summary>
/// A window of the menus. Visible shows it and lets it take input, Disabled keeps it shown without
/// input (another window or the on-screen keyboard is on top), Hidden makes it invisible and
/// without input. The states go through the window's CanvasGroup; a hidden window's GameObject
/// stays active, so its scripts keep listening for what shows it again.
/// </summary>
public class MainMenuWindow : MonoBehaviour
{
	private MainMenuWindowState m_curState = MainMenuWindowState.NotInitialized;

	private CanvasGroup m_canvasGroup;

	public MainMenuWindowState CurState
	{
		get { return m_curState; }
	}

	/// <summary>
	/// True while the window is shown and takes input.
	/// </summary>
	public bool IsInteractable
	{
		get { return m_curState == MainMenuWindowState.Visible; }
	}

	/// <summary>
	/// Finds the window's CanvasGroup (added if missing) and leaves the window in the state its
	/// GameObject is in. Subclasses look up their own parts after calling this.
	/// </summary>
	protected virtual void Initialize()
	{
		m_canvasGroup = GetComponent<CanvasGroup>();
		if (m_canvasGroup == null)
		{
			m_canvasGroup = gameObject.AddComponent<CanvasGroup>();
		}
		m_curState = gameObject.activeSelf && m_canvasGroup.alpha > 0f ? MainMenuWindowState.Visible : MainMenuWindowState.Hidden;
	}

	public virtual void SetState(MainMenuWindowState state)
	{
		if (m_curState == MainMenuWindowState.NotInitialized)
		{
			Initialize();
		}

		m_curState = state;

		switch (state)
		{
			case MainMenuWindowState.Visible:
				gameObject.SetActive(true);
				m_canvasGroup.alpha = 1f;
				m_canvasGroup.interactable = true;
				m_canvasGroup.blocksRaycasts = true;
				break;
			case MainMenuWindowState.Disabled:
				gameObject.SetActive(true);
				m_canvasGroup.alpha = 1f;
				m_canvasGroup.interactable = false;
				m_canvasGroup.blocksRaycasts = false;
				break;
			case MainMenuWindowState.Hidden:
				m_canvasGroup.alpha = 0f;
				m_canvasGroup.interactable = false;
				m_canvasGroup.blocksRaycasts = false;
				break;
		}
	}
}
