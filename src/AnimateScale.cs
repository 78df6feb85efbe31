using UnityEngine;

/// <summary>
/// Pulses the object's scale from its default size up to m_MaxScale times that size, then snaps
/// back and grows again, while the component is enabled.
/// </summary>
public class AnimateScale : MonoBehaviour
{
	public float m_MaxScale = 1.25f;
	public float m_ScaleSpeed = 0.5f;
	
	private Vector3 m_DefaultScale;
	private float m_ScalePercentage = 1f;
	
	void Awake()
	{
		m_DefaultScale = transform.localScale;
	}
	
	void Update()
	{
		if(m_ScalePercentage < m_MaxScale)
			m_ScalePercentage += m_ScaleSpeed * Time.deltaTime;
		else
			m_ScalePercentage = 1f;
		
		transform.localScale = m_DefaultScale * m_ScalePercentage;
	}
	
	public void ScaleToDefault()
	{
		m_ScalePercentage = 1f;
		transform.localScale = m_DefaultScale;
	}
}
