using UnityEngine;

/// <summary>
/// Pools the pickups of a mission, one pool per pickup type, and spawns them where something died.
/// </summary>
public class PickupManager : MonoBehaviour
{
	public static PickupManager mSelf;
	
	// prefabs indexed by Pickup.PickupType; a type without a prefab never drops
	public Pickup[] m_PickupPrefabs;
	public int m_TotalPerType = 15;
	// chance that a random drop (SpawnPickup) happens at all; forced drops always happen
	public float m_DropChance = 0.25f;
	
	private Pickup[][] m_Pickups;
	
	void Awake()
	{
		mSelf = this;
		m_Pickups = new Pickup[m_PickupPrefabs.Length][];
		for(int type = 0; type < m_PickupPrefabs.Length; type++)
		{
			if(m_PickupPrefabs[type] == null)
			{
				continue;
			}
			m_Pickups[type] = new Pickup[m_TotalPerType];
			for(int i = 0; i < m_TotalPerType; i++)
			{
				m_Pickups[type][i] = (Pickup)Instantiate(m_PickupPrefabs[type]);
				m_Pickups[type][i].m_PickupType = (Pickup.PickupType)type;
				m_Pickups[type][i].m_SpriteBase.Kill();
			}
		}
	}
	
	void OnDestroy()
	{
		if(mSelf == this)
		{
			mSelf = null;
		}
	}
	
	/// <summary>
	/// Random drop of a kill: spawns one pickup of the type with m_DropChance.
	/// </summary>
	public static void SpawnPickup(Pickup.PickupType type, Vector3 position, float radius)
	{
		if(mSelf != null && Random.value < mSelf.m_DropChance)
		{
			ForceSpawnPickup(type, position, 1, radius);
		}
	}
	
	/// <summary>
	/// Spawns quantity pickups of the type scattered around position (up to radius on each axis), as many as its pool
	/// has free.
	/// </summary>
	public static void ForceSpawnPickup(Pickup.PickupType type, Vector3 position, int quantity, float radius)
	{
		if(mSelf == null || (int)type >= mSelf.m_Pickups.Length || mSelf.m_Pickups[(int)type] == null)
		{
			return;
		}
		Pickup[] pool = mSelf.m_Pickups[(int)type];
		for(int i = 0; i < pool.Length && quantity > 0; i++)
		{
			if(pool[i].m_SpriteBase.m_Available)
			{
				pool[i].m_SpriteBase.m_Transform.position = position + new Vector3(Random.Range(-radius, radius), Random.Range(-radius, radius), 0);
				pool[i].m_SpriteBase.Spawn();
				quantity--;
			}
		}
	}
	
	/// <summary>
	/// Extra drops the fortune booster gives on top of a drop: on average baseQuantity times the
	/// ship's fortune boost.
	/// </summary>
	public static int GetAdditionalQtyForFortune(int baseQuantity)
	{
		if(PlayerShip.mSelf == null)
		{
			return 0;
		}
		return (int)(baseQuantity * PlayerShip.mSelf.m_FortuneBoost + Random.value);
	}
}
