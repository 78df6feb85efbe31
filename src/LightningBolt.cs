using UnityEngine;

/// <summary>
/// A jagged bolt drawn by its LineRenderer from this object to target, re-jagged every frame while
/// it is on.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class LightningBolt : MonoBehaviour
{
	public Transform target;
	public int m_Segments = 10;
	// how far each inner point may stray from the straight line
	public float m_Noise = 0.3f;
	
	private LineRenderer m_LineRenderer;
	private Transform m_Transform;
	private bool m_On;
	
	void Awake()
	{
		m_LineRenderer = GetComponent<LineRenderer>();
		m_Transform = transform;
		m_LineRenderer.SetVertexCount(m_Segments + 1);
		m_LineRenderer.enabled = m_On;
	}
	
	public void Toggle(bool on)
	{
		m_On = on;
		m_LineRenderer.enabled = on && target != null;
	}
	
	void Update()
	{
		if(!m_On || target == null)
		{
			m_LineRenderer.enabled = false;
			return;
		}
		m_LineRenderer.enabled = !PauseButton.mGamePaused;
		Vector3 start = m_Transform.position;
		Vector3 end = target.position;
		for(int i = 0; i <= m_Segments; i++)
		{
			Vector3 point = start + (end - start) * ((float)i / m_Segments);
			if(i > 0 && i < m_Segments)
			{
				point += new Vector3(Random.Range(-m_Noise, m_Noise), Random.Range(-m_Noise, m_Noise), 0);
			}
			m_LineRenderer.SetPosition(i, point);
		}
	}
}
