/*
 * Moves an object in a circle around a Planet's position on every unpaused frame, and also spins
 * it in place while it is visible. The Planet switches visibility through ToggleVisibilty, but the
 * orbit keeps running while the object is hidden.
 */
using UnityEngine;

public class PlanetOrbiter : MonoBehaviour
{
	public Planet m_OrbitParent;
	public float  m_OrbitSpeed = 50f;
	public Vector3 m_RotationSpeed;
	public Vector3 m_OrbitAxis = Vector3.up;
	public bool m_DetachFromParent;
	
	Transform m_LocalTransform;
	bool m_Visible;
	
	public bool Visible
	{
		get { return m_Visible; }
	}
    
    // Use this for initialization
	void Awake ()
	{
		m_LocalTransform = transform;
		
		if (m_DetachFromParent)
		{
			m_LocalTransform.parent = null;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
    // Update is called once per frame
	void Update ()
	{
	    if (PauseButton.mGamePaused)
		{
		    return;
		}

		if (m_Visible)
		{
		    m_LocalTransform.rotation *= Quaternion.Euler(m_RotationSpeed);
		}

		// The angle is scaled by frame time, so m_OrbitSpeed is degrees per second; the default of
		// 50 makes a full orbit in about 7.2 seconds.
		m_LocalTransform.RotateAround(m_OrbitParent.m_LocalTransform.position, m_OrbitAxis, m_OrbitSpeed * Time.deltaTime);
	}

    public void ToggleVisibilty(bool Show)
    {
        m_Visible = Show;
		
        if (renderer != null)
        {
            renderer.enabled  = Show;
        }
    }
}
