/*
 * Moves a ship along its ship direction while weaving up and down. On the first on-screen frame it
 * adds a strafe velocity to the ship direction. Every m_SwitchDirectionFrequency seconds it flips
 * that velocity's y and sets a new target heading. On the frames between, it turns toward that
 * heading and moves at the fixed m_Speed.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyShip))] 
public class EnemyStrafe : MonoBehaviour
{
	public Vector3 m_SwitchVelocity;
	private Vector3 m_Velocity;
	
	private Transform m_LocalTransform;
	
	
	public float m_SwitchDirectionFrequency = 2.00f;
	public float m_TurnSpeed = 50.00f;
	
	private float m_LastSwitch;
	private EnemyShip m_EnemyShip;
	
	private bool m_Inialized;
	private float m_Speed;
	private Vector3 m_TargetVelocity;
	
	private void Awake()
	{
		m_EnemyShip = GetComponent<EnemyShip>();
		m_LocalTransform = transform;
		
		// This is a working copy whose y sign flips during play, while the inspector value stays
		// unchanged.
		m_Velocity = m_SwitchVelocity;
	}
	
	private void OnSpawn()
	{
		// Speed is the length of the strafe velocity, not of the ship direction; for example (0,
		// 3, 0) gives 3.
		m_Speed = m_Velocity.magnitude;
		
		m_LastSwitch = 0.00f;
		m_EnemyShip.m_SpriteBase.SetDirection(m_EnemyShip.m_ShipDirection);
		
		m_TargetVelocity = m_EnemyShip.m_ShipDirection;
		
		m_Inialized = false;
	}
	
	private void Start()
	{
		m_EnemyShip.m_SpriteBase.m_FaceSpawnDirection = true;
	}
	
	private void Update()
	{	
		if(PauseButton.mGamePaused)
			return;
		
		if(m_EnemyShip.m_SpriteBase.m_HasEnteredScreen && LevelManager.mSelf != null)
		{
			if(!m_Inialized)
			{
				m_Inialized = true;
				m_EnemyShip.m_SpriteBase.SetDirection(m_EnemyShip.m_ShipDirection + m_Velocity);
				m_LastSwitch = LevelManager.mSceneInfo.m_Time;
			}
			else if(LevelManager.mSceneInfo.m_Time > m_SwitchDirectionFrequency + m_LastSwitch)
			{
				// Example: with y = 3 and a frequency of 2, the target heading alternates between
				// ship direction plus 3 and minus 3 in y every 2 seconds.
				m_Velocity.y *= -1.00f;
				
				m_LastSwitch = LevelManager.mSceneInfo.m_Time;
				
				m_TargetVelocity = m_EnemyShip.m_ShipDirection + m_Velocity;
			}
			else
			{
				// Steering happens only on frames that neither initialize nor switch direction.
				float angleToTarget = SharedCode.RotateZToDirection(m_EnemyShip.m_SpriteBase.m_Transform, 
																	m_TargetVelocity, 
																	m_TurnSpeed);
				
				Vector3 enemy_velocity = SharedCode.CalculateVelocity3DFromAngle(SharedCode.DegreesToRadians(m_EnemyShip.m_SpriteBase.m_Transform.eulerAngles.z)) * m_Speed;
				m_EnemyShip.m_SpriteBase.SetDirection(enemy_velocity);
			}
			
		}
	}
}
