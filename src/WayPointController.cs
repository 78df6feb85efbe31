using UnityEngine;

/// <summary>
/// Follows waypoints stored as 0-1 screen fractions, converted once to world space in Awake, so a
/// later change of screen size or camera is not picked up until a new instance wakes.
/// </summary>
[RequireComponent(typeof(SpriteBase))]
public class WayPointController : MonoBehaviour 
{
	public enum MovementStyle : int
	{
		TurnToFace,
		MoveOnly,
		MoveAndTurnToFace,
		MoveAndFaceImmediately
	}
	
	public enum State : int
	{
		Waiting,
		FindNextWaypoint,
		MovingToWaypoint,
		ExitingScreen
	}
	
	private SpriteBase m_SpriteBase;
	public Vector3 m_DirectionMultiplier = Vector3.one;	//useful if the enemy can only rotate in 180 degrees, so we need to invert the target position
	[HideInInspector]
	public float m_AdditionalMoveSpeed;
	public Vector3 m_WaypointOffset = Vector3.zero;
	public int m_MaxAnimations;
	public bool m_FindClosestWaypointOnSpawn = true;
	private int m_CurrentIndex;
	
	public State m_State;
	public MovementStyle m_MovementStyle;
	public float m_MoveSpeed = 0.05f; 						//how fast the sprite should move along its course 
	public float m_TurnSpeed = 20f; //how fast the sprite should rotate towards the next waypoint, so larger values mean the sprite will turn faster, use larger values when you see the ship arriving at waypoints before it has rotated to face the  next waypoint
	public float m_SwitchProximity = 1f; //how close the sprite should get to the waypoint before switching to the next waypoint
	public MinMax m_IndexRange;
	public Transform m_RotationRoot;
	
	public WaypointRotation[] m_WaypointRotations;
	public WaypointIndexedStyle[] m_WaypointIndexedStyles;
	
	//NOTE: all positions are normalized, so they are in the range of 0 - 1 for both x and y, so that way we can resize the game space as needed
	public Vector3[] m_Waypoints;
	
	private Vector3[] m_WaypointsInWorldSpace;
	private Vector3 m_CurrentTarget;
	private EnemyTiltController m_EnemyTiltController;
	private Quaternion m_SpawnRotation;
	private Vector3 m_SpawnDirection;
	private MinMax m_InitialIndexRange;
	private int m_CurrentRepetitions;
	private WaypointIndexedStyle m_CurrentWaypointIndexedStyle;
	
	private int m_WaypointCount = 0;
	private int m_MaxWaypointCount = 0;
	
	private float m_DifficultyMultiplier = 0f; //how much to scale speed and firerate values
	
	private float m_MaxSpeedReduction = 0.75f;
	private bool m_FirstSpawn = true;
	
	
	
	
	private void Awake()
	{
		m_SpriteBase = GetComponent<SpriteBase>();
		m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(
			m_SpriteBase_OnSpriteSpawn);
	
		m_EnemyTiltController = GetComponentInChildren<EnemyTiltController>();
		
		if(m_RotationRoot == null)
		{
			m_RotationRoot = m_SpriteBase.transform;	
		}
		
		//rather than apply these math operations per frame, we can cache the results of our lerp calls and reference them here
		m_DifficultyMultiplier = (MissionSpawnManager.DifficultyMultiplier * 0.25f);
		// With a DifficultyMultiplier of 2 the factor is 0.5, so a turn speed of 20 becomes 30 and
		// a move speed of 0.05 becomes 0.075.
		m_TurnSpeed += (m_TurnSpeed * m_DifficultyMultiplier);
		m_MoveSpeed += (m_MoveSpeed * m_DifficultyMultiplier);
		
		
		// Must run before anything reads m_WaypointsInWorldSpace; the spawn handler and Update
		// both index into it.
		m_WaypointsInWorldSpace = new Vector3[m_Waypoints.Length];
		ConvertWaypointsToWorldSpace();
		
		if(m_IndexRange != null)
		{
			// Keeps a copy of the inspector range so Reset can restore it.
			m_InitialIndexRange = new MinMax(m_IndexRange);
		}
		
	}
	
	private void m_SpriteBase_OnSpriteSpawn (SpriteBase sender)
	{
		if(m_Waypoints != null && m_Waypoints.Length > 0)
		{
			m_State = State.FindNextWaypoint;
		}
		
		m_SpriteBase.m_IgnoreScreenBounds = true;
		m_SpriteBase.m_TimeAllowedOutOfBounds = 0f;
		
		
		m_AdditionalMoveSpeed = 0f;
		
		// A range with positive Distance takes priority over the closest-waypoint search; with
		// neither, the index keeps whatever value it last had.
		if(m_IndexRange.Distance > 0)
		{
			m_CurrentIndex = m_IndexRange.m_Min;	
		}
		else if(m_FindClosestWaypointOnSpawn == true)
		{
			m_CurrentIndex = FindClosestWaypointIndex(m_SpriteBase.m_Transform.position);
		}
		
		
		m_CurrentWaypointIndexedStyle = null;
		// Runs after the start index is chosen, because the style it applies depends on that index
		// and can replace move speed, movement style and direction multiplier before the first
		// target is picked.
		if(m_FirstSpawn)
		{
			m_SpawnRotation = m_SpriteBase.m_Transform.rotation;
		}
		SetIndexedStyle(); //very important, may alter how current target is set etc for initial target
		
		m_WaypointCount = 0;
		
		// Spawn rotation, spawn direction and the waypoint limit are captured only once, so later
		// respawns reuse the first spawn's values.
		if(m_FirstSpawn)
		{
			// Zero m_MaxAnimations gives zero here, which Update treats as no limit, so the ship
			// keeps looping.
			m_MaxWaypointCount = m_MaxAnimations * m_WaypointsInWorldSpace.Length;
			
			m_SpawnDirection = m_SpriteBase.Direction;
			
			m_FirstSpawn = false;
		}
		
	}
	
	/// <summary>
	/// Does not clear m_FirstSpawn, so the cached spawn rotation and limit survive a reset.
	/// </summary>
	public void Reset()
	{
		if(m_IndexRange != null && m_InitialIndexRange != null)
		{
			m_IndexRange.Set(m_InitialIndexRange);
		}
		
		m_CurrentWaypointIndexedStyle = null;
		m_CurrentRepetitions = 0;
		
		m_State = State.Waiting;
		
		m_CurrentIndex = 0;
		
		m_AdditionalMoveSpeed = 0f;
		
		m_WaypointCount = 0;
	}
	
	private void OnDrawGizmosSelected() 
	{
		Gizmos.color = Color.green;
		Gizmos.DrawRay(transform.position, transform.forward * 5f);
	}
	
	
	/// <summary>
	/// Scales the fractions to pixels, converts with the main camera, then flips y because the
	/// fractions count y downward from the top.
	/// </summary>
	private void ConvertWaypointsToWorldSpace()
	{
		//in screenspace, camera is at top left, y is down, so 0 (top) to 1 (bottom), x is 0 (left) to 1 (right)
		
		Vector3 pos = Vector3.zero;
		
		for(int i = 0; i < m_Waypoints.Length; i++)
		{
			pos = m_Waypoints[i];
			pos.x = pos.x * Screen.width;
			pos.y = pos.y * Screen.height;
			pos.z = 0f;
			
			pos = Camera.main.ScreenToWorldPoint(pos) + m_WaypointOffset;
			pos.z = 0f; //just to be sure
			pos.y *= -1f;
			
			m_WaypointsInWorldSpace[i] = pos;
		}
		
	}
	
	
	/// <summary>
	/// Requires at least one waypoint; an empty array fails on the first index. Ties keep the lower
	/// index.
	/// </summary>
	private int FindClosestWaypointIndex(Vector3 position)
	{
		float d;
		float closestDist = 0f;
		int closestIndex = 0;
		
		
		closestDist = SharedCode.CalculateDistance2D(position, m_WaypointsInWorldSpace[0]);
		
		for(int i = 1; i < m_WaypointsInWorldSpace.Length; i++)
		{
			d = SharedCode.CalculateDistance2D(position, m_WaypointsInWorldSpace[i]);
			
			if(d < closestDist)
			{
				closestIndex = i;
				closestDist = d;	
			}
		}
		
		return closestIndex;
		
	}
	
	
	
	private void Start() 
	{
		
	}
	
	private void Update() 
	{ 
		switch(m_State)
		{
			case State.Waiting: break;
			case State.ExitingScreen: break;
			
			case State.FindNextWaypoint:
				
				if(m_Waypoints != null && m_Waypoints.Length > 0)
				{
					// The direction multiplier can mirror the target, for example -1 on x flips it
					// across the vertical axis.
					m_CurrentTarget = SharedCode.MultiplyVector3(m_WaypointsInWorldSpace[m_CurrentIndex], m_DirectionMultiplier);
					m_WaypointCount++;
					
					// The count includes the waypoint just chosen, so with 2 animations over 4
					// waypoints the eighth selection sends the ship off screen instead of moving
					// to it.
					if(m_MaxWaypointCount > 0 && m_WaypointCount >= m_MaxWaypointCount)
					{
						m_State = State.ExitingScreen;
						m_SpriteBase.m_IgnoreScreenBounds = false;
					}
					else
					{
						m_State = State.MovingToWaypoint;
					}
				}
				break;
				
			
			case State.MovingToWaypoint:
				float distToTarget = SharedCode.GetDistanceFromPosition(ref m_SpriteBase.m_Transform, m_CurrentTarget);
			
				if(distToTarget > m_SwitchProximity)
				{
					
					//first, the 'classic' way of having the ship move only towards its target as it rotates does not work for all games!
					//so  we've added the move and turn to face and move and face immediately options
					
					
					switch(m_MovementStyle)
					{
						case MovementStyle.TurnToFace:
						
							float speed = m_MoveSpeed + m_AdditionalMoveSpeed;
							// Turn speed grows in the same proportion as move speed: extra speed
							// equal to the base speed doubles the turn rate.
							float turnSpeed = m_TurnSpeed + ((m_AdditionalMoveSpeed / m_MoveSpeed) * m_TurnSpeed);
							
							//NOTE: we can't just multiple everything by time.delatTime, we have to modify the  speed values as needed (or turn speed for direction changes)
							
							
							float slowDownThreshold = m_SwitchProximity * 2f;
							
							if(distToTarget < slowDownThreshold && distToTarget > 0f)
							{
								// Inside twice the switch distance the turn rate rises up to
								// double as the ship closes in, so it can still face the waypoint
								// before arriving.
								turnSpeed *= (2f - (distToTarget / slowDownThreshold));
								// The clamp keeps speed between 75% and 100% of its value; at half
								// the threshold 1 - 0.5 = 0.5 is raised to 0.75.
								speed *= Mathf.Clamp(1f - (distToTarget / slowDownThreshold), m_MaxSpeedReduction, 1f);
							}
							
							float angle = SharedCode.RotateZTowardsPosition(m_SpriteBase.m_Transform, m_CurrentTarget, turnSpeed, Time.deltaTime);
										
						
							// Velocity follows the sprite's current facing, so movement and
							// rotation stay in step without blending two directions.
							m_SpriteBase.SetDirection(SharedCode.CalculateVelocity3DFromAngle(SharedCode.DegreesToRadians(m_SpriteBase.m_Transform.eulerAngles.z)) * speed);
							
							//we know we can just re-calculate the direction each time here, since we rotate towards our waypoint as we move, it's already taken into account, and we don't have any other velocities, so no need to blend the two directions
							
							if(m_EnemyTiltController != null)
							{
								if(angle > 20f)
								{
									m_EnemyTiltController.TiltUp();
								}
								else if(angle < 20f)
								{
									m_EnemyTiltController.TiltDown();
								}
								else
								{
									m_EnemyTiltController.TiltCenter();
								}
							}
							
							break;
							
							
						case MovementStyle.MoveOnly:
						case MovementStyle.MoveAndTurnToFace:
						case MovementStyle.MoveAndFaceImmediately:
							//we don't want to rotate the sprite, just always  move towards a waypoint
							
							float distance = SharedCode.CalculateDistance2D(m_CurrentTarget, m_SpriteBase.m_Transform.position);
							
							// Here velocity points straight at the target regardless of facing.
							Vector3 dir = SharedCode.CalculateVelocity2D(m_CurrentTarget, m_SpriteBase.m_Transform.position, m_MoveSpeed + m_AdditionalMoveSpeed);
							m_SpriteBase.SetDirection(dir);
							
							if(m_EnemyTiltController != null)
							{
								// The extra 0.25 keeps the tilt centred on the final approach.
								if(dir.y < 0f && distance > m_SwitchProximity + 0.25f)
								{
									m_EnemyTiltController.TiltUp();
								}
								else if(dir.y > 0f && distance > m_SwitchProximity + 0.25f)
								{
									m_EnemyTiltController.TiltDown();
								}
								else
								{
									m_EnemyTiltController.TiltCenter();
								}
							}
							
							//turn to face the target
							dir = SharedCode.CalculateVelocity2D(m_SpawnDirection, m_SpriteBase.Direction, 1f);
							
							switch(m_MovementStyle)
							{
								case MovementStyle.MoveAndTurnToFace:
									
									// Same proportional turn boost as the TurnToFace branch.
									float faceTurnSpeed = m_TurnSpeed + ((m_AdditionalMoveSpeed / m_MoveSpeed) * m_TurnSpeed);
									
									if(distance < (m_SwitchProximity * 2f) && distance > 0f)
									{
										faceTurnSpeed *= (2f - (distance / (m_SwitchProximity * 2f)));
									}
									
									SharedCode.RotateZToDirection(m_SpriteBase.m_Transform, dir, faceTurnSpeed, Time.deltaTime);
									break;
									
									
								case MovementStyle.MoveAndFaceImmediately:
									
									SharedCode.SetZToDirection(m_SpriteBase.m_Transform, dir);
								
									break;
							}	
							
							
							break;
							
					}
					
				}
				else
				{
					//rotate sprite to next waypoint
					if(m_MovementStyle == MovementStyle.MoveOnly && m_WaypointRotations != null && m_WaypointRotations.Length > 0)
					{
						// Only the first rotation entry matching this index is applied, and it is
						// added to the current rotation rather than replacing it.
						for(int i = 0; i < m_WaypointRotations.Length; i++)
						{
							if(m_WaypointRotations[i].m_WaypointIndex == m_CurrentIndex)
							{
								m_RotationRoot.rotation *= Quaternion.Euler(m_WaypointRotations[i].m_Angle);
								break;
							}
						}
					}
					
					
					
					
					//get next indexed style if this is not null and it's in the next range
					//this is because the index style has been moved past the start of its index range
					SetIndexedStyle();
					
					m_CurrentIndex++;
					
				
					
					//a loop range is provided
					if(m_CurrentWaypointIndexedStyle != null && !m_CurrentWaypointIndexedStyle.IsInRange(m_CurrentIndex) && m_CurrentWaypointIndexedStyle.m_Repeats > 0)
					{
						//first, see if the indexedStyle needs to repeat
						if(m_CurrentRepetitions < m_CurrentWaypointIndexedStyle.m_Repeats)
						{
							m_CurrentRepetitions++;	
							m_CurrentIndex = m_CurrentWaypointIndexedStyle.m_IndexRange.m_Min;
						}
						else
						{
							//clear out because we've passed the max index
							m_CurrentRepetitions = 0;
							m_CurrentWaypointIndexedStyle = null;
						}
						
					}
				
					// A positive range wraps the index back to its minimum; otherwise the full
					// waypoint list wraps to zero.
					if(m_IndexRange.Distance > 0)
					{
						if(m_CurrentIndex > m_IndexRange.m_Max)
						{
							m_CurrentIndex = m_IndexRange.m_Min;
						}
						else if(m_CurrentIndex < m_IndexRange.m_Min || m_CurrentIndex > m_IndexRange.m_Max)
						{
							m_CurrentIndex = m_IndexRange.m_Min;
						}
					}
					else if(m_CurrentIndex >= m_Waypoints.Length)
					{
						m_CurrentIndex = 0;	
					}
							
					m_State = State.FindNextWaypoint;
				}
				break;
		}
	}
	
	private void SetIndexedStyle()
	{
		if(m_WaypointIndexedStyles != null && m_WaypointIndexedStyles.Length > 0)
		{
			for(int i = 0; i < m_WaypointIndexedStyles.Length; i++)
			{
				if(m_WaypointIndexedStyles[i].IsInRange(m_CurrentIndex))
				{
					// Re-entering the same style does not reset its repetition count.
					if(m_CurrentWaypointIndexedStyle == null || !m_CurrentWaypointIndexedStyle.Equals(m_WaypointIndexedStyles[i]))
					{
						m_CurrentWaypointIndexedStyle = m_WaypointIndexedStyles[i];
						m_CurrentRepetitions = 0;
						
						m_MovementStyle = m_WaypointIndexedStyles[i].m_MovementStyle;
						// Speed from the style is scaled by the same difficulty factor as in
						// Awake.
						m_MoveSpeed = m_WaypointIndexedStyles[i].m_MoveSpeed + (m_WaypointIndexedStyles[i].m_MoveSpeed * m_DifficultyMultiplier);
						m_DirectionMultiplier = m_WaypointIndexedStyles[i].m_DirectionMultiplier;
						
						//this allows us to define the start of the index at a different rotation, for example a level that has the ship moving to different parts of the screen as it goes, setting its direction at the start.
						if(m_MovementStyle == MovementStyle.MoveOnly)
						{
							// For MoveOnly the sprite is put back to its spawn rotation at each
							// new style, so per-waypoint rotations start from a known angle.
							m_SpriteBase.m_Transform.rotation = m_SpawnRotation;
						}
						
						
					}
					
					break;
				}
			}
		}
	}
}




[System.Serializable]
public class WaypointRotation
{
	public Vector3 m_Angle;
	public int m_WaypointIndex;
}


[System.Serializable]
public class WaypointIndexedStyle
{
	public WayPointController.MovementStyle m_MovementStyle;
	public MinMax m_IndexRange;
	public float m_MoveSpeed;
	public Vector3 m_DirectionMultiplier = Vector3.one;	
	public int m_Repeats;
	
	/// <summary>
	/// Both ends of the range are inclusive.
	/// </summary>
	public bool IsInRange(int index)
	{
		if(index < m_IndexRange.m_Min || index > m_IndexRange.m_Max)
		{
			return false;
		}
		
		return true;
	}
}
