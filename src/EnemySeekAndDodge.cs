/*
 * Chases the player ship, fires when aimed and in range, then turns away for a set time before
 * chasing again. m_DodgeStarted holds the state: zero means chasing, and firing or pending invoked
 * shots set it to the current scene time. Once no shots are pending, Update steers away until
 * m_DodgeDuration has passed since that time, then clears it. The speed taken from the spawn
 * direction stays fixed throughout.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyShip))] 
public class EnemySeekAndDodge : MonoBehaviour
{
	public SpriteBase m_Target;
	
	[HideInInspector]
	public EnemyShip m_EnemyShip;
	
	public float m_TurnSpeed = 50.00f;
	public float m_TurnAwaySpeed = 25.00f;
	public float m_MaxDegrees = 80.00f;
	public float m_TiltSpeed = 50.00f;
	public float m_FireRange = 10.00f;
	public float m_FireRadius = 15.00f;
	public float m_DodgeDuration = 3.00f;
	
	private float m_DodgeStarted;
	private float m_speed = 0.05f; 

	private void Awake()
	{
		m_EnemyShip = GetComponent<EnemyShip>();
		// Same difficulty scaling as the seek behaviour: 25% more turn speed per multiplier unit.
		m_TurnSpeed += m_TurnSpeed * 0.25f * MissionSpawnManager.DifficultyMultiplier;
	}
	
	private void OnSpawn()
	{
		enabled = true;
		m_Target = null;
		
		m_speed = m_EnemyShip.m_SpriteBase.Direction.magnitude;
		// Cleared so that a respawned ship starts by chasing.
		m_DodgeStarted = 0.00f;
		
		if(m_EnemyShip.m_PrimaryWeapon != null)
		{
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
		m_EnemyShip.m_SpriteBase.OnSpriteEnteredScreen += new SpriteBase.OnSpriteEnteredScreen_EventHandler(m_SpriteBase_OnSpriteEnteredScreen);
	}
	
	private void m_SpriteBase_OnSpriteEnteredScreen(SpriteBase sender)
	{
		if(m_EnemyShip.m_SpriteBase.TimeOutOfBounds >= 0.5f)
		{
			m_EnemyShip.FacePlayer();
		}
	}
	
	private void Update()
	{
		if(m_Target != null && m_Target.active)
		{
			// A dodge runs only once no invoked shots are pending, or when there is no weapon;
			// until then the chase branch keeps aiming.
			if((m_EnemyShip.m_PrimaryWeapon == null || m_EnemyShip.m_PrimaryWeapon.InvokedShotsPending <= 0) && m_DodgeStarted > 0.00f)
			{
				if(m_DodgeStarted + m_DodgeDuration > LevelManager.mSceneInfo.m_Time)
				{
					// The negated offset points from the target to this ship, so the ship turns at
					// m_TurnAwaySpeed to flee.
					Vector3 direction = (m_Target.m_Transform.position - m_EnemyShip.m_SpriteBase.m_Transform.position) * -1.00f;
					float angleToTarget = SharedCode.RotateZToDirection(m_EnemyShip.m_SpriteBase.m_Transform, 
														  direction, 
														  m_TurnAwaySpeed);
					
					Vector3 enemy_velocity = SharedCode.CalculateVelocity3DFromAngle(SharedCode.DegreesToRadians(m_EnemyShip.m_SpriteBase.m_Transform.eulerAngles.z)) * m_speed;
				    m_EnemyShip.m_SpriteBase.SetDirection(enemy_velocity);
				}
				else
				{
					// Clearing the start returns the ship to chasing on the next frame.
					m_DodgeStarted = 0.00f;
				}
			}
			else
			{
				float distance = SharedCode.RotateZTowardsObject(m_EnemyShip.m_SpriteBase.m_Transform, 
															  m_Target.m_Transform, 
															  m_TurnSpeed);
				
				// While shots are pending, the dodge start keeps moving to now, so the dodge
				// counts from the last pending frame. Example: pending until t = 5 with a duration
				// of 3 means the dodge ends near t = 8.
				if(m_EnemyShip.m_PrimaryWeapon != null && m_EnemyShip.m_PrimaryWeapon.InvokedShotsPending > 0)
				{
					m_DodgeStarted = LevelManager.mSceneInfo.m_Time;
				}
				else if(Mathf.Abs(distance) < m_FireRadius && IsPlayerInRange)
				{
					m_EnemyShip.FirePrimaryWeapons();
					m_DodgeStarted = LevelManager.mSceneInfo.m_Time;
				}
				
				Vector3 enemy_velocity = SharedCode.CalculateVelocity3DFromAngle(SharedCode.DegreesToRadians(m_EnemyShip.m_SpriteBase.m_Transform.eulerAngles.z)) * m_speed;
			    m_EnemyShip.m_SpriteBase.SetDirection(enemy_velocity);
			}
			
		}
		else
		{
			FindNextTarget();
		}
	}
	
	private bool IsPlayerInRange
	{
		get
		{
			// A fire range of 0 turns the range check off. Otherwise the 2D distance to the player
			// must be within range, and with no player ship this is false.
			return (m_FireRange == 0.00f || 
						(PlayerShip.mSelf!= null && 
					 		SharedCode.CalculateDistance2D(PlayerShip.mSelf.m_Transform.position, m_EnemyShip.m_SpriteBase.m_Transform.position) <= m_FireRange));
		}
	}
	
	/// <summary>
	/// Banks the x rotation opposite to the remaining turn, up to m_MaxDegrees, at m_TiltSpeed
	/// degrees per second, and levels toward zero otherwise.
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
		// This version only ever targets the player ship, and only when no target is held.
		if(m_Target == null && PlayerShip.mSelf != null)
		{
			m_Target = PlayerShip.mSelf.m_SpriteBase;
		}
	}
}
