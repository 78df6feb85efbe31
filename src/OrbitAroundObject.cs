using UnityEngine;

/// <summary>
/// Circles this object around m_TargetObject about m_Axis while a target is set.
/// </summary>
public class OrbitAroundObject : MonoBehaviour
{
	public Transform m_TargetObject;
	public Vector3 m_Axis = Vector3.forward;
	// degrees per second
	public float m_Speed = 180f;
	
	void Update()
	{
		if(m_TargetObject == null || PauseButton.mGamePaused)
		{
			return;
		}
		Vector3 center = m_TargetObject.position;
		transform.position = center + Quaternion.AngleAxis(m_Speed * Time.deltaTime, m_Axis) * (transform.position - center);
	}
}
