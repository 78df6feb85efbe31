/*
 * Turns a ship to track the player and fires lasers when aimed. FindNextTarget takes the player
 * only while this ship is on screen, either within a distance (InRange) or within an angle of the
 * current heading (InRadius). Acquiring a target hides m_RangeMesh and sets AnimateRotation's
 * bypass; losing it shows the mesh and clears the bypass. Update tracks and fires while the target
 * is active and the player is alive.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyShip))] 
public class EnemyTrack : MonoBehaviour
{
	public TrackType m_TrackType;
	
	public SpriteBase m_Target;
	
	[HideInInspector]
	public EnemyShip m_EnemyShip;
	
	public float m_TargetProximity;
	
	public MeshRenderer m_RangeMesh;
	
	public float m_TurnSpeed = 50.00f;
	public float m_FireRadius = 15.00f;
	
	private AnimateRotation m_AnimateRotation;
	
	public enum TrackType
	{
		InRange,
		InRadius
	}

	private void Awake()
	{
		m_EnemyShip = GetComponent<EnemyShip>();
		m_AnimateRotation = GetComponent<AnimateRotation>();
	}
	
	private void OnSpawn()
	{
		enabled = true;
		m_Target = null;
		
		if(m_RangeMesh != null)
		{
			m_RangeMesh.enabled = true;
		}
		
		if(m_AnimateRotation != null)
		{
			m_AnimateRotation.m_BypassRotation = false;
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
	}
	
	private void Update()
	{
		if(PauseButton.mGamePaused)
			return;
		
		// If the player dies or the target goes inactive, FindNextTarget clears the target and
		// restores the idle visuals every frame.
		if(m_Target != null && m_Target.active && PlayerShip.mSelf != null && PlayerShip.mSelf.m_IsAlive)
		{
			float distance = SharedCode.RotateZTowardsObject(m_EnemyShip.m_SpriteBase.m_Transform, 
						         					  m_Target.m_Transform, 
						         					  m_TurnSpeed);
			// Outside m_FireRadius, InRange keeps tracking without firing, while InRadius drops
			// the target and searches again next frame.
			if(Mathf.Abs(distance) < m_FireRadius)
			{
				m_EnemyShip.FireLasers();
			}
			else
			{
				if(m_TrackType == TrackType.InRadius)
				{
					m_Target = null;

					if(m_RangeMesh != null)
					{
						m_RangeMesh.enabled = true;
					}
		
					if(m_AnimateRotation != null)
					{
						m_AnimateRotation.m_BypassRotation = false;
					}
				}
			}
			
		}
		else
		{
			FindNextTarget();
		}
	}
	
	private void FindNextTarget()
	{
		if(m_Target != null)
		{
			m_Target = null;
		}
		
		// Restoring the idle visuals first means a failed search leaves the turret in its idle
		// look.
		if(m_RangeMesh != null && !m_RangeMesh.enabled)
		{
			m_RangeMesh.enabled = true;
		}
		
		if(m_AnimateRotation != null && m_AnimateRotation.m_BypassRotation)
		{
			m_AnimateRotation.m_BypassRotation = false;
		}
		
		// The search only runs while this ship is on screen.
		if(m_EnemyShip.m_SpriteBase.m_CurrentlyInScreen)
		{
			switch(m_TrackType)
			{
				case TrackType.InRange:
					if(PlayerShip.mSelf != null && PlayerShip.mSelf.m_IsAlive)
					{
						if(SharedCode.GetDistanceFromTarget(ref m_EnemyShip.m_SpriteBase.m_Transform, ref PlayerShip.mSelf.m_Transform) <= m_TargetProximity)
						{
							m_Target = PlayerShip.mSelf.m_SpriteBase;
							
							if(m_RangeMesh != null)
							{
								m_RangeMesh.enabled = false;
							}
		
							if(m_AnimateRotation != null)
							{
								m_AnimateRotation.m_BypassRotation = true;
							}
						}
					}
					break;
				
				case TrackType.InRadius:
					if(PlayerShip.mSelf != null && PlayerShip.mSelf.m_IsAlive)
					{
						Vector3 difference = PlayerShip.mSelf.m_Transform.position - m_EnemyShip.m_SpriteBase.m_Transform.position;
						// z is flattened so that only the 2D direction to the player counts.
						difference.z = 0.00f;
						float angle = SharedCode.CalculateAngleFromVelocity3D(difference);
						
						// Example: heading 350 with the player at 10 degrees gives a DeltaAngle of
						// 20, which exceeds a radius of 15, so the player is not acquired.
						if(Mathf.Abs(Mathf.DeltaAngle(m_EnemyShip.m_SpriteBase.m_Transform.eulerAngles.z, SharedCode.RadiansToDegrees(angle))) <= m_FireRadius)
						{
							m_Target = PlayerShip.mSelf.m_SpriteBase;
							
							if(m_RangeMesh != null)
							{
								m_RangeMesh.enabled = false;
							}
		
							if(m_AnimateRotation != null)
							{
								m_AnimateRotation.m_BypassRotation = true;
							}
						}
					}
					break;
			}
		}
	}
}
