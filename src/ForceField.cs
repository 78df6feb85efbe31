using UnityEngine;

/// <summary>
/// The player's shield: a trigger in layer "ForceField" under PlayerShip.m_Shield. Enemy shots that
/// reach it are spent on it (a gold shield pays for them in gold) or, for a reflection shield, sent
/// back as the player's own shots; enemy laser beams on a reflection shield are cast back from the
/// point they hit.
/// </summary>
public class ForceField : MonoBehaviour
{
	public enum ShieldType
	{
		Armor,
		Reflection,
		Invincibility,
		Gold
	}
	
	[HideInInspector]
	public ShieldType m_ShieldType;
	// optional look per ShieldType
	public Material[] m_ShieldMaterials;
	// beam cast back by a reflection shield; one instance per enemy beam reflected at once
	public LaserBeam m_ReflectedLaserBeamPrefab;
	public int m_TotalReflectedLaserBeams = 3;
	
	private MeshRenderer[] m_Renderers;
	private LaserBeam[] m_ReflectedLaserBeams;
	private LaserBeam[] m_QueuedLaserBeams;
	private Vector3[] m_QueuedPositions;
	private int m_QueuedCount;
	
	void Awake()
	{
		m_Renderers = GetComponentsInChildren<MeshRenderer>();
		m_ReflectedLaserBeams = new LaserBeam[m_ReflectedLaserBeamPrefab != null ? m_TotalReflectedLaserBeams : 0];
		for(int i = 0; i < m_ReflectedLaserBeams.Length; i++)
		{
			m_ReflectedLaserBeams[i] = (LaserBeam)Instantiate(m_ReflectedLaserBeamPrefab);
			m_ReflectedLaserBeams[i].transform.parent = transform;
			m_ReflectedLaserBeams[i].m_DirectionType = LaserBeam.DirectionType.Manual;
			m_ReflectedLaserBeams[i].m_ApplyPoints = true;
		}
		m_QueuedLaserBeams = new LaserBeam[m_ReflectedLaserBeams.Length];
		m_QueuedPositions = new Vector3[m_ReflectedLaserBeams.Length];
	}
	
	public void Initialize(ShieldType type)
	{
		m_ShieldType = type;
		m_QueuedCount = 0;
		if(m_ShieldMaterials != null && (int)type < m_ShieldMaterials.Length && m_ShieldMaterials[(int)type] != null)
		{
			for(int i = 0; i < m_Renderers.Length; i++)
			{
				m_Renderers[i].sharedMaterial = m_ShieldMaterials[(int)type];
			}
		}
	}
	
	/// <summary>
	/// Called by a sprite that entered the shield. Ramming enemies and objects pass on to the ship
	/// itself, where SpriteBase.ApplyDamage applies the shield rules.
	/// </summary>
	public void HandleShieldCollision(SpriteBase sprite)
	{
		if(!sprite.m_LayerName.Contains("Weapon") || sprite.m_DeflectedByPlayer)
		{
			return;
		}
		if(m_ShieldType == ShieldType.Reflection && sprite.m_ProjectileInstance != null)
		{
			// straight back out from the ship at the same speed; the deflection makes it hit enemies
			Vector3 away = sprite.m_Transform.position - PlayerShip.mSelf.m_Transform.position;
			away.z = 0;
			sprite.SetDirection(away.normalized * sprite.Direction.magnitude);
			sprite.FaceCurrentDirection();
			sprite.EnableDeflectedByPlayer(0f);
			return;
		}
		// the shield takes the hit in place of the ship, and the shot is spent
		PlayerShip.mSelf.m_SpriteBase.ApplyDamage(sprite.m_Damage, sprite);
		sprite.Detonate();
	}
	
	/// <summary>
	/// Called each frame an enemy beam hits the reflection shield at position.
	/// </summary>
	public void QueueReflectedLaserBeam(LaserBeam beam, Vector3 position)
	{
		if(m_QueuedCount < m_QueuedLaserBeams.Length)
		{
			m_QueuedLaserBeams[m_QueuedCount] = beam;
			m_QueuedPositions[m_QueuedCount] = position;
			m_QueuedCount++;
		}
	}
	
	void LateUpdate()
	{
		// a reflected beam burns while its enemy beam keeps hitting, back toward where it came from
		for(int i = 0; i < m_ReflectedLaserBeams.Length; i++)
		{
			if(i < m_QueuedCount)
			{
				m_ReflectedLaserBeams[i].transform.position = m_QueuedPositions[i];
				m_ReflectedLaserBeams[i].SetDirection(m_QueuedLaserBeams[i].m_Transform.position - m_QueuedPositions[i]);
				if(!m_ReflectedLaserBeams[i].IsFiring)
				{
					m_ReflectedLaserBeams[i].FireConstant();
				}
			}
			else if(m_ReflectedLaserBeams[i].IsFiring)
			{
				m_ReflectedLaserBeams[i].StopConstantFire();
			}
		}
		m_QueuedCount = 0;
	}
}
