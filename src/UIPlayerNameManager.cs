/*
 * Keeps one persistent manager that creates and tracks every nametag in a static list. Awake
 * registers the instance and keeps its parent alive across scene loads, and the static methods
 * then use that instance's prefabs. Screen-space tags are parented under the manager's parent and
 * given the shared canvas. World-space tags are instantiated with no parent. The list lets
 * ClearAllNametags and RefreshPlayerNames reach every tag.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPlayerNameManager : MonoBehaviour
{
    [SerializeField]
    private GameObject m_playerNamePrefab;
    [SerializeField]
    private GameObject m_playerNameWorldSpacePrefab;
    [SerializeField]
    private Canvas m_playerNameCanvas;
    private static UIPlayerNameManager m_instance;

    public bool NamesEnabledState { get => namesEnabledState; set => namesEnabledState = value; }

    /// <summary>
    /// The list is static, so it outlives any single manager. Entries can point at destroyed
    /// objects, which the null checks below skip.
    /// </summary>
    private readonly static List<UIPlayerName> m_nameTags = new List<UIPlayerName>();
    private bool namesEnabledState = true;

    public static UIPlayerNameManager Instance { get { return m_instance; } }

    public void Awake()
    {
        if (m_instance != null)
        {
            // A newer instance destroys the older one and its persistent parent, so the most recently loaded manager wins.
            Destroy(m_instance.transform.parent.gameObject);
        }

        m_instance = this;
        // The whole parent is kept because screen-space tags are created under it.
        DontDestroyOnLoad(transform.parent.gameObject);
    }

    public static UIPlayerName CreatePlayerName(UIPlayerNameTagType type = UIPlayerNameTagType.ScreenSpace)
    {
        GameObject newPrefab;

        // choose different prefabs for screen/world space
        if (type == UIPlayerNameTagType.ScreenSpace)
        {
            // Every static method here relies on Awake having already set m_instance.
            newPrefab = Instantiate(m_instance.m_playerNamePrefab, m_instance.transform.parent);
        }
        else
        {
            newPrefab = Instantiate(m_instance.m_playerNameWorldSpacePrefab);
        }

        UIPlayerName uiName = newPrefab.GetComponent<UIPlayerName>();
        m_nameTags.Add(uiName);

        if (type == UIPlayerNameTagType.ScreenSpace)
        {
            uiName.SetCanvas(m_instance.m_playerNameCanvas);
        }

        return uiName;
    }

    public static void RemovePlayerName(UIPlayerName name)
    {
        Destroy(name.gameObject);
        // Destroy takes effect at the end of the frame, while the list removal happens
        // immediately.
        m_nameTags.Remove(name);
    }

    public static void ClearAllNametags()
    {
        // Tags may already be destroyed, for example by a scene change, so each entry is checked
        // before Destroy. The list is emptied afterwards either way.
        for (int i = m_nameTags.Count - 1; i >= 0; i--)
        {
            if (m_nameTags[i] != null && m_nameTags[i].gameObject != null)
                Destroy(m_nameTags[i].gameObject);
        }
        m_nameTags.Clear();
    }

    /// <summary>
    /// Refresh the nametags if they have changed since they were last drawn
    /// </summary>
    public static void RefreshPlayerNames()
    {
        foreach (UIPlayerName name in m_nameTags)
        {
            if (name != null)
                name.Refresh();
        }
    }
}
