/*
 * Provides a pool of 2048 gizmo visuals, created in Awake as children of this object on its layer.
 * During a frame, DrawGizmo claims the next free visual through a static cursor. LateUpdate then
 * releases every visual, resets the cursor, and hides those that were drawn last frame but not
 * this one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class ModGizmoDrawer : MonoBehaviour
{
	private void Awake()
	{
		for (int i = 0; i < GIZMO_POOL_SIZE; i++)
		{
			ModGizmoVisual component = new GameObject("ModEditorGizmo_" + i, new Type[]
			{
				typeof(ModGizmoVisual)
			})
			{
				layer = gameObject.layer
			}.GetComponent<ModGizmoVisual>();
			component.Setup(transform);
			component.SetVisible(false);
			m_gizmoVisualsPool.Add(component);
		}
    }

	public void LateUpdate()
	{
        // Resetting the cursor lets the next frame's claims start at the front of the pool.
        m_searchIndex = 0;
        for (int i = 0; i < m_gizmoVisualsPool.Count; i++)
		{
			ModGizmoVisual modGizmoVisual = m_gizmoVisualsPool[i];
			// Visuals drawn this frame stay visible through rendering. Only visuals that stopped
			// being drawn are hidden.
			if (modGizmoVisual.ShouldBeHidden())
			{
				modGizmoVisual.SetVisible(false);
			}
			modGizmoVisual.enabled = false;
			modGizmoVisual.SetInUse(false);
		}
	}

    public static void DrawGizmo(ModGizmoData data)
    {
        // The cursor is not advanced on success. The claimed visual marks itself in use, so the
        // next call skips past it.
        while (m_searchIndex < m_gizmoVisualsPool.Count)
        {
            ModGizmoVisual modGizmoVisual = m_gizmoVisualsPool[ m_searchIndex ];
            if (!modGizmoVisual.IsInUse)
            {
				modGizmoVisual.SetVisible(true);
				modGizmoVisual.Draw(data);
                return;
            }
			m_searchIndex++;
        }
        // Once the pool is exhausted, further gizmos are not drawn this frame.
        Debug.LogWarning("All editor gizmos are in use!");
    }


    private void OnDestroy()
	{
        m_gizmoVisualsPool.Clear();
    }

	private static readonly int GIZMO_POOL_SIZE = 2048;
	private static readonly List<ModGizmoVisual> m_gizmoVisualsPool = new List<ModGizmoVisual>();
    private static int m_searchIndex = 0;
}
