using UnityEngine;

/// <summary>
/// Blinks the object's renderer on and off every m_Interval seconds while the component is
/// enabled (a highlight border or warning symbol). Disabling it leaves the renderer as it is.
/// </summary>
public class AnimateVisibility : MonoBehaviour
{
	public float m_Interval = 0.5f;
	
	private float m_NextToggle;
	
	void OnEnable()
	{
		m_NextToggle = Time.time + m_Interval;
	}
	
	void Update()
	{
		if(m_NextToggle <= Time.time)
		{
			renderer.enabled = !renderer.enabled;
			m_NextToggle = Time.time + m_Interval;
		}
	}
}
