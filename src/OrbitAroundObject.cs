using UnityEngine;

/// <summary>
/// Circles this object around m_TargetObject about m_Axis while a target is set.
/// </summary>
public class OrbitAroundObject : MonoBehaviour
{
	public Transform m_TargetObject;
	public Vector3 m_Axis = new Vector3(0, 0, 1);
	// degrees per second
	public float m_Speed = 180f;
	
	void Update()
	{
		if(m_TargetObject == null || PauseButton.mGamePaused)
		{
			return;
		}
		transform.RotateAround(m_TargetObject.position, m_Axis, m_Speed * Time.deltaTime);
	}
}
