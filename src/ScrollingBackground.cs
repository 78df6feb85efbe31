/*
 * Keeps a row of background panels scrolling left without end. At Start the panels are placed edge
 * to edge from this object's position, and their renderer bounds are stored. Each unpaused frame
 * moves every panel by a step that grows with the level time and the shared acceleration. Once a
 * panel has fully passed this object's x, it moves to sit just after the rightmost panel.
 */
using UnityEngine;

public class ScrollingBackground : MonoBehaviour
{
    public Transform[] m_Panels;
    public float m_ScrollSpeed = 0.01f;
    public bool m_centerOnParentY = true;
	
	/// <summary>
	/// Static, so it is shared by every instance; Awake resets it to zero.
	/// </summary>
	public static float mAcceleration = 0;

    Transform m_Transform;
    Bounds[] m_PanelBounds;
	
	float m_TrimX = 0;
	
	void Awake()
	{
        m_Transform = transform;
		mAcceleration = 0.0f;
	}

    // Use this for initialization
    void Start()
    {
		InitializePosition();
    }
	
	void InitializePosition()
	{
		if (m_Panels != null && m_Panels.Length > 0)
		{
			m_PanelBounds = new Bounds[m_Panels.Length];
			
			Vector3 vCurrent = m_Transform.position;
			for (int i = 0; i < m_Panels.Length; i++)
			{
				if (!m_centerOnParentY)
				{
					vCurrent.y = m_Panels[i].position.y;
				}
				
				m_Panels[i].position = vCurrent;
				m_PanelBounds[i] = m_Panels[i].renderer.bounds;
				// Each panel is placed one stored width to the right of the previous one; m_TrimX,
				// zero here, would make neighbours overlap.
				vCurrent.x += m_PanelBounds[i].max.x - m_PanelBounds[i].min.x - m_TrimX;
			}
		}
	}
	
	/// <summary>
	/// Depends on m_PanelBounds from InitializePosition, so it must not run before Start.
	/// </summary>
	public void ResetPosition()
	{
		Vector3 vCurrent = m_Transform.position;
		for (int i = 0; i < m_Panels.Length; i++)
		{
			if (!m_centerOnParentY)
			{
				vCurrent.y = m_Panels[i].position.y;
			}
			
			m_Panels[i].position = vCurrent;
			vCurrent.x += m_PanelBounds[i].max.x - m_PanelBounds[i].min.x - m_TrimX;
		}
	}

    void CheckFramePosition(ref Transform trans, ref Bounds bnds)
    {
        // With a 20-unit-wide panel and this object at x = 0, the panel is moved once its x
        // reaches -20, to the largest panel x plus 20.
        if (trans.position.x <= m_Transform.position.x - (bnds.max.x - bnds.min.x))
        {
            float latestX = float.MinValue;

            for (int i = 0; i < m_Panels.Length; i++)
            {
                if (m_Panels[i].position.x > latestX)
                {
                    latestX = m_Panels[i].position.x;
                }
            }

            Vector3 pos = trans.position;
            pos.x = latestX + (bnds.max.x - bnds.min.x) - m_TrimX;
            trans.position = pos;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (PauseButton.mGamePaused)
            return;
			
        if (m_Panels != null && m_Panels.Length > 0)
        {
            // With speed 0.01, level time 10 and acceleration 0.5, the step is -0.01 * (1 + 5) =
            // -0.06 units per second, times the frame time.
            float X = -m_ScrollSpeed * (1.0f + (LevelManager.mSceneInfo.m_Time * mAcceleration)) * Time.deltaTime;
            for (int i = 0; i < m_Panels.Length; i++)
            {
                m_Panels[i].Translate(new Vector3(X, 0, 0), Space.World);
                CheckFramePosition(ref m_Panels[i], ref m_PanelBounds[i]);
            }
        }
    }
}
