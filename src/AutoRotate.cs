using UnityEngine;

/// <summary>
/// Spins its object steadily (degrees per second about each local axis).
/// </summary>
public class AutoRotate : MonoBehaviour
{
	public Vector3 m_DegreesPerSecond = new Vector3(0, 30f, 0);
	
	void Update()
	{
		transform.eulerAngles += m_DegreesPerSecond * Time.deltaTime;
	}
}
