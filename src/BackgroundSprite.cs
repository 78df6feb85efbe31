using UnityEngine;

/// <summary>
/// Pooled background decoration (asteroid, comet) seen by the background camera: launched with
/// a velocity, it drifts across and is killed once it is farther from the camera than where it
/// started.
/// </summary>
public class BackgroundSprite : MonoBehaviour
{
	[HideInInspector]
	public Vector3 m_bgCameraPosition;
	[HideInInspector]
	public bool m_Available = true;
	
	private Transform m_Transform;
	private Vector3 m_Velocity;
	private float m_LaunchDistance;
	
	void Awake()
	{
		m_Transform = transform;
		Kill();
	}
	
	public void Launch(Vector3 position, Vector3 velocity)
	{
		m_Transform.position = position;
		m_Velocity = velocity;
		m_LaunchDistance = SharedCode.CalculateDistance2D(position, m_bgCameraPosition);
		m_Available = false;
		gameObject.SetActive(true);
	}
	
	public void Kill()
	{
		m_Available = true;
		gameObject.SetActive(false);
	}
	
	void Update()
	{
		if(PauseButton.mGamePaused)
		{
			return;
		}
		
		m_Transform.position += m_Velocity * Time.deltaTime;
		
		if(SharedCode.CalculateDistance2D(m_Transform.position, m_bgCameraPosition) > m_LaunchDistance)
		{
			Kill();
		}
	}
}
