using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

/// <summary>
/// Renders unlockable cosmetics, one per child of m_targetPositionsParent, into a square render
/// texture.
/// </summary>
public class CosmeticPreviewManager : MonoBehaviour
{
	[SerializeField]
	private int m_renderTextureDimension = 1024;

	[SerializeField]
	protected Camera m_previewCamera;

	[SerializeField]
	protected Transform m_targetPositionsParent;

	[SerializeField]
	protected Transform m_previewBackgroundsParent;

	[SerializeField]
	private Material[] m_cosmeticBackgroundMaterials;

	[SerializeField]
	private GameObject m_scoreScreenPlayerPrefab;

	protected Transform[] m_targetPositions;

	protected MeshRenderer[] m_previewBackgroundMeshes;

	protected GameObject[] m_previewObjects;

	protected bool[] m_allowZoom;

	protected RenderTexture m_previewRenderTexture;

	protected List<AsyncOperationHandle> m_handles = new List<AsyncOperationHandle>();

	protected readonly float m_capePreviewObjectYOffset = -0.9f;

	protected readonly float m_hatPreviewObjectYOffset = -0.3f;

	protected readonly float m_hatPreviewObjectScaleMultiplier = 1.5f;

	protected readonly float m_hatPreviewTiltDegrees = -8f;

	protected readonly float m_bodyExtraPreviewObjectScaleMultiplier = 1f;

	protected readonly float m_zoomMultiplier = 1.3f;

	protected readonly float m_zDistanceToBackground = -1.5f;

	public RenderTexture PreviewRenderTexture => m_previewRenderTexture;

	public virtual void Awake()
	{
		// All per-slot arrays take their length from the target positions child count.
		m_targetPositions = new Transform[m_targetPositionsParent.childCount];
		for (int i = 0; i < m_targetPositionsParent.childCount; i++)
		{
			m_targetPositions[i] = m_targetPositionsParent.GetChild(i);
		}
		m_previewBackgroundMeshes = new MeshRenderer[m_targetPositions.Length];
		m_previewObjects = new GameObject[m_targetPositions.Length];
		m_allowZoom = new bool[m_targetPositions.Length];
		// m_previewBackgroundsParent must not have more children than m_targetPositionsParent, or
		// this write runs past the array.
		for (int j = 0; j < m_previewBackgroundsParent.childCount; j++)
		{
			m_previewBackgroundMeshes[j] = m_previewBackgroundsParent.GetChild(j).GetComponent<MeshRenderer>();
		}
	}

	/// <summary>
	/// Each call allocates a new texture; the camera draws into it while enabled.
	/// </summary>
	private void SetupRT(ref RenderTexture texture)
	{
		texture = new RenderTexture(m_renderTextureDimension, m_renderTextureDimension, 0, RenderTextureFormat.ARGB32)
		{
			filterMode = FilterMode.Bilinear,
			depthStencilFormat = UnityEngine.Experimental.Rendering.GraphicsFormat.D16_UNorm
		};
		m_previewCamera.targetTexture = texture;
	}

	/// <summary>
	/// Call before reading PreviewRenderTexture; until then it is null.
	/// </summary>
	public void Prepare()
	{
		SetupRT(ref m_previewRenderTexture);
	}

	public void CreatePreviewObject(CharacterCosmetic cosmetic, int index)
	{
		SetBackgroundColor(cosmetic.CosmeticUniqueIdentifier.Type, index, m_previewBackgroundMeshes);
		SpawnPreviewObject(cosmetic, index, m_targetPositions, m_previewObjects, m_handles);
	}

	protected void SetBackgroundColor(CosmeticType type, int index, MeshRenderer[] meshRenderers)
	{
		// m_cosmeticBackgroundMaterials needs one entry for every CosmeticType value, in enum
		// order.
		meshRenderers[index].sharedMaterial = m_cosmeticBackgroundMaterials[(int)type];
	}

	/// <summary>
	/// Assumes Awake has run and index is below the slot count. Types are checked in order, and
	/// each branch returns after filling its slot. A cosmetic matching no branch leaves the slot
	/// untouched.
	/// </summary>
	protected void SpawnPreviewObject(CharacterCosmetic cosmetic, int index, Transform[] targetPositions, GameObject[] previewObjects, List<AsyncOperationHandle> handles)
	{
		if (cosmetic is CharacterCapeCosmetic)
		{
			Vector3 vector = targetPositions[index].position;
			// A target at (0, 0, 0) puts the cape at (0, -0.9, -1.5).
			vector += new Vector3(0f, m_capePreviewObjectYOffset, m_zDistanceToBackground);
			GameObject gameObject = Object.Instantiate((cosmetic as CharacterCapeCosmetic).Prefab, vector, Quaternion.identity, targetPositions[index]);
			previewObjects[index] = gameObject;
			gameObject.SetActive(value: true);
			m_allowZoom[index] = true;
			return;
		}
		if (cosmetic is CharacterHatCosmetic characterHatCosmetic)
		{
			// The hat hangs under a spinning "Rotator" object, so the spin does not disturb the
			// hat's own tilt and scale.
			GameObject gameObject2 = new GameObject("Rotator");
			gameObject2.transform.parent = targetPositions[index];
			Vector3 vector2 = targetPositions[index].position;
			vector2 += new Vector3(0f, m_hatPreviewObjectYOffset, m_zDistanceToBackground);
			vector2 += characterHatCosmetic.position;
			gameObject2.transform.position = vector2;
			Rotator rotator = gameObject2.AddComponent<Rotator>();
			rotator.axis = Vector3.up;
			rotator.speed = 20f;
			rotator.local_rotation = true;
			// Loads synchronously, and the handle is kept so Hide can release the instance.
			AsyncOperationHandle<GameObject> asyncOperationHandle = Addressables.InstantiateAsync(characterHatCosmetic.prefabName, gameObject2.transform);
			handles.Add(asyncOperationHandle);
			GameObject result = asyncOperationHandle.WaitForCompletion();
			// A hat scale of 1 becomes 1.5.
			result.transform.localScale = characterHatCosmetic.scale * m_hatPreviewObjectScaleMultiplier;
			result.transform.localRotation = Quaternion.Euler(m_hatPreviewTiltDegrees, 160f, 0f);
			result.SetLayer(LayerMask.NameToLayer("ScoreScreen"), true);
			previewObjects[index] = gameObject2;
			m_allowZoom[index] = true;
			return;
		}
		if (cosmetic is CharacterColorCosmetic characterColorCosmetic)
		{
			Vector3 vector3 = targetPositions[index].position;
			vector3 += new Vector3(0f, -2.2f, m_zDistanceToBackground);
			GameObject gameObject3 = Object.Instantiate(m_scoreScreenPlayerPrefab, vector3, Quaternion.identity, targetPositions[index]);
			gameObject3.transform.localScale = Vector3.one * 1.78f;
			gameObject3.SetActive(value: true);
			ScoreScreenPlayer component = gameObject3.GetComponent<ScoreScreenPlayer>();
			// A colour is shown on a full player wearing hat 38 and a skin with id 0 to 3;
			// Random.Range with ints excludes 4.
			CharacterHatCosmetic characterHatCosmetic2 = (CharacterHatCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Hat, 38);
			component.SetPlayerHat(characterHatCosmetic2);
			CharacterSkinCosmetic characterSkinCosmetic = (CharacterSkinCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Skin, (byte)Random.Range(0, 4));
			component.SetPlayerSkin(characterSkinCosmetic);
			component.SetPlayerColor(characterColorCosmetic.Color);
			PlayerAnimation componentInChildren = component.GetComponentInChildren<PlayerAnimation>();
			componentInChildren.DisableIdleAnimations();
			// These bone scales are repeated in the skin branch. Change both together.
			componentInChildren.GetBone(PlayerBone.Hips).localScale = Vector3.one * 0.1f;
			componentInChildren.GetBone(PlayerBone.Spine1).localScale = Vector3.one * 10f;
			componentInChildren.GetBone(PlayerBone.LeftHand).localScale = Vector3.one * 0.1f;
			componentInChildren.GetBone(PlayerBone.RightHand).localScale = Vector3.one * 0.1f;
			componentInChildren.GetBone(PlayerBone.LeftForeArm).localScale = Vector3.one * 0.5f;
			componentInChildren.GetBone(PlayerBone.RightForeArm).localScale = Vector3.one * 0.5f;
			componentInChildren.usePlayerRotation = false;
			previewObjects[index] = gameObject3;
			// Colour previews are the only kind that never zoom.
			m_allowZoom[index] = false;
			return;
		}
		if (cosmetic is CharacterSkinCosmetic newSkin)
		{
			Vector3 vector4 = targetPositions[index].position;
			vector4 += new Vector3(0f, -2.2f, m_zDistanceToBackground);
			GameObject gameObject4 = Object.Instantiate(m_scoreScreenPlayerPrefab, vector4, Quaternion.identity, targetPositions[index]);
			gameObject4.transform.localScale = Vector3.one * 1.8f;
			gameObject4.SetActive(value: true);
			ScoreScreenPlayer component2 = gameObject4.GetComponent<ScoreScreenPlayer>();
			CharacterHatCosmetic characterHatCosmetic3 = (CharacterHatCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Hat, 38);
			component2.SetPlayerHat(characterHatCosmetic3);
			component2.SetPlayerSkin(newSkin);
			// A skin is shown with hat 38 and colour 16.
			PlayerColor color = ((CharacterColorCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Color, 16)).Color;
			component2.SetPlayerColor(color);
			PlayerAnimation componentInChildren2 = component2.GetComponentInChildren<PlayerAnimation>();
			componentInChildren2.DisableIdleAnimations();
			componentInChildren2.GetBone(PlayerBone.Hips).localScale = Vector3.one * 0.1f;
			componentInChildren2.GetBone(PlayerBone.Spine1).localScale = Vector3.one * 10f;
			componentInChildren2.GetBone(PlayerBone.LeftHand).localScale = Vector3.one * 0.1f;
			componentInChildren2.GetBone(PlayerBone.RightHand).localScale = Vector3.one * 0.1f;
			componentInChildren2.GetBone(PlayerBone.LeftForeArm).localScale = Vector3.one * 0.5f;
			componentInChildren2.GetBone(PlayerBone.RightForeArm).localScale = Vector3.one * 0.5f;
			componentInChildren2.usePlayerRotation = false;
			previewObjects[index] = gameObject4;
			m_allowZoom[index] = true;
			return;
		}
		if (cosmetic is CharacterBodyExtraCosmetic characterBodyExtraCosmetic)
		{
			// Built the same way as the hat, with no vertical offset.
			GameObject gameObject5 = new GameObject("Rotator");
			gameObject5.transform.parent = targetPositions[index];
			Vector3 vector5 = targetPositions[index].position;
			vector5 += new Vector3(0f, 0f, m_zDistanceToBackground);
			vector5 += characterBodyExtraCosmetic.position;
			gameObject5.transform.position = vector5;
			Rotator rotator2 = gameObject5.AddComponent<Rotator>();
			rotator2.axis = Vector3.up;
			rotator2.speed = 20f;
			rotator2.local_rotation = true;
			AsyncOperationHandle<GameObject> asyncOperationHandle2 = Addressables.InstantiateAsync(characterBodyExtraCosmetic.prefabName, gameObject5.transform);
			handles.Add(asyncOperationHandle2);
			GameObject result2 = asyncOperationHandle2.WaitForCompletion();
			Debug.Log($"<color=lime>Prefab: {result2}. handle: {asyncOperationHandle2.IsDone}</color>");
			result2.transform.localScale = characterBodyExtraCosmetic.scale * m_bodyExtraPreviewObjectScaleMultiplier;
			result2.transform.localRotation = Quaternion.Euler(0f, 160f, 0f);
			result2.SetLayer(LayerMask.NameToLayer("ScoreScreen"), true);
			previewObjects[index] = gameObject5;
			m_allowZoom[index] = true;
		}
	}

	public void Show()
	{
		m_previewCamera.enabled = true;
	}

	public void Hide()
	{
		// Each slot is unzoomed before its object is destroyed. Empty slots are skipped by
		// Destroy(null).
		for (int i = 0; i < m_previewObjects.Length; i++)
		{
			UnzoomPreview(i);
			Object.Destroy(m_previewObjects[i]);
			m_previewObjects[i] = null;
		}
		// Handles are released in reverse order of acquisition, and the list is cleared so a later
		// Hide does not release them again.
		for (int num = m_handles.Count - 1; num >= 0; num--)
		{
			Addressables.Release(m_handles[num]);
		}
		m_handles.Clear();
		m_previewCamera.enabled = false;
	}

	public void ZoomPreview(int index)
	{
		if (m_allowZoom[index])
		{
			// Scaling the target position scales every preview object under it. 1.3 times over 0.1
			// seconds.
			m_targetPositions[index].LeanScale(Vector3.one * m_zoomMultiplier, 0.1f).setEaseOutQuad();
		}
	}

	public void UnzoomPreview(int index)
	{
		if (m_allowZoom[index])
		{
			m_targetPositions[index].LeanScale(Vector3.one, 0.1f).setEaseInQuad();
		}
	}

	private void OnDestroy()
	{
		Cleanup();
	}

	private void ReleaseRenderTexture()
	{
		if (m_previewRenderTexture != null)
		{
			if (m_previewCamera != null)
			{
				// The camera is detached first so it never draws into a destroyed texture.
				m_previewCamera.targetTexture = null;
			}
			m_previewRenderTexture.Release();
			Object.Destroy(m_previewRenderTexture);
		}
	}

	public virtual void Cleanup()
	{
		Hide();
		ReleaseRenderTexture();
	}
}
