/*
 * Drives scripted roll and tilt moves on a ship's transform. A public action method sets m_Action
 * and a target amount of rotation. Update then rotates a little each frame about m_RollAxis until
 * the rotation built up so far reaches that target. At that point it switches to LevelTilt, which
 * eases the ship back toward the rotation captured in Awake and stays there until another action
 * is set.
 */
using UnityEngine;

public class AutoPlayShip : MonoBehaviour 
{
	public enum Actions{
		RollLeft,
		RollRight,	
		TiltLeft,
		TiltRight,
		LevelTilt,
		None
	}
	
	private Transform m_Transform;
	
	/// <summary>
	/// Euler rotation built up since the ship was last levelled. Its magnitude is tested against
	/// m_TargetMagnitude, and LevelTilt resets it.
	/// </summary>
	private Vector3 m_AmountRolled = Vector3.zero;
	
	public Vector3 m_RollAxis;
	
	public float m_RollSpeed = 100f;
	
	public float m_MoveSpeed = 5f;
	
	private Vector3 m_InitialRotationEuler;
	
	private Quaternion m_InitialRotation;
	
	private Vector3 m_StartPosition = Vector3.zero;
	
	private float m_TargetMagnitude;
	
	private Actions m_Action = Actions.None;
	
	private int m_ActionIndex=0;
	
	private float m_ActionDelay;

	// Use this for initialization
	void Awake()
	{
		m_Transform = transform;
		m_InitialRotationEuler = m_Transform.rotation.eulerAngles;
		m_InitialRotation = m_Transform.rotation;
	}

	// Use this for initialization
	void Start()
	{
	}
	
	public void RollLeft()
	{
		m_Action = Actions.RollLeft;
		
		// The target is reduced by whatever has already been rolled. With a unit axis and 20
		// degrees already applied, 340 more are rolled.
		m_TargetMagnitude = 360 - m_AmountRolled.magnitude;
	}
	
	public void RollRight()
	{
		m_Action = Actions.RollRight;
		m_TargetMagnitude = 360 - m_AmountRolled.magnitude;
	}
	
	public void TiltLeft()
	{
		m_Action = Actions.TiltLeft;
		m_TargetMagnitude = 45 - m_AmountRolled.magnitude;
	}
	
	public void TiltRight()
	{
		m_Action = Actions.TiltRight;
		m_TargetMagnitude =  45 - m_AmountRolled.magnitude;
	}
	
	public void LevelTilt()
	{
		m_Action = Actions.LevelTilt;
	}
	
	// Update is called once per frame
	void Update()
	{
		switch(m_Action)
		{
		case Actions.LevelTilt:
			// Moves at most one degree per frame toward the starting rotation. m_AmountRolled is
			// zeroed here, so the next action counts from nothing.
			m_Transform.rotation = Quaternion.RotateTowards(m_Transform.rotation,m_InitialRotation,1f);
			m_AmountRolled = Vector3.zero;
			break;
		case Actions.RollLeft:
			if(m_AmountRolled.magnitude < m_TargetMagnitude)
			{
				Vector3 amount = m_RollAxis * Time.deltaTime * m_RollSpeed;
				m_AmountRolled+=amount;
				m_Transform.rotation *= Quaternion.Euler(amount);
			}
			else
			{
				LevelTilt();
			}
			break;
		case Actions.RollRight:
			if(m_AmountRolled.magnitude < m_TargetMagnitude)
			{
				// The negated axis rolls the other way. The magnitude still grows, so the same
				// stop test works.
				Vector3 amount = -m_RollAxis * Time.deltaTime * m_RollSpeed;
				m_AmountRolled+=amount;
				m_Transform.rotation *= Quaternion.Euler(amount);
			}
			else
			{
				LevelTilt();
			}
			break;
		case Actions.TiltLeft:
			if(m_AmountRolled.magnitude < m_TargetMagnitude)
			{
				// Tilts at a quarter of the roll speed. With a speed of 100 and a unit axis that
				// is 25 degrees per second, so a 45-degree tilt takes about 1.8 seconds.
				Vector3 amount = m_RollAxis * Time.deltaTime * m_RollSpeed * .25f;
				m_AmountRolled+=amount;
				m_Transform.rotation *= Quaternion.Euler(amount);
			}
			else
			{
				LevelTilt();
			}
			break;
		case Actions.TiltRight:
			if(m_AmountRolled.magnitude < m_TargetMagnitude)
			{
				Vector3 amount = -m_RollAxis * Time.deltaTime * m_RollSpeed * .25f;
				m_AmountRolled+=amount;
				m_Transform.rotation *= Quaternion.Euler(amount);
			}
			else
			{
				LevelTilt();
			}
			break;
		}
	}
}
