using UnityEngine;

public class BackgroundSpriteManager : MonoBehaviour {
	public int m_TotalSprites = 1;
	public BackgroundSprite m_BackgroundSpritePrefab; 

	private BackgroundSprite[] m_BackgroundSprites; 
	private float m_NextSpawn = 0;

	public float m_MinSpawn = 1;
	public float m_MaxSpawn = 1;
	public MinMaxVector3 m_VelocitySpeed;
	public MinMaxVector3 m_SpawnOffset;

	//velocities and spawn offsets are chosen randomly from the ranges above at each launch
	[HideInInspector] 
	private Transform m_Transform;
	private Camera m_bgCamera;
	private Vector3 m_bgCameraPosition;
	
	//New array to store backround sprites
	void Awake(){ 

		//Enables sprites to reference background camera's position
		m_bgCamera = GameObject.FindGameObjectWithTag("BackgroundCamera").GetComponent<Camera>();
		// Read once here, so sprites keep this position even if the camera later moves.
		m_bgCameraPosition = m_bgCamera.transform.position;
		
		m_Transform = transform;
		
		//Sets sprite array based on total sprite count, and initializes each sprite
		m_BackgroundSprites = new BackgroundSprite[m_TotalSprites];
		for(int i = 0; i < m_TotalSprites; i++)
		{
			m_BackgroundSprites[i] = Instantiate(m_BackgroundSpritePrefab) as BackgroundSprite;
			
			//passes the background camera's position to the sprite
			m_BackgroundSprites[i].m_bgCameraPosition = m_bgCameraPosition;
		}
		
		//If attached to object, disables visibility of the spawn trigger
		if(renderer != null)
		{
			renderer.enabled = false;
		}
	}
	
	void Start(){
		//resets spawn time so the counter is set on the next update
		m_NextSpawn = 0;
	}
	
	public void ResetAll () {
		m_NextSpawn = 0;
		for(int i = 0; i < m_TotalSprites; i++)
	    {
			m_BackgroundSprites[i].Kill ();
		}
	}

	//Used to check if ready to spawn after each interval
	void Update(){
		float ctime = 0f;
		
		if (LevelManager.mSceneInfo != null) {
			ctime = LevelManager.mSceneInfo.m_Time;
		} else {
			ctime = Time.time;
		}
		
		//if counter already started, checks if counter reached for spawn
		if(m_NextSpawn > 0)
		{
			if(m_NextSpawn < ctime)
			{
				SpawnSprite();
				// The next time is counted from the moment of this spawn, so each gap is a fresh
				// random value between m_MinSpawn and m_MaxSpawn; with 1 and 3 at time 10, the
				// next spawn falls between 11 and 13.
				m_NextSpawn = Random.Range(m_MinSpawn, m_MaxSpawn) + ctime;
			} 
		} 
		//otherwise sets counter
		else {
			m_NextSpawn = Random.Range(m_MinSpawn, m_MaxSpawn) + ctime;
		}	
	}
	
	#region SPRITE METHODS
	
	//Gets next available sprite, and launches it
	public void SpawnSprite()
	{
		// Only the first free sprite launches; when every sprite is busy the tick passes with
		// nothing spawned and the timer still advances.
		for(int i = 0; i < m_TotalSprites; i++)
		{
			if(m_BackgroundSprites[i].m_Available){
				m_BackgroundSprites[i].Launch (m_Transform.position + m_SpawnOffset.RandomVector3,
				                               m_VelocitySpeed.RandomVector3);
				break;
			}
		}
	}
	#endregion
}
