/*
 * Deals area damage from its own sprite to nearby sprites when ApplyDamage is called, for example
 * by BurstDetonator on detonation. Start caches the layer count, so targets are matched against
 * the first entries of m_TargetLayers as counted at Start.
 */
using UnityEngine;

public class BurstDamage : MonoBehaviour
{
	public SpriteBase m_SpriteBase;

	public float m_BlastRadius = 0;

	public string[] m_TargetLayers;
	private int m_LayerCount;

	// Use this for initialization
	void Start()
	{
		m_LayerCount = m_TargetLayers.Length;
	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Hits sprites that have entered the screen, are not available, have a different identity, sit
	/// on a listed layer and lie within m_BlastRadius in the XY plane. When the damage reports
	/// true, blasts from player weapons award points first, and the target then detonates as well.
	/// </summary>
	public void ApplyDamage()
	{
		for (int i = 0; i < SpriteBase.mAllSprites.Length; i++)
		{
			if (SpriteBase.mAllSprites[i].m_HasEnteredScreen)
			{
				if (!SpriteBase.mAllSprites[i].m_Available && (SpriteBase.mAllSprites[i].m_Identity != m_SpriteBase.m_Identity) &&
		CheckLayer(SpriteBase.mAllSprites[i].m_LayerName) && (GetDistanceFromTarget(SpriteBase.mAllSprites[i].m_Transform) <= m_BlastRadius))
				{
					if (SpriteBase.mAllSprites[i].ApplyDamage(m_SpriteBase.m_Damage, null, false))
					{
						if (m_SpriteBase.m_LayerName == "PlayerWeapon")
						{
							SpriteBase.mAllSprites[i].ApplyPoints();
						}
						SpriteBase.mAllSprites[i].Detonate();
					}
				}
			}
		}
	}

	bool CheckLayer(string layer)
	{
		for (int i = 0; i < m_LayerCount; i++)
		{
			if (m_TargetLayers[i] == layer)
			{
				return true;
			}
		}
		return false;
	}

	float GetDistanceFromTarget(Transform target)
	{
		return Vector2.Distance(new Vector2(m_SpriteBase.m_Transform.position.x, m_SpriteBase.m_Transform.position.y), new Vector2(target.position.x, target.position.y));
	}
}
