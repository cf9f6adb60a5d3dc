/*
 * Renders previews of character cosmetics into a square render texture drawn by one preview
 * camera. Awake takes each child of the target-positions parent as a slot and sizes the per-slot
 * background, object and zoom arrays to match. The texture exists only after Prepare.
 * CreatePreviewObject tints a slot's background by cosmetic type and spawns a model for it: capes
 * and player models through Instantiate, hats and body extras through Addressables, whose handles
 * are kept for release. Hide clears every slot and turns the camera off, and Cleanup, which also
 * runs on destroy, then frees the texture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class CosmeticPreviewManager : MonoBehaviour
{
	/// <summary>
	/// Width and height in pixels of the square preview render texture.
	/// </summary>
	[SerializeField]
	private int m_renderTextureDimension = 1024;

	[SerializeField]
	protected Camera m_previewCamera;

	[SerializeField]
	protected Transform m_targetPositionsParent;

	[SerializeField]
	protected Transform m_previewBackgroundsParent;

	/// <summary>
	/// Indexed by the integer value of CosmeticType, so it needs a material at every type value
	/// that is previewed.
	/// </summary>
	[SerializeField]
	private Material[] m_cosmeticBackgroundMaterials;

	[SerializeField]
	private GameObject m_scoreScreenPlayerPrefab;

	/// <summary>
	/// One entry per child of m_targetPositionsParent; the background, object and zoom arrays share
	/// this length and index.
	/// </summary>
	protected Transform[] m_targetPositions;

	protected MeshRenderer[] m_previewBackgroundMeshes;

	protected GameObject[] m_previewObjects;

	/// <summary>
	/// Per slot, whether ZoomPreview and UnzoomPreview act on it; color previews set it false.
	/// </summary>
	protected bool[] m_allowZoom;

	protected RenderTexture m_previewRenderTexture;

	/// <summary>
	/// Handles from hat and body-extra spawns, released in reverse order and cleared in Hide.
	/// </summary>
	protected List<AsyncOperationHandle> m_handles = new List<AsyncOperationHandle>();

	protected readonly float m_capePreviewObjectYOffset = -0.9f;

	protected readonly float m_hatPreviewObjectYOffset = -0.3f;

	protected readonly float m_hatPreviewObjectScaleMultiplier = 1.5f;

	protected readonly float m_hatPreviewTiltDegrees = -8f;

	protected readonly float m_bodyExtraPreviewObjectScaleMultiplier = 1f;

	/// <summary>
	/// Scale of a slot transform while zoomed; unzooming returns it to 1.
	/// </summary>
	protected readonly float m_zoomMultiplier = 1.3f;

	protected readonly float m_zDistanceToBackground = -1.5f;

	public RenderTexture PreviewRenderTexture => m_previewRenderTexture;

	public virtual void Awake()
	{
		m_targetPositions = new Transform[m_targetPositionsParent.childCount];
		for (int i = 0; i < m_targetPositionsParent.childCount; i++)
		{
			m_targetPositions[i] = m_targetPositionsParent.GetChild(i);
		}
		m_previewBackgroundMeshes = new MeshRenderer[m_targetPositions.Length];
		m_previewObjects = new GameObject[m_targetPositions.Length];
		m_allowZoom = new bool[m_targetPositions.Length];
		// Background child j serves slot j, so the background parent needs no more children than
		// there are slots; slots without a background stay null.
		for (int j = 0; j < m_previewBackgroundsParent.childCount; j++)
		{
			m_previewBackgroundMeshes[j] = m_previewBackgroundsParent.GetChild(j).GetComponent<MeshRenderer>();
		}
	}

	private void SetupRT(ref RenderTexture texture)
	{
		// The 0 depth argument is superseded by depthStencilFormat, which gives the texture a
		// 16-bit depth buffer.
		texture = new RenderTexture(m_renderTextureDimension, m_renderTextureDimension, 0, RenderTextureFormat.ARGB32)
		{
			filterMode = FilterMode.Bilinear,
			depthStencilFormat = UnityEngine.Experimental.Rendering.GraphicsFormat.D16_UNorm
		};
		// Assigning the target makes the camera draw into this texture, which PreviewRenderTexture
		// exposes.
		m_previewCamera.targetTexture = texture;
	}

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
		// For example, a type whose integer value is 2 takes the third material.
		meshRenderers[index].sharedMaterial = m_cosmeticBackgroundMaterials[(int)type];
	}

	/// <summary>
	/// Branches on the cosmetic's runtime type in order, parents the result under the slot
	/// transform, stores it in previewObjects[index] for Hide to destroy and sets the slot's zoom
	/// flag. A cosmetic matching no branch leaves the slot unchanged.
	/// </summary>
	protected void SpawnPreviewObject(CharacterCosmetic cosmetic, int index, Transform[] targetPositions, GameObject[] previewObjects, List<AsyncOperationHandle> handles)
	{
		if (cosmetic is CharacterCapeCosmetic)
		{
			Vector3 position = targetPositions[index].position;
			// The cape sits 0.9 below its slot and 1.5 toward negative Z.
			position += new Vector3(0f, m_capePreviewObjectYOffset, m_zDistanceToBackground);
			GameObject cape = Object.Instantiate((cosmetic as CharacterCapeCosmetic).Prefab, position, Quaternion.identity, targetPositions[index]);
			previewObjects[index] = cape;
			cape.SetActive(value: true);
			m_allowZoom[index] = true;
			return;
		}
		if (cosmetic is CharacterHatCosmetic characterHatCosmetic)
		{
			// The hat hangs under a Rotator spinning at speed 20 about its local up axis; the slot
			// stores the rotator, so destroying it also removes the hat.
			GameObject rotatorObject = new GameObject("Rotator");
			rotatorObject.transform.parent = targetPositions[index];
			Vector3 position = targetPositions[index].position;
			// Example: slot at (0, 0, 0) and hat position (0, 0.1, 0) give (0, -0.2, -1.5).
			position += new Vector3(0f, m_hatPreviewObjectYOffset, m_zDistanceToBackground);
			position += characterHatCosmetic.position;
			rotatorObject.transform.position = position;
			Rotator rotator = rotatorObject.AddComponent<Rotator>();
			rotator.axis = Vector3.up;
			rotator.speed = 20f;
			rotator.local_rotation = true;
			// WaitForCompletion blocks until the instance is loaded, so it can be scaled and
			// turned right away.
			AsyncOperationHandle<GameObject> handle = Addressables.InstantiateAsync(characterHatCosmetic.prefabName, rotatorObject.transform);
			handles.Add(handle);
			GameObject hat = handle.WaitForCompletion();
			hat.transform.localScale = characterHatCosmetic.scale * m_hatPreviewObjectScaleMultiplier;
			// Tilts the hat -8 degrees about X and turns it 160 degrees about Y.
			hat.transform.localRotation = Quaternion.Euler(m_hatPreviewTiltDegrees, 160f, 0f);
			hat.SetLayer(LayerMask.NameToLayer("ScoreScreen"), true);
			previewObjects[index] = rotatorObject;
			m_allowZoom[index] = true;
			return;
		}
		if (cosmetic is CharacterColorCosmetic characterColorCosmetic)
		{
			// Color previews show a whole player model, 2.2 below the slot at scale 1.78, wearing
			// the hat with id 38 and tinted with the cosmetic's color.
			Vector3 position = targetPositions[index].position;
			position += new Vector3(0f, -2.2f, m_zDistanceToBackground);
			GameObject player = Object.Instantiate(m_scoreScreenPlayerPrefab, position, Quaternion.identity, targetPositions[index]);
			player.transform.localScale = Vector3.one * 1.78f;
			player.SetActive(value: true);
			ScoreScreenPlayer scoreScreenPlayer = player.GetComponent<ScoreScreenPlayer>();
			CharacterHatCosmetic hat = (CharacterHatCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Hat, 38);
			scoreScreenPlayer.SetPlayerHat(hat);
			// Integer Random.Range excludes its upper bound, so the skin id is 0, 1, 2 or 3.
			CharacterSkinCosmetic skin = (CharacterSkinCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Skin, (byte)Random.Range(0, 4));
			scoreScreenPlayer.SetPlayerSkin(skin);
			scoreScreenPlayer.SetPlayerColor(characterColorCosmetic.Color);
			PlayerAnimation playerAnimation = scoreScreenPlayer.GetComponentInChildren<PlayerAnimation>();
			playerAnimation.DisableIdleAnimations();
			// These bone scale overrides match the skin branch; keep both in step.
			playerAnimation.GetBone(PlayerBone.Hips).localScale = Vector3.one * 0.1f;
			playerAnimation.GetBone(PlayerBone.Spine1).localScale = Vector3.one * 10f;
			playerAnimation.GetBone(PlayerBone.LeftHand).localScale = Vector3.one * 0.1f;
			playerAnimation.GetBone(PlayerBone.RightHand).localScale = Vector3.one * 0.1f;
			playerAnimation.GetBone(PlayerBone.LeftForeArm).localScale = Vector3.one * 0.5f;
			playerAnimation.GetBone(PlayerBone.RightForeArm).localScale = Vector3.one * 0.5f;
			playerAnimation.usePlayerRotation = false;
			previewObjects[index] = player;
			// Color is the only preview kind that never zooms.
			m_allowZoom[index] = false;
			return;
		}
		// Skin previews reuse the player model at scale 1.8 with hat 38 and the color with id 16,
		// so only the skin varies.
		if (cosmetic is CharacterSkinCosmetic newSkin)
		{
			Vector3 position = targetPositions[index].position;
			position += new Vector3(0f, -2.2f, m_zDistanceToBackground);
			GameObject player = Object.Instantiate(m_scoreScreenPlayerPrefab, position, Quaternion.identity, targetPositions[index]);
			player.transform.localScale = Vector3.one * 1.8f;
			player.SetActive(value: true);
			ScoreScreenPlayer scoreScreenPlayer = player.GetComponent<ScoreScreenPlayer>();
			CharacterHatCosmetic hat = (CharacterHatCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Hat, 38);
			scoreScreenPlayer.SetPlayerHat(hat);
			scoreScreenPlayer.SetPlayerSkin(newSkin);
			PlayerColor color = ((CharacterColorCosmetic)CosmeticsDatabase.Instance.GetCosmeticWithId(CosmeticType.Color, 16)).Color;
			scoreScreenPlayer.SetPlayerColor(color);
			PlayerAnimation playerAnimation = scoreScreenPlayer.GetComponentInChildren<PlayerAnimation>();
			playerAnimation.DisableIdleAnimations();
			playerAnimation.GetBone(PlayerBone.Hips).localScale = Vector3.one * 0.1f;
			playerAnimation.GetBone(PlayerBone.Spine1).localScale = Vector3.one * 10f;
			playerAnimation.GetBone(PlayerBone.LeftHand).localScale = Vector3.one * 0.1f;
			playerAnimation.GetBone(PlayerBone.RightHand).localScale = Vector3.one * 0.1f;
			playerAnimation.GetBone(PlayerBone.LeftForeArm).localScale = Vector3.one * 0.5f;
			playerAnimation.GetBone(PlayerBone.RightForeArm).localScale = Vector3.one * 0.5f;
			playerAnimation.usePlayerRotation = false;
			previewObjects[index] = player;
			m_allowZoom[index] = true;
			return;
		}
		if (cosmetic is CharacterBodyExtraCosmetic characterBodyExtraCosmetic)
		{
			// Set up like hats but with no Y offset, a scale multiplier of 1 and no tilt.
			GameObject rotatorObject = new GameObject("Rotator");
			rotatorObject.transform.parent = targetPositions[index];
			Vector3 position = targetPositions[index].position;
			position += new Vector3(0f, 0f, m_zDistanceToBackground);
			position += characterBodyExtraCosmetic.position;
			rotatorObject.transform.position = position;
			Rotator rotator = rotatorObject.AddComponent<Rotator>();
			rotator.axis = Vector3.up;
			rotator.speed = 20f;
			rotator.local_rotation = true;
			AsyncOperationHandle<GameObject> handle = Addressables.InstantiateAsync(characterBodyExtraCosmetic.prefabName, rotatorObject.transform);
			handles.Add(handle);
			GameObject bodyExtra = handle.WaitForCompletion();
			Debug.Log($"<color=lime>Prefab: {bodyExtra}. handle: {handle.IsDone}</color>");
			bodyExtra.transform.localScale = characterBodyExtraCosmetic.scale * m_bodyExtraPreviewObjectScaleMultiplier;
			bodyExtra.transform.localRotation = Quaternion.Euler(0f, 160f, 0f);
			bodyExtra.SetLayer(LayerMask.NameToLayer("ScoreScreen"), true);
			previewObjects[index] = rotatorObject;
			m_allowZoom[index] = true;
		}
	}

	public void Show()
	{
		m_previewCamera.enabled = true;
	}

	public void Hide()
	{
		// UnzoomPreview starts a 0.1-second tween back to scale 1 on the slot transform, which
		// outlives the destroyed preview, so the next preview in that slot starts unzoomed.
		for (int i = 0; i < m_previewObjects.Length; i++)
		{
			UnzoomPreview(i);
			Object.Destroy(m_previewObjects[i]);
			m_previewObjects[i] = null;
		}
		for (int i = m_handles.Count - 1; i >= 0; i--)
		{
			Addressables.Release(m_handles[i]);
		}
		m_handles.Clear();
		m_previewCamera.enabled = false;
	}

	public void ZoomPreview(int index)
	{
		// Scales the whole slot transform, and with it the preview under it, to 1.3 over 0.1
		// seconds.
		if (m_allowZoom[index])
		{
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
		// The camera's target is cleared first so it stops drawing into the texture being
		// destroyed; the camera check covers teardown order.
		if (m_previewRenderTexture != null)
		{
			if (m_previewCamera != null)
			{
				m_previewCamera.targetTexture = null;
			}
			m_previewRenderTexture.Release();
			Object.Destroy(m_previewRenderTexture);
		}
	}

	/// <summary>
	/// Hide runs before the texture is freed.
	/// </summary>
	public virtual void Cleanup()
	{
		Hide();
		ReleaseRenderTexture();
	}
}
