using UnityEngine;

/// <summary>
/// Spins the object by m_RotationSpeed degrees per second around its local axes, unless another
/// script (a tracking turret) takes over the facing through m_BypassRotation.
/// </summary>
public class AnimateRotation : MonoBehaviour
{
	public Vector3 m_RotationSpeed = new Vector3(0f, 0f, 45f);
	
	[HideInInspector]
	public bool m_BypassRotation = false;
	
	void Update()
	{
		if(!m_BypassRotation)
			transform.localRotation = transform.localRotation * Quaternion.Euler(m_RotationSpeed * Time.deltaTime);
	}
}
