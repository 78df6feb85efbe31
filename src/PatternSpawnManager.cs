using UnityEngine;

/// <summary>
/// Final sequence of a pattern mission: while enabled it launches m_Rows rows of sequence
/// objects, one row every m_RowGap seconds of scene time, each row one projectile per offset in
/// m_Pattern (from this object, with the pool's velocity). When every row is out and every
/// object is gone the pattern is complete.
/// </summary>
public class PatternSpawnManager : MonoBehaviour
{
	public delegate void OnPatternComplete_EventHandler();
	public event OnPatternComplete_EventHandler OnPatternComplete;
	
	public ProjectileManager m_ProjectileManager;
	public Vector3[] m_Pattern;
	public int m_Rows = 10;
	public float m_RowGap = 1.5f;
	
	private int m_RowsLaunched;
	private float m_NextRow;
	private bool m_Completed;
	
	void Awake()
	{
		if(m_ProjectileManager == null)
		{
			m_ProjectileManager = GetComponentInChildren<ProjectileManager>();
		}
		// the pool only launches when told to
		m_ProjectileManager.m_ManageSpawnType = ProjectileManager.ManageSpawnType.Manual;
	}
	
	public void ResetAll()
	{
		m_ProjectileManager.ResetAll();
		m_RowsLaunched = 0;
		m_Completed = false;
		m_NextRow = LevelManager.mSceneInfo.m_Time;
	}
	
	public bool AreAllProjectilesAvailable()
	{
		return m_ProjectileManager.AreAllProjectilesAvailable();
	}
	
	void Update()
	{
		if(PauseButton.mGamePaused || m_Completed)
		{
			return;
		}
		
		if(m_RowsLaunched < m_Rows)
		{
			if(m_NextRow <= LevelManager.mSceneInfo.m_Time)
			{
				for(int i = 0; i < m_Pattern.Length; i++)
				{
					m_ProjectileManager.ForceSpawn(m_ProjectileManager.m_Velocity, transform.position + m_Pattern[i]);
				}
				m_RowsLaunched++;
				m_NextRow = LevelManager.mSceneInfo.m_Time + m_RowGap;
			}
		}
		else if(AreAllProjectilesAvailable())
		{
			m_Completed = true;
			if(OnPatternComplete != null)
			{
				OnPatternComplete();
			}
		}
	}
}
