using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base of the game's menu buttons. A button is pressed by a click (through its Button's onClick)
/// or, when pollAction is set, by its Rewired action on the player it belongs to; a press calls
/// OnSubmit, and holding the action for holdTime calls OnHoldSubmit. A button in a menu window
/// takes presses only while the window takes input; while a modal dialog shows, only buttons that
/// override the modal dialog take presses.
/// </summary>
public class BasicButtonBase : MonoBehaviour
{
	public enum BasicButtonState
	{
		Enabled,
		Disabled,
		Locked
	}

	[Header("Basic Button Base Vars")]
	public bool pollAction;
	public string actionName = "Accept";
	public int actionID = InputActions.Accept;
	public float holdTime = 1f;
	public UIGlyph uIGlyph;

	[SerializeField]
	protected bool m_overrideModalDialog;

	protected ControllerType lastControllerType;

	private BasicButtonState m_curState = BasicButtonState.Enabled;
	private Player m_player;
	private bool m_anyPlayer = true;
	private float m_holdTimer;
	private bool m_holdFired;
	private Button m_button;

	public BasicButtonState CurState
	{
		get { return m_curState; }
	}

	protected virtual void Start()
	{
		m_button = GetComponent<Button>();
		if (m_button != null)
		{
			m_button.onClick.AddListener(OnClick);
		}
		if (uIGlyph == null)
		{
			uIGlyph = GetComponentInChildren<UIGlyph>();
		}
		ApplyState();
	}

	protected virtual void OnEnable()
	{
		m_holdTimer = 0f;
		m_holdFired = false;
	}

	protected virtual void OnDisable()
	{
		m_holdTimer = 0f;
		m_holdFired = false;
	}

	public virtual void Update()
	{
		if (!pollAction || !CanTakeInput())
		{
			return;
		}

		if (GetActionDown(out ControllerType controllerType))
		{
			lastControllerType = controllerType;
			m_holdTimer = 0f;
			m_holdFired = false;
			OnSubmit();
		}
		else if (GetAction())
		{
			m_holdTimer += Time.deltaTime;
			if (!m_holdFired && m_holdTimer >= holdTime)
			{
				m_holdFired = true;
				OnHoldSubmit();
			}
		}
		else
		{
			m_holdTimer = 0f;
			m_holdFired = false;
		}
	}

	/// <summary>
	/// A click of the button's UI Button: a mouse press.
	/// </summary>
	public void OnClick()
	{
		if (!CanTakeInput())
		{
			return;
		}
		lastControllerType = ControllerType.Mouse;
		OnSubmit();
	}

	/// <summary>
	/// The press. Subclasses do their work and call the base last.
	/// </summary>
	public virtual void OnSubmit()
	{
	}

	/// <summary>
	/// The action held for holdTime.
	/// </summary>
	public virtual void OnHoldSubmit()
	{
	}

	/// <summary>
	/// The player whose action presses this button; with anyPlayer every player's action does.
	/// </summary>
	public void SetPlayer(Player player, bool anyPlayer)
	{
		m_player = player;
		m_anyPlayer = anyPlayer;
		if (uIGlyph != null)
		{
			uIGlyph.SetPlayer(player);
		}
	}

	public virtual void SetState(BasicButtonState state)
	{
		m_curState = state;
		ApplyState();
	}

	private void ApplyState()
	{
		if (m_button == null)
		{
			m_button = GetComponent<Button>();
		}
		if (m_button != null)
		{
			m_button.interactable = m_curState == BasicButtonState.Enabled;
		}
	}

	/// <summary>
	/// A button takes presses while it is enabled, the menu window it sits in (if any) is visible
	/// and takes input, and no modal dialog is up unless the button overrides it.
	/// </summary>
	private bool CanTakeInput()
	{
		if (m_curState != BasicButtonState.Enabled || !isActiveAndEnabled)
		{
			return false;
		}
		MainMenuWindow window = GetComponentInParent<MainMenuWindow>();
		if (window != null && window.CurState != MainMenuWindowState.NotInitialized && !window.IsInteractable)
		{
			return false;
		}
		return m_overrideModalDialog || !GameManager.IsShowingModalDialog;
	}

	private bool GetActionDown(out ControllerType controllerType)
	{
		controllerType = ControllerType.Keyboard;
		foreach (Player player in ActionPlayers())
		{
			if (actionID >= 0 ? player.GetButtonDown(actionID) : player.GetButtonDown(actionName))
			{
				Controller controller = player.controllers.GetLastActiveController();
				controllerType = controller != null ? controller.type : ControllerType.Keyboard;
				return true;
			}
		}
		return false;
	}

	private bool GetAction()
	{
		foreach (Player player in ActionPlayers())
		{
			if (actionID >= 0 ? player.GetButton(actionID) : player.GetButton(actionName))
			{
				return true;
			}
		}
		return false;
	}

	private System.Collections.Generic.IEnumerable<Player> ActionPlayers()
	{
		if (!m_anyPlayer && m_player != null)
		{
			yield return m_player;
			yield break;
		}
		foreach (Player player in ReInput.players.Players)
		{
			yield return player;
		}
	}
}
