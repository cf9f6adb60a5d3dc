/*
 * Keeps a static registry, per GameObject, of the ModBehaviours whose reflected type has a quad
 * gizmo. Each list is ordered by descending quadGizmoPriority. DrawEditorQuadGizmos draws at most
 * one camera-facing quad per object, for the first active behaviour in its list. DrawBehaviourQuad
 * picks a sprite index and tint from the behaviour's type, and DrawQuad places the quad and fades
 * it near the camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ModEditorQuadGizmoManager
{
	public static void AddQuadGizmo(GameObject gameObject, ModBehaviour modBehaviour)
	{
		ModReflectedType modReflectedType = ModReflectionSystem.GetType(modBehaviour.GetType());
		if (modReflectedType == null || !modReflectedType.hasQuadGizmo)
		{
			return;
		}
		// Duplicates are not checked. Adding the same behaviour twice stores it twice.
		if (!ModEditorQuadGizmoManager.m_objectGizmos.ContainsKey(gameObject))
		{
			ModEditorQuadGizmoManager.m_objectGizmos.Add(gameObject, new List<ModBehaviour>());
		}
		List<ModBehaviour> list = ModEditorQuadGizmoManager.m_objectGizmos[gameObject];
		if (list.Count == 0)
		{
			list.Add(modBehaviour);
			return;
		}
		// The new behaviour goes before the first entry whose priority is less than or equal to
		// its own. With priorities [5,2], inserting 2 gives [5,2new,2], and inserting 7 puts it at
		// index 0.
		int quadGizmoPriority = modReflectedType.quadGizmoPriority;
		for (int i = 0; i < list.Count; i++)
		{
			int quadGizmoPriority2 = ModReflectionSystem.GetType(list[i].GetType()).quadGizmoPriority;
			if (quadGizmoPriority >= quadGizmoPriority2)
			{
				list.Insert(i, modBehaviour);
				return;
			}
		}
		list.Add(modBehaviour);
	}

	public static void RemoveQuadGizmo(GameObject gameObject, ModBehaviour modBehaviour)
	{
		ModReflectedType modReflectedType = ModReflectionSystem.GetType(modBehaviour.GetType());
		if (modReflectedType == null || !modReflectedType.hasQuadGizmo)
		{
			return;
		}
		if (!ModEditorQuadGizmoManager.m_objectGizmos.ContainsKey(gameObject))
		{
			return;
		}
		List<ModBehaviour> list = ModEditorQuadGizmoManager.m_objectGizmos[gameObject];
		// Remove takes out only the first occurrence of a behaviour that was added more than once.
		if (list.Contains(modBehaviour))
		{
			list.Remove(modBehaviour);
		}
		// An emptied list removes its key. A behaviour that was never registered leaves a
		// non-empty list untouched.
		if (list.Count == 0)
		{
			ModEditorQuadGizmoManager.m_objectGizmos.Remove(gameObject);
		}
	}

	public static void DrawEditorQuadGizmos(Camera sceneViewCamera, GameObject editorGameObject)
	{
		foreach (KeyValuePair<GameObject, List<ModBehaviour>> keyValuePair in ModEditorQuadGizmoManager.m_objectGizmos)
		{
			using (List<ModBehaviour>.Enumerator enumerator2 = keyValuePair.Value.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					ModBehaviour modBehaviour = enumerator2.Current;
					// Destroyed or inactive behaviours are skipped. The break after the first
					// drawn behaviour means only the highest-priority active one is shown per
					// object.
					if (modBehaviour != null && modBehaviour.isActiveAndEnabled)
					{
						ModEditorQuadGizmoManager.DrawBehaviourQuad(sceneViewCamera, modBehaviour);
						break;
					}
				}
			}
		}
	}

	private static void DrawBehaviourQuad(Camera sceneViewCamera, ModBehaviour quadGizmo)
	{
		int spriteindex = 0;
		Color col = Color.white;
		Vector3 position = quadGizmo.transform.position;
		// Types are tested in this order, and the first match wins. Unmatched types keep sprite 0
		// and a white tint.
		if (quadGizmo is ModLight)
		{
			InternalLight type = ((ModLight)quadGizmo).type;
            // Point lights use sprite 1 and spot lights use sprite 0. Any other light type uses
            // sprite 2.
            switch (type)
            {
                case InternalLight.Point:
                    spriteindex = 1;
                    break;

                case InternalLight.Spot:
                    spriteindex = 0;
                    break;

                default:
                    spriteindex = 2;
                    break;
            }
			col = ((ModLight)quadGizmo).color;
		}
        else if (quadGizmo is ModCamera)
        {
            spriteindex = 4;
        }
        else if (quadGizmo is ModParticleSystem)
        {
            spriteindex = 5;
        }
        else if (quadGizmo is ModAudioSource)
        {
            spriteindex = 6;
        }
        else if (quadGizmo is ModAudioListener)
        {
            spriteindex = 7;
        }
        else if (quadGizmo is ModLineRenderer)
        {
			// The tint is the midpoint of the start and end colours.
			col = Color.Lerp(((ModLineRenderer)quadGizmo).StartColor, ((ModLineRenderer)quadGizmo).EndColor, 0.5f);
			spriteindex = 9;
		}
        else if (quadGizmo is ModNote)
        {
            col = new Color(1f, 0.85f, 0.25f);
            spriteindex = 10;
        }
        else if (quadGizmo is ModFireWeapon)
        {
            spriteindex = 11;
        }
        else if (quadGizmo is ModLogic)
        {
            spriteindex = 12;
        }
        else if (quadGizmo is ModSpawner)
        {
            spriteindex = 13;
        }
        else if (quadGizmo is ModAINavigation)
        {
            spriteindex = 14;
        }
        ModEditorQuadGizmoManager.DrawQuad(sceneViewCamera, spriteindex, position, col);
	}

	private static void DrawQuad(Camera sceneViewCamera, int spriteindex, Vector3 pos, Color col)
	{
		Vector3 fromCamera = pos - sceneViewCamera.transform.position;
		// Alpha is clamp(distance - 0.5, 0, 1.5) / 1.5. A distance of 0.5 gives 0, 1.25 gives 0.5,
		// and 2 or more gives fully opaque.
		col.a = Mathf.Clamp(fromCamera.magnitude - 0.5f, 0f, 1.5f) / 1.5f;
		Vector3.Normalize(fromCamera);
		// The quad's rotation copies the camera's forward direction, so it always faces the camera
		// plane. It is drawn at 0.75 scale.
		Matrix4x4 matrix = Matrix4x4.TRS(pos, Quaternion.LookRotation(sceneViewCamera.transform.forward), Vector3.one * 0.75f);
		DebugDraw.Instance.SetMatrix(matrix);
		DebugDraw.Instance.SetColor(col);
		DebugDraw.Instance.DrawQuad(spriteindex);
	}

	private static readonly Dictionary<GameObject, List<ModBehaviour>> m_objectGizmos = new Dictionary<GameObject, List<ModBehaviour>>();
}
