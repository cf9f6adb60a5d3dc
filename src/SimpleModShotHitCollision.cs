/*
 * Serializable shot settings: a mask of layers that take hits, a mask of layers that block, and a
 * rule for how many hits one shot reports.
 */
using UnityEngine;

[System.Serializable]
public struct SimpleModShotHitCollision
{
	public LayerMask HitLayer
	{
		get
		{
			return this.m_hitLayer;
		}
	}

	public LayerMask BlockLayer
	{
		get
		{
			return this.m_blockLayer;
		}
	}

	public LayerMask CombinedLayers
	{
		get
		{
			// Bitwise OR of both masks, e.g. a hit mask holding layer 1 and a block mask holding
			// layer 3 give a mask with both bits set.
			return this.m_hitLayer | this.m_blockLayer;
		}
	}

	public bool HitAll
	{
		get
		{
			return this.m_multiHit == ShotMultiHitSetting.HitAll;
		}
	}

	public bool HitClosest
	{
		get
		{
			return this.m_multiHit == ShotMultiHitSetting.HitClosest;
		}
	}

	public bool HitClosestPerBullet
	{
		get
		{
			return this.m_multiHit == ShotMultiHitSetting.HitClosestPerBullet;
		}
	}

	[SerializeField]
	private LayerMask m_hitLayer;

	[SerializeField]
	private LayerMask m_blockLayer;

	[SerializeField]
	private ShotMultiHitSetting m_multiHit;
}
