/*
 * Holds an asset together with the GUID of its workshop asset, and fetches the asset again from
 * that GUID. Before serialization in editor mode, the GUID is looked up from the current object.
 * After deserialization, the GUID is copied to a runtime field and the asset is fetched through
 * WorkshopController. If the active mod is still loading, it is fetched again once loading
 * succeeds.
 */
using System;
using UnityEngine;

namespace ModSystem.Logic;

[Serializable]
public class ModAssetReference<T> : ISerializationCallbackReceiver
{
	[SerializeField]
	private T m_asset;

	[SerializeField]
	private SerializableGuid m_assetGUID = SerializableGuid.Empty;

	/// <summary>
	/// Runtime GUID exposed by the GUID property and used by GetAsset. It is filled from
	/// m_assetGUID only after deserialization.
	/// </summary>
	private SerializableGuid m_curAssetGUID = SerializableGuid.Empty;

	private bool m_hasRegistered;

	public T Asset
	{
		get
		{
			return m_asset;
		}
		set
		{
			m_asset = value;
		}
	}

	public SerializableGuid GUID
	{
		get
		{
			return m_curAssetGUID;
		}
		set
		{
			m_curAssetGUID = value;
		}
	}

	public ModAssetReference()
	{
		Setup();
	}

	public ModAssetReference(T asset)
	{
		m_asset = asset;
		Setup();
	}

	/// <summary>
	/// Chains OnAfterGUIDDeserialize onto the serialized GUID's callback, so the asset is fetched
	/// again whenever that GUID deserializes.
	/// </summary>
	private void Setup()
	{
		m_assetGUID.OnAfterDeserializeCallback = (Action)Delegate.Combine(m_assetGUID.OnAfterDeserializeCallback, new Action(OnAfterGUIDDeserialize));
	}

	/// <summary>
	/// An unknown GUID yields default(T). Otherwise the addressable Unity object is preferred, and
	/// the ModAsset itself is used only when it has none.
	/// </summary>
	public void GetAsset()
	{
		ModAsset assetWithGuid = WorkshopController.Instance.GetAssetWithGuid(m_curAssetGUID);
		if (assetWithGuid == null)
		{
			m_asset = default(T);
		}
		else if (assetWithGuid.unityObjectAddressable != null)
		{
			m_asset = (T)(object)assetWithGuid.unityObjectAddressable;
		}
		else
		{
			m_asset = (T)(object)assetWithGuid;
		}
	}

	private bool IsEditor()
	{
		if (WorkshopController.CurrentActiveMod != null)
		{
			return WorkshopController.CurrentActiveMod.IsEditor;
		}
		return false;
	}

	public void OnAfterDeserialize()
	{
		if (WorkshopController.Instance == null)
		{
			return;
		}
		m_curAssetGUID = m_assetGUID;
		// Subscribes at most once, and only while the active mod is still loading.
		if (!m_hasRegistered && WorkshopController.CurrentActiveMod != null && !WorkshopController.CurrentActiveMod.IsLoaded)
		{
			m_hasRegistered = true;
			WorkshopController.CurrentActiveMod.OnBeforeFinishedLoading += OnBeforeFinishedLoad;
		}
		GetAsset();
	}

	public void OnAfterGUIDDeserialize()
	{
		if (!(WorkshopController.Instance == null))
		{
			m_curAssetGUID = m_assetGUID;
			GetAsset();
		}
	}

	/// <summary>
	/// Fetches again only on Success, but always unsubscribes.
	/// </summary>
	private void OnBeforeFinishedLoad(ModLoadResult result)
	{
		if (result == ModLoadResult.Success)
		{
			GetAsset();
		}
		WorkshopController.CurrentActiveMod.OnBeforeFinishedLoading -= OnBeforeFinishedLoad;
	}

	/// <summary>
	/// Only in editor mode: stores the GUID of the workshop asset holding m_asset, or Empty when
	/// none matches.
	/// </summary>
	public void OnBeforeSerialize()
	{
		if (IsEditor() && !(WorkshopController.Instance == null))
		{
			ModAsset assetWithObject = WorkshopController.Instance.GetAssetWithObject(m_asset);
			m_assetGUID = ((assetWithObject == null) ? SerializableGuid.Empty : assetWithObject.guid);
		}
	}
}
