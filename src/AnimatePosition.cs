using UnityEngine;

/// <summary>
/// Scrolls the object from its initial local position at m_Velocity units per second and starts
/// over from there once it has travelled m_Distance, while the object is active.
/// </summary>
public class AnimatePosition : MonoBehaviour
{
	public Vector3 m_Velocity = new Vector3(-1f, 0f, 0f);
	public float m_Distance = 5f;
	
	private Vector3 m_InitPosition;
	
	void Awake()
	{
		SetInitPosition();
	}
	
	void OnEnable()
	{
		transform.localPosition = m_InitPosition;
	}
	
	/// <summary>
	/// Takes the current local position as the start of the scroll.
	/// </summary>
	public void SetInitPosition()
	{
		m_InitPosition = transform.localPosition;
	}
	
	void Update()
	{
		transform.localPosition += m_Velocity * Time.deltaTime;
		
		if(Vector3.Distance(transform.localPosition, m_InitPosition) >= m_Distance)
			transform.localPosition = m_InitPosition;
	}
}
