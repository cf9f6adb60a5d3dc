/*
 * Shows the players in the current online lobby as an overlay that stays alive across scene loads
 * and exists only once. Active players can step through the list and open a member's profile. Show
 * reloads the users from the multiplayer manager, delays Accept input, turns off event-system
 * navigation and plays the visible animation. Hide turns navigation back on and plays the hidden
 * animation. While the menu is showing, Update hides it once the game is disconnected or hosting
 * locally. Rows in m_players are matched to users by index, so there must be at least as many rows
 * as lobby users.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using WELLAVIO.Net;

public class SocialMenu : MonoBehaviour
{
    [SerializeField]
    private Animator m_animator;

    [SerializeField]
    private Animator m_instructionsAnimator;

    [SerializeField]
    private SocialMenuPlayer[] m_players;

    /// <summary>
    /// Gathered only once in Awake, so event systems created later are never switched by
    /// ToggleNavigation.
    /// </summary>
    private EventSystem[] m_eventSystems;

    private bool m_isShowing;

    /// <summary>
    /// Indexes both m_users and m_players; UpdateSelected clamps it to 0 through m_users.Count - 1.
    /// </summary>
    private int m_selectedIndex;

    private List<IPlatformOnlineUser> m_users = new List<IPlatformOnlineUser>();

    /// <summary>
    /// A stick step is accepted only after this time, which is pushed 0.15 seconds ahead after each
    /// change.
    /// </summary>
    private float m_nextSelectionChange;

    /// <summary>
    /// Accept releases are ignored until this time, which Show sets half a second ahead.
    /// </summary>
    private float m_inputActiveTime;

    public static SocialMenu Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// The first instance is kept; a later copy destroys its own GameObject and returns before it
    /// can replace Instance.
    /// </summary>
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;

        DontDestroyOnLoad(gameObject);

        m_eventSystems = FindObjectsOfType<EventSystem>();
    }

    public void Update()
    {
        if (m_isShowing)
        {
            // Hide when not connected or when hosting locally
            if (!NetSystem.IsConnected || NetGameServer.IsLocal)
            {
                Hide();
                return;
            }

            // Memorize previous selected index
            int prevSelected = m_selectedIndex;

            // Every active player moves the same shared index, and the throttle is only reset
            // after this loop, so two players can each move it in one frame.
            foreach (Rewired.Player player in Rewired.ReInput.players.Players)
            {
                if (GameManager.IsPlayerActive(player))
                {
                    if (Time.time > m_nextSelectionChange && m_users.Count > 0)
                    {
                        float axis = player.GetAxis(InputActions.LookVertical);
                        axis += player.GetAxis(InputActions.Vertical);
                        // Both vertical axes are summed, and a positive value moves up the list.
                        // With 4 users, pushing up at index 0 gives -1, which wraps to 3; pushing
                        // down at 3 gives 4 % 4 = 0.
                        if (Mathf.Abs(axis) > 0.5f)
                        {
                            m_selectedIndex += (axis > 0f ? -1 : 1);
                            if (m_selectedIndex < 0)
                            {
                                m_selectedIndex = m_users.Count - 1;
                            }
                            m_selectedIndex %= m_users.Count;
                        }
                    }

                    // Profile card
                    if (player.GetButtonUp(InputActions.Accept) && Time.time > m_inputActiveTime && m_selectedIndex < m_users.Count && m_selectedIndex >= 0)
                    {
                        IPlatformUser user = PlatformUserManager.Instance.GetUserInSlot(player.id);
                        PlatformMultiplayerManager.Instance.ShowSystemProfileUI(user, m_users[m_selectedIndex]);
                    }
                }
            }

            // Scroll
            if (prevSelected != m_selectedIndex)
            {
                Debug.LogError(string.Format("Selected Index changed to {0}", m_selectedIndex));
                m_nextSelectionChange = Time.time + 0.15f;
                UpdateSelected();
            }
        }
    }

    private void UpdateSelected()
    {
        // With no users the upper bound is 0, so m_players[0] must exist even for an empty lobby.
        m_selectedIndex = Mathf.Clamp(m_selectedIndex, 0, Mathf.Max(0, m_users.Count - 1));
        foreach (SocialMenuPlayer socialMenuPlayer in m_players)
        {
            socialMenuPlayer.SetSelected(false);
        }
        m_players[m_selectedIndex].SetSelected(true);
    }

    private void UpdateOnlineUsers()
    {
        // Every row is hidden and deselected first, so rows beyond the new user count stay hidden.
        for (int i = 0; i < m_players.Length; i++)
        {
            m_players[i].gameObject.SetActive(false);
            m_players[i].SetSelected(false);
        }

        // Get the user from the current lobby
        m_users = PlatformMultiplayerManager.Instance.GetUsersInLobby();
        if (m_users != null)
        {
            for (int i = 0; i < m_users.Count; i++)
            {
                m_players[i].gameObject.SetActive(true);
                m_players[i].SetUser(m_users[i]);
            }
        }
        else
        {
            // A null lobby result becomes an empty list, so the Count checks in Update and
            // UpdateSelected never see null.
            m_users = new List<IPlatformOnlineUser>();
        }
    }

    public void Refresh()
    {
        // Users are loaded before UpdateSelected so that the clamp uses the new count.
        UpdateOnlineUsers();
        UpdateSelected();
    }

    public void Show()
    {
        // This is set before m_isShowing, so the very first Update already applies the delay.
        m_inputActiveTime = Time.time + 0.5f;
        Refresh();
        m_isShowing = true;
        ToggleNavigation(false);
        m_animator.SetBool("visible", true);
    }

    public void Hide()
    {
        m_isShowing = false;
        ToggleNavigation(true);
        m_animator.SetBool("visible", false);
    }

    private void ToggleNavigation(bool state)
    {
        foreach (var eventSystem in m_eventSystems)
        {
            // Unity's null check also skips event systems destroyed since Awake.
            if (eventSystem != null)
            {
                eventSystem.sendNavigationEvents = state;
            }
        }
    }

    public void ShowInstructions()
    {
        m_instructionsAnimator.SetTrigger("Show");
    }
}
