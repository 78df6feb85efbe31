using UnityEngine;

/// <summary>
/// Swaps each prefab reference for a live instance, so later reads of m_Planets reach scene
/// objects.
/// </summary>
public class PlanetManager : MonoBehaviour
{
	public Planet[] m_Planets;
	
	// Use this for initialization
	void Awake ()
	{
		for (int i = 0; i < m_Planets.Length; i++)
		{
			m_Planets[i] = (Planet)Instantiate(m_Planets[i]);	
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

}
