/*
 * Tilts or barrel-rolls a transform on request through a small state machine. The public methods
 * only set the state. Update applies fixed per-frame rotation steps, not scaled by frame time,
 * until a limit is reached. Center eases back to the rotation captured in Awake at 1 degree per
 * frame. When a SpriteBase is present, nothing happens until it has entered the screen.
 */
using UnityEngine;

public class EnemyTiltController : MonoBehaviour
{
	public enum TiltState
	{
		Center,
		Up,
		Down,
		BarrelRollUp,
		BarrelRollDown
	};
	
	private Transform m_Transform;
	private Vector3 m_AmountTilted = Vector3.zero;
	private Vector3 m_AmountRolled = Vector3.zero;
	private Quaternion m_InitialRotation;
	private TiltState m_TiltState;
	private SpriteBase m_SpriteBase;
	
	public float m_MaxTilt = 45.00f;
	public Vector3 m_TiltSpeed = Vector3.zero;
	public Vector3 m_RollSpeed = Vector3.zero;
	
	private void Awake()
	{
		m_Transform = transform;
		m_InitialRotation = m_Transform.localRotation;
		m_SpriteBase = GetComponent<SpriteBase>();
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
		if(m_SpriteBase != null && !m_SpriteBase.m_HasEnteredScreen)
		{
			return;
		}
		
		switch(m_TiltState)
		{
			case TiltState.Up:
				
				// Tilting stops once the accumulated tilt's magnitude reaches m_MaxTilt.
				if(m_AmountTilted.magnitude < m_MaxTilt)
				{
					m_Transform.localRotation *= Quaternion.Euler(m_TiltSpeed);
					m_AmountTilted += m_TiltSpeed;
				}
				
				break;
			
			case TiltState.Down:
				if(m_AmountTilted.magnitude < m_MaxTilt)
				{
					m_Transform.localRotation *= Quaternion.Euler(-m_TiltSpeed);
					// Down also adds positive speed to the accumulator, so the limit applies to
					// magnitude in either direction.
					m_AmountTilted += m_TiltSpeed;
				}
				break;
			
			case TiltState.BarrelRollUp:
				m_AmountRolled += m_RollSpeed;
				// Progress accumulates before the check. Example: with a roll speed of (10,0,0),
				// 36 frames rotate a total of 360 degrees and the 37th frame, at 370, resets.
				if(m_AmountRolled.magnitude < 365.00f)
				{
					m_Transform.localRotation *= Quaternion.Euler(m_RollSpeed);
				}
				else
				{
					// A finished roll snaps back to the initial rotation and returns to the Center
					// state.
					m_Transform.localRotation = m_InitialRotation;
					m_TiltState = TiltState.Center;
				}
				break;
			
			case TiltState.BarrelRollDown:
				m_AmountRolled -= m_RollSpeed;
				if(m_AmountRolled.magnitude < 365.00f)
				{
					m_Transform.localRotation *= Quaternion.Euler(-m_RollSpeed);
				}
				else
				{
					m_Transform.localRotation = m_InitialRotation;
					m_TiltState = TiltState.Center;
				}
				break;
			
			case TiltState.Center: 
				// Clearing the accumulator lets the next Up or Down tilt use the full m_MaxTilt
				// again.
				m_AmountTilted = Vector3.zero;
				m_Transform.localRotation = Quaternion.RotateTowards(m_Transform.localRotation, m_InitialRotation, 1.00f); 
				break;
		}
	}
	
	public void TiltUp()
	{
		m_TiltState = TiltState.Up;
	}
	
	public void TiltDown()
	{
		m_TiltState = TiltState.Down;
	}
	
	public void TiltCenter()
	{
		m_TiltState = TiltState.Center;
	}
	
	public void BarrelRollUp()
	{
		m_TiltState = TiltState.BarrelRollUp;
		// Roll progress restarts on every request, even in the middle of a roll.
		m_AmountRolled = Vector3.zero;
	}
	
	public void BarrelRollDown()
	{
		m_TiltState = TiltState.BarrelRollDown;
		m_AmountRolled = Vector3.zero;
	}
}
