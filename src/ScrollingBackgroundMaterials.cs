using UnityEngine;

/// <summary>
/// Holds material lists for other code to read. It has no behaviour of its own.
/// </summary>
public class ScrollingBackgroundMaterials : MonoBehaviour
{
	public Material[]	m_Diffuse;
	public Material[]	m_Additive;
	public Material[]	m_Transparent;
	
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
