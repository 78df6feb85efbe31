/*
 * Steers an enemy ship toward a chosen target sprite and fires when roughly aimed. Update keeps
 * the target while it is active, and in Proximity mode while it is close enough. It turns the
 * ship's z rotation toward the target and sets the sprite direction from the new heading at the
 * speed captured on spawn. Without a target it calls FindNextTarget, which chooses by
 * m_SeekTargetType. The spawn, detonate and kill messages enable or disable the component and
 * clear the target, and other components may also toggle enabled and m_DisableFiring.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyShip))] 
public class EnemySeek : MonoBehaviour
{
	public SeekTargetType m_SeekTargetType;
	
	public SpriteBase m_Target;
	public string m_TargetLayer;
	
	[HideInInspector]
	public EnemyShip m_EnemyShip;
	
	public float m_TargetProximity;
	public bool m_DisableFiring;
	
	public float m_TurnSpeed = 50.00f;
	public float m_MaxDegrees = 80.00f;
	public float m_TiltSpeed = 50.00f;
	public float m_FireRadius = 15.00f;
	private float m_speed = 0.05f; 

	private void Awake()
	{
		m_EnemyShip = GetComponent<EnemyShip>();
		// Turn speed grows by 25% per unit of the difficulty multiplier, so 50 with a multiplier
		// of 2 becomes 75.
		m_TurnSpeed += m_TurnSpeed * 0.25f * MissionSpawnManager.DifficultyMultiplier;
	}
	
	private void OnSpawn()
	{
		enabled = true;
		m_Target = null;
		
		// Speed comes from the length of the spawn direction, so steering changes heading but
		// keeps that speed.
		m_speed = m_EnemyShip.m_SpriteBase.Direction.magnitude;
		
		if(m_EnemyShip.m_PrimaryWeapon != null)
		{
			// Automatic fire is turned off because this component fires only when aimed.
			m_EnemyShip.m_PrimaryWeapon.m_FireAutomatically = false;
		}
	}
	
	private void OnDetonate()
	{
		m_Target = null;
		enabled = false;
	}
	
	private void OnKill()
	{
		m_Target = null;
		enabled = false;
	}
	
	private void Start()
	{
		m_EnemyShip.m_SpriteBase.m_IgnoreScreenBounds = true;
		m_EnemyShip.m_SpriteBase.m_KillAfterScreenBoundsExists = 5;
		m_EnemyShip.m_SpriteBase.OnSpriteEnteredScreen += new SpriteBase.OnSpriteEnteredScreen_EventHandler(m_SpriteBase_OnSpriteEnteredScreen);
	}
	
	private void m_SpriteBase_OnSpriteEnteredScreen(SpriteBase sender)
	{
		// The ship snaps to face the player on re-entry only after at least half a second off
		// screen.
		if(m_EnemyShip.m_SpriteBase.TimeOutOfBounds >= 0.5f)
		{
			m_EnemyShip.FacePlayer();
		}
	}
	
	private void Update()
	{
		if(m_Target != null && m_Target.gameObject.active)
		{
			if(m_SeekTargetType == SeekTargetType.Proximity)
			{
				// A Proximity target is dropped once it is beyond m_TargetProximity. The early
				// return skips steering this frame, and the search runs on the next one.
				if(SharedCode.GetDistanceFromTarget(ref m_EnemyShip.m_SpriteBase.m_Transform, ref m_Target.m_Transform) > m_TargetProximity)
				{
					m_Target = null;
					return;
				}
			}
			
			// The sign of the returned value is ignored; firing happens when its magnitude is
			// below m_FireRadius.
			float distance = SharedCode.RotateZTowardsObject(m_EnemyShip.m_SpriteBase.m_Transform, 
						         					  m_Target.m_Transform, 
						         					  m_TurnSpeed);
			if(!m_DisableFiring)
			{
				if(Mathf.Abs(distance) < m_FireRadius)
				{
					m_EnemyShip.FirePrimaryWeapons();
				}
			}
			
			// The heading is the z euler angle converted to radians, scaled by the spawn speed.
			Vector3 enemy_velocity = SharedCode.CalculateVelocity3DFromAngle(SharedCode.DegreesToRadians(m_EnemyShip.m_SpriteBase.m_Transform.eulerAngles.z)) * m_speed;
		    m_EnemyShip.m_SpriteBase.SetDirection(enemy_velocity);
		}
		else
		{
			FindNextTarget();
		}
	}
	
	/// <summary>
	/// Banks the ship's x rotation toward m_MaxDegrees scaled by the remaining turn, with the sign
	/// opposite to the turn, and levels toward zero otherwise, moving at most m_TiltSpeed degrees
	/// per second.
	/// </summary>
	private void TiltWings(float degreesRemaining)
	{
		float tilt_wings = 0.00f;
		float rotation_x = 0.00f;
		
		Vector3 euler = m_EnemyShip.m_SpriteBase.m_Transform.eulerAngles;
		
		rotation_x = euler.x;
		
		if(degreesRemaining < 0.00f && rotation_x < m_MaxDegrees)
		{
			tilt_wings = Mathf.MoveTowardsAngle(rotation_x, m_MaxDegrees * -degreesRemaining, m_TiltSpeed * Time.deltaTime);
		}
		else if(degreesRemaining > 0.00f && rotation_x > -m_MaxDegrees)
		{
			tilt_wings = Mathf.MoveTowardsAngle(rotation_x, -m_MaxDegrees * degreesRemaining, m_TiltSpeed * Time.deltaTime);
		}
		else
		{
			tilt_wings = Mathf.MoveTowardsAngle(rotation_x, 0.00f, m_TiltSpeed * Time.deltaTime);
		}
		
		euler.x = tilt_wings;
		m_EnemyShip.m_SpriteBase.m_Transform.eulerAngles = euler;
	}
	
	private void FindNextTarget()
	{
		int size = 0;
		switch(m_SeekTargetType)
		{
		    case SeekTargetType.PlayerShip: 
				// In PlayerShip mode an existing target is kept, and the player is taken only when
				// no target is held.
				if(m_Target == null && PlayerShip.mSelf != null)
				{
					m_Target = PlayerShip.mSelf.m_SpriteBase;
				}
				break;
			
			case SeekTargetType.LayerName:
				if(m_Target != null)
				{
					m_Target = null;
				}
				
				// Later matches overwrite earlier ones, so the last qualifying sprite in the array
				// wins. An empty layer name accepts any layer.
				size = SpriteBase.mAllSprites.Length;
				for(int i = 0 ; i < size; i ++)
				{
					if(SpriteBase.mAllSprites[i].m_HasEnteredScreen)
					{
						if(m_TargetLayer == string.Empty || SpriteBase.mAllSprites[i].m_LayerName == m_TargetLayer)
						{
							if(SpriteBase.mAllSprites[i].gameObject.active)
							{
								m_Target = SpriteBase.mAllSprites[i];
							}
						}
					}
				}
				break;
			
			case SeekTargetType.Proximity:
				if(m_Target != null)
				{
					m_Target = null;
				}
				
				size = SpriteBase.mAllSprites.Length;
				for(int i = 0 ; i < size; i ++)
				{
					if(SpriteBase.mAllSprites[i].m_HasEnteredScreen)
					{
						if(m_TargetLayer == string.Empty || SpriteBase.mAllSprites[i].m_LayerName == m_TargetLayer)
						{
							if(SpriteBase.mAllSprites[i].gameObject.active)
							{
								// This adds a distance limit to the same scan, and the last sprite
								// in range wins, not the nearest.
								if(SharedCode.GetDistanceFromTarget(ref m_EnemyShip.m_SpriteBase.m_Transform, ref SpriteBase.mAllSprites[i].m_Transform) <= m_TargetProximity)
								{
									m_Target = SpriteBase.mAllSprites[i];
								}
							}
						}
					}
				}
				break;
		}
	}
	
	public enum SeekTargetType
	{
		PlayerShip,
		LayerName,
		Proximity,
	};
}
