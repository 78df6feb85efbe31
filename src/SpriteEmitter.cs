/*
 * Runs a repeating timer on the scene clock, drawing each interval at random between
 * m_minSpawnTime and m_maxSpawnTime and starting a new one once it elapses.
 */
using UnityEngine;

public class SpriteEmitter : MonoBehaviour
{
    public ProjectileManager m_Manager; 
    private float m_SpawnTime;
    private float m_LastSpawn;

    public float m_minSpawnTime = 1.0f;
    public float m_maxSpawnTime = 2.0f;

	// Use this for initialization
	void Start () 
    {
        ResetSpawn();
	}

    void ResetSpawn()
    {
        m_LastSpawn = LevelManager.mSceneInfo.m_Time;
        m_SpawnTime = Random.Range(m_minSpawnTime, m_maxSpawnTime);
    }
	
	// Update is called once per frame
	void Update () 
    {
        if(PauseButton.mGamePaused)
            return;

        // Fires on the first unpaused frame past the deadline.
        if (LevelManager.mSceneInfo.m_Time > m_SpawnTime + m_LastSpawn)
		{
			ResetSpawn();
		}
	}
}
