/*
 * Forwards its configured event type to a UIController on the object named Canvas, or on
 * BoardCanvas if Canvas is absent. If neither object is found in Start, it falls back to
 * GameManager.UIController.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuButton : MonoBehaviour
{
    [SerializeField]
    private MainMenuButtonEventType m_eventType = MainMenuButtonEventType.None;

	private GameObject m_uiCanvas;
	private UIController m_controller;

    protected void Start()
    {
		m_uiCanvas = GameObject.Find( "Canvas" );
		if ( m_uiCanvas == null )
		{
			m_uiCanvas = GameObject.Find( "BoardCanvas" );
		}
		if ( m_uiCanvas != null )
		{
			m_controller = m_uiCanvas.GetComponent<UIController>();
		}
    }

    public void DoButtonEvent()
    {
		if ( m_controller != null )
		{
			m_controller.DoButtonEvent( m_eventType );
		}
		else
		{
			GameManager.UIController.DoButtonEvent( m_eventType );
		}
    }
}
