/*
 * Moves an enemy sprite into a circular orbit once it has come on screen. Each spawn resets it to
 * an entering state at angle 270 and picks the orbit direction from which side of y = 0 it
 * appeared on. Update records the entry time and takes over the sprite's translation, then carries
 * a center point along the sprite's direction and places the sprite on it. Once the sprite is far
 * enough inside the right edge, it fixes the orbit center and steps the angle each frame. A
 * separate optional spin about the local x axis runs alongside the orbit.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteBase))]
public class EnemyCycle : MonoBehaviour
{
	public float m_OrbitSpeed = 50.00f;
	public float m_OrbitOffset = 1.00f;
	
	[HideInInspector]
	public Vector3 m_CenterPosition;
	
	[HideInInspector]
	public bool m_CycleClockwise = true;
	
	[HideInInspector]
	private SpriteBase m_SpriteBase;
	
	private float m_CurrentAngle;
	private float m_TimeEnteredScreen;
	private bool m_EnteringScreen;
	private static bool mLastCycleDirection = false;
	
	public float m_RotationSpeed;
	
	private void Awake()
	{		
		m_SpriteBase = GetComponent<SpriteBase>();
		m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(m_SpriteBase_OnSpriteSpawn);
	}
	
	private void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
	{
		m_TimeEnteredScreen = 0.00f;
		m_EnteringScreen = true;
		m_SpriteBase.m_ExternalTranslation = false;
		
		m_CurrentAngle = 270.00f;
		
		// Sprites spawning above y = 0 use the clockwise flag, the rest the opposite direction.
		m_CycleClockwise = m_SpriteBase.m_Transform.position.y > 0.00f;
	}
	
	private void Update()
	{
		if(PauseButton.mGamePaused)
			return;
		
		// Zero marks the entry time as unrecorded, so this block runs on the first on-screen frame
		// after each spawn.
		if(m_TimeEnteredScreen == 0.00f && m_SpriteBase.m_HasEnteredScreen)
		{
			m_TimeEnteredScreen = LevelManager.mSceneInfo.m_Time;
			m_SpriteBase.m_ExternalTranslation = true;
			
			m_CenterPosition = m_SpriteBase.m_Transform.position;
		}
		
		if(m_EnteringScreen)
		{
			// Wait until the ship is offset before setting the orbit center
			if(m_SpriteBase.m_Transform.position.x + m_OrbitOffset * 2.00f < CameraHelper.mScreenBounds3D.m_Right)
			{
				m_EnteringScreen = false;
				m_CenterPosition = m_SpriteBase.m_Transform.position + new Vector3(m_OrbitOffset, 0.00f, 0.00f);
			}
			
		}
		
		if(m_SpriteBase.m_HasEnteredScreen && m_TimeEnteredScreen > 0.00f)
		{
			if(m_SpriteBase.m_ExternalTranslation && m_EnteringScreen)
			{
				// While entering, the center advances by direction times the global movement speed
				// factor and frame time, and the sprite is snapped onto it below.
				m_CenterPosition += m_SpriteBase.Direction * SpriteBase.mMovementSpeedOffset * Time.deltaTime;
			}
			
			if(!m_EnteringScreen)
			{	
				m_SpriteBase.m_Transform.position = SharedCode.GetCircumferencePoints3(m_OrbitOffset, m_CenterPosition, m_CurrentAngle);
				if(m_CycleClockwise)
				{
					// The angle grows by m_OrbitSpeed degrees per second when clockwise, so 50 at
					// a 0.02 s frame moves it 1 degree.
					m_CurrentAngle = SharedCode.WrapDegrees(m_CurrentAngle + m_OrbitSpeed * Time.deltaTime);
				}
				else
				{
					m_CurrentAngle = SharedCode.WrapDegrees(m_CurrentAngle - m_OrbitSpeed * Time.deltaTime);
				}
			}
			else
			{
				m_SpriteBase.m_Transform.position = m_CenterPosition;
			}
		}
		
		if(m_RotationSpeed != 0.00f)
		{
			// The spin sign follows the orbit direction, negative when clockwise.
			m_SpriteBase.m_Transform.RotateAroundLocal(Vector3.right, (m_CycleClockwise ? -m_RotationSpeed : m_RotationSpeed) * SpriteBase.mMovementSpeedOffset * Time.deltaTime);
		}
	}
}
