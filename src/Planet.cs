using UnityEngine;

/// <summary>
/// Background planet that spins and drifts each frame while visible, and hides itself ten seconds
/// after it leaves the screen, but only if it was once on screen.
/// </summary>
public class Planet : MonoBehaviour
{
	public Vector3 m_RotationSpeed;
	public Vector3 m_Velocity;
	bool m_HasEnteredScreen;
	bool m_Visible;
	bool m_KillTriggered;
	[HideInInspector]
	public Transform m_LocalTransform;

	PlanetOrbiter[] m_PlanetOrbiters;

	Vector3 m_InitialPosition;
	Quaternion m_InitialRotation;

	public bool Visible
	{
		get { return m_Visible; }
	}

	// Use this for initialization
	void Awake()
	{
		m_LocalTransform = transform;
	}

	// Use this for initialization
	void Start ()
	{
		// Start is used rather than Awake so that orbiters detached from this transform in their
		// own Awake are still collected by GetComponentsInChildren below.
		m_InitialPosition = m_LocalTransform.position;
		m_InitialRotation = m_LocalTransform.localRotation;
		m_PlanetOrbiters  = GetComponentsInChildren<PlanetOrbiter>();

		// Orbiters are found before this call so that they are shown together with the planet.
		ToggleVisibilty(true);
	}

	/// <summary>
	/// Puts the planet back at its start pose and drops any pending hide, but the entered-screen
	/// flag is not cleared.
	/// </summary>
	public void ResetPlanet()
	{
		m_LocalTransform.position = m_InitialPosition;
		m_LocalTransform.localRotation = m_InitialRotation;

		CancelInvoke("Hide");
		m_KillTriggered = false;

		ToggleVisibilty(true);
	}

	///<summary>
	/// Hides the planet
	///</summary>
	public void Hide()
	{
		ToggleVisibilty(false);
	}

	public void ToggleVisibilty(bool Show)
	{
		m_Visible = Show;
		
		if (renderer != null)
		{
			renderer.enabled  = Show;
		}
		
		// Stays null until Start runs, so a toggle made before then reaches only this renderer.
		if (m_PlanetOrbiters != null)
		{
			for (int i = 0; i < m_PlanetOrbiters.Length; i++)
			{
				m_PlanetOrbiters[i].ToggleVisibilty(Show);
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (PauseButton.mGamePaused)
		{
		    return;
		}
		
		if (m_Visible)
		{
		    // The rotation and the drift are applied per frame, not scaled by deltaTime, so their
		    // speed follows the frame rate.
		    m_LocalTransform.rotation *= Quaternion.Euler(m_RotationSpeed);
			m_LocalTransform.Translate(m_Velocity, Space.World);
		
			if (CameraHelper.mScreenBounds3D.NotContains(m_LocalTransform.position))
			{
			    // Requiring that the planet has entered first keeps a planet that spawns off
			    // screen from hiding before it drifts in. The kill flag stops the hide from being
			    // queued more than once.
			    if (m_HasEnteredScreen && !m_KillTriggered)
			    {
			        Invoke("Hide", 10f);
					m_KillTriggered = true;
			    }
			}
			else if (!m_HasEnteredScreen)
			{
				m_HasEnteredScreen = true;
			}
		}
	}
}
