/*
 * Lets a seeking enemy loop around the player on contact and then break away. OnTriggerEnter gives
 * the player's transform to OrbitAroundObject, reverses its axis, disables EnemySeek and schedules
 * BreakLoop one second later. While an orbit target is set, Update faces it and fires. BreakLoop
 * clears the target and starts a three-second dodge, during which DodgePlayer steers away. When
 * the dodge expires, EnemySeek is re-enabled.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class EnemyOrbit : MonoBehaviour
{
	public OrbitAroundObject m_OrbitAroundObject;
	public EnemySeek m_EnemySeek;
	public EnemyShip m_EnemyShip;
	
	private SpriteBase m_SpriteBase;
	private Transform m_Transform;
	
	
	private float m_TurnAwaySpeed = 25.0f;
	private float m_speed = 0.05f;
	private float m_DodgeStarted;
	private float m_DodgeDuration;
	private bool m_DirectionSwitch;
	
	private void Awake()
	{	
		m_Transform = transform;
		
		m_SpriteBase = m_EnemyShip.GetComponent<SpriteBase>();
		// This component does the firing while orbiting, so the seek behaviour's own firing stays
		// off.
		m_EnemySeek.m_DisableFiring = true;
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
		// A dodge start of zero means no dodge; a dodge lasts while start plus duration is still
		// ahead of scene time.
		if(m_DodgeStarted > 0.00f && m_DodgeStarted + m_DodgeDuration > LevelManager.mSceneInfo.m_Time)
		{			
			DodgePlayer();
		}
		else
		{
			if(m_OrbitAroundObject.m_TargetObject != null)
			{
				SharedCode.RotateZTowardsObject(m_SpriteBase.m_Transform, m_OrbitAroundObject.m_TargetObject, 360.00f, 1.00f);
				m_EnemyShip.FirePrimaryWeapons();
			}
			
			// On the first frame after a dodge ends, control returns to EnemySeek, and the marker
			// is cleared so this runs once.
			if(m_DodgeStarted > 0.00f)
			{
				m_EnemySeek.enabled = true;
				m_DodgeStarted = 0.00f;
			}
		}
	}
	
	private void DodgePlayer()
	{
		// The negated vector points from the seek target to this ship, which is away from it; this
		// reads m_EnemySeek.m_Target during the dodge.
		Vector3 direction = (m_EnemySeek.m_Target.m_Transform.position - m_EnemyShip.m_SpriteBase.m_Transform.position) * -1.00f;
		float angleToTarget = SharedCode.RotateZToDirection(m_EnemyShip.m_SpriteBase.m_Transform, 
											  direction, 
											  m_TurnAwaySpeed);
		
		Vector3 enemy_velocity = SharedCode.CalculateVelocity3DFromAngle(SharedCode.DegreesToRadians(m_EnemyShip.m_SpriteBase.m_Transform.eulerAngles.z)) * m_speed;
	    m_EnemyShip.m_SpriteBase.SetDirection(enemy_velocity);
	}
	
	private void BreakLoop()
	{
		m_OrbitAroundObject.m_TargetObject = null;
		m_DodgeDuration = 3.00f;
		m_DodgeStarted = LevelManager.mSceneInfo.m_Time;
		m_DirectionSwitch = !m_DirectionSwitch;
	}
	
	private void OnTriggerEnter(Collider collider)
	{
		SpriteBase sprite = collider.GetComponent<SpriteBase>();
		// Because seek stays disabled until the dodge ends, contacts during an orbit or a dodge
		// are ignored.
		if(sprite != null && sprite.m_LayerName == "Player" && m_EnemySeek.enabled)
		{
			m_OrbitAroundObject.m_TargetObject = sprite.m_Transform;
			// The axis flips on each capture, reversing the orbit direction every time.
			m_OrbitAroundObject.m_Axis *= -1.00f;
			
			m_EnemySeek.enabled = false;
			Invoke("BreakLoop", 1.00f);
		}
	}
}
