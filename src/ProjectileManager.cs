/*
 * Keeps a fixed pool of projectile instances and fires them in several ways. Awake creates
 * m_TotalWeapons copies of the prefab and kills each one, so every copy starts out available. Each
 * firing path scans the pool in order and uses the first projectile whose SpriteBase reports
 * m_Available. Update drives the timed modes from LevelManager scene time and does nothing while
 * the game is paused. Every timed shot and every manual shot records m_LastSpawn, which
 * ResetAutoSpawn uses to start the next random interval. InvokeSpawn arms a single delayed shot.
 * The ForceSpawn overloads fire at once and report whether a free projectile was found.
 */
using UnityEngine;

public class ProjectileManager : MonoBehaviour
{
	public Projectile m_ProjectilePrefab;
	/// <summary>
	/// Single-bit layer mask built from the prefab's layer; for example, layer 8 gives 1 &lt;&lt; 8
	/// = 256. It limits the overlap test in GetLaunchPosition to objects on that layer.
	/// </summary>
	int m_PrefabLayerMask;
	/// <summary>
	/// Only the x component is used, as the base radius of the overlap check in GetLaunchPosition.
	/// </summary>
	Vector3 m_PrefabBoundsSize;

	public int m_TotalWeapons;
	
	public float m_minSpawnTime = 1.0f;
	public float m_maxSpawnTime = 2.0f;
	
	float m_LastSpawn;
	
	public Vector3 m_Velocity;
	public float m_VelocityDeviation;
	
	public float m_SizeDeviation;

	float m_SpawnTime;

	public Vector3 m_SpawnOffset;

	private struct InvokeSettings
	{
		public float m_FuseLength;
		public float m_InvokeStarted;

		public InvokeSettings(float fuseLength, float invokeStarted)
		{
			m_FuseLength = fuseLength;
			m_InvokeStarted = invokeStarted;
		}
	}
	/// <summary>
	/// Null means no delayed shot is pending, so at most one InvokeSpawn fuse can be armed at a
	/// time.
	/// </summary>
	InvokeSettings? m_InvokeSettings;

	public enum ManageSpawnType
	{
		Manual,
		Automatic,
		Continuous,
		Invoked
	}

	public ManageSpawnType m_ManageSpawnType = ManageSpawnType.Automatic;

	MeshRenderer m_meshRenderer;

	[HideInInspector]
	public Transform m_Transform;

	[HideInInspector]
	public Projectile[] m_Projectiles;

	bool m_HasAudioClip;

	Vector3[] m_SpreadVelocities;

	public bool m_AdjustOutsideScreen;
	
	void Awake ()
	{
		m_meshRenderer = GetComponent<MeshRenderer>();
		m_Transform = transform;
		if(m_ProjectilePrefab != null)
		{
			m_Projectiles = new Projectile[m_TotalWeapons];
			
			for(int i = 0; i < m_TotalWeapons; i++)
			{
				// Each copy is killed straight after it is created so that it enters the pool as
				// available and is not active.
				m_Projectiles[i] = (Projectile)Instantiate(m_ProjectilePrefab);
				m_Projectiles[i].m_ParentManager = this;
				m_Projectiles[i].Kill();
			}
			
			m_PrefabLayerMask = 1 << m_ProjectilePrefab.gameObject.layer;
			if(m_ProjectilePrefab.collider != null)
			{
				m_PrefabBoundsSize = m_ProjectilePrefab.collider.bounds.size;
			}
			else
			{
				m_PrefabBoundsSize = m_ProjectilePrefab.transform.localScale;
			}
		}

		// The audio check is made once here; a clip assigned later is not picked up by
		// PlayAudioClip.
		m_HasAudioClip = audio != null && audio.clip != null;

		m_SpreadVelocities = new Vector3[m_Projectiles.Length];
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawRay(transform.position, transform.forward);
	}

	public void AdjustOutsideScreen()
	{
		Vector3 position = m_Transform.position;
		// Moves the manager 0.1 units past the right edge of the screen bounds and leaves y and z
		// unchanged.
		position.x = CameraHelper.mScreenBounds3D.m_Right + 0.1f;
		m_Transform.position = position;
	}

	public static void AdjustAllManagersOutsideScreen()
	{
		// FindObjectsOfType returns only active loaded managers. Only those with
		// m_AdjustOutsideScreen set are moved.
		ProjectileManager[] l_ProjectileManagers = (ProjectileManager[])FindObjectsOfType(typeof(ProjectileManager));
		if(l_ProjectileManagers != null)
		{
			for(int i = 0; i < l_ProjectileManagers.Length; i++)
			{
				if(l_ProjectileManagers[i].m_AdjustOutsideScreen)
				{
					l_ProjectileManagers[i].AdjustOutsideScreen();
				}
			}
		}
	}

	void Start ()
	{
		if(m_AdjustOutsideScreen)
		{
			AdjustOutsideScreen();
		}

		// Resets the pool and the timers after any repositioning, so the first automatic shot is
		// timed from this frame.
		ResetAll();
	}
	
	public void ResetAutoSpawn()
	{
		m_LastSpawn = LevelManager.mSceneInfo.m_Time;
		// The next interval is drawn fresh each time. With the defaults of 1 and 2, a shot comes
		// between 1 and 2 seconds of scene time after m_LastSpawn.
		m_SpawnTime = Random.Range(m_minSpawnTime, m_maxSpawnTime);
	}
	
	void Update ()
	{
		if(PauseButton.mGamePaused)
		{
			return;
		}
		switch(m_ManageSpawnType)
		{
			case ManageSpawnType.Automatic:
				// Automatic mode fires only once the whole pool is free. A shot that is due simply
				// waits until every projectile is available.
				if(LevelManager.mSceneInfo.m_Time > m_SpawnTime + m_LastSpawn)
				{
					if(AreAllProjectilesAvailable())
					{
						AutoSpawn();
						ResetAutoSpawn();
					}
				}
				break;
			case ManageSpawnType.Continuous:
				// Continuous mode does not wait for the pool. If nothing is free, AutoSpawn fires
				// nothing, but the timer is still restarted.
				if(LevelManager.mSceneInfo.m_Time > m_SpawnTime + m_LastSpawn)
				{
					AutoSpawn();
					ResetAutoSpawn();
				}
				break;
			case ManageSpawnType.Invoked:
				if(m_InvokeSettings != null)
				{
					// The fuse is measured against scene time from the moment InvokeSpawn was
					// called. After the shot fires the settings are cleared, so it fires once.
					if(LevelManager.mSceneInfo.m_Time > m_InvokeSettings.Value.m_FuseLength + m_InvokeSettings.Value.m_InvokeStarted)
					{
						AutoSpawn();
						ResetAutoSpawn();
						m_InvokeSettings = null;
					}
				}
				break;			
		}
	}
	
	public bool AreAllProjectilesAvailable()
	{
		for(int i = 0; i < m_Projectiles.Length; i++)		
		{
			// Reads the SpriteBase field cached in Projectile.Awake, not the lazy property, so
			// each pooled projectile must have finished Awake.
			if(!m_Projectiles[i].m_SpriteBase.m_Available)
				return false;
		}
		return true;
	}

	public int CountProjectilesAvailable()
	{
		int projectilesAvailable = 0;
		for(int i = 0; i < m_Projectiles.Length; i++)		
		{
			if(m_Projectiles[i].m_SpriteBase.m_Available)
			{
				projectilesAvailable++;
			}
		}
		return projectilesAvailable;
	}

	public void SetDefaultScale(Vector3 scale)
	{
		for(int i = 0; i < m_Projectiles.Length; i++)
		{
			m_Projectiles[i].m_DefaultScale = scale;
		}
	}

	public void SetMinMax(Vector3 min, Vector3 max)
	{
		for(int i = 0; i < m_Projectiles.Length; i++)
		{
			m_Projectiles[i].renderer.bounds.SetMinMax(min, max);
		}
	}

	public void ResetAll()
	{
		for(int i = 0; i < m_Projectiles.Length; i++)		
		{
			m_Projectiles[i].Kill();
		}
		// ResetAutoSpawn draws a random interval, and CancelTriggers then sets it to 0. Because of
		// this order, after a reset the next automatic shot is due on the first frame where scene
		// time passes m_LastSpawn.
		ResetAutoSpawn();
		
		CancelTriggers();
	}
	
	public void CancelTriggers()
	{
		m_InvokeSettings = null;
		m_SpawnTime = 0.0f;
	}

	public Vector3 GetLaunchPosition(float scale)
	{
		// Without a mesh renderer the launch point is this transform's position flattened to z =
		// 0.
		Vector3 launchPosition = m_Transform.position;
		launchPosition.z = 0;
		
		// If a mesh renderer attached to this gameobject we use that, otherwise fall back to originator's transform position
		if (m_meshRenderer != null)
		{
			int loopcount = 0;
			do // loopcount stops the level from hard locking, and instead spawn within the render bounds
			{
				// Picks a random x,y inside the renderer bounds and keeps z at 0. Each retry
				// checks for overlap with a sphere of radius m_PrefabBoundsSize.x × (scale + 0.1);
				// for example, 0.5 × 1.1 = 0.55 at scale 1. After five overlapping tries, the
				// fifth point is used anyway.
				launchPosition = new Vector3(
					Random.Range(m_meshRenderer.bounds.min.x, m_meshRenderer.bounds.max.x),
					Random.Range(m_meshRenderer.bounds.min.y, m_meshRenderer.bounds.max.y),
					launchPosition.z);
				loopcount++;
			}while(Physics.CheckSphere(launchPosition, m_PrefabBoundsSize.x * (scale + 0.1f), m_PrefabLayerMask ) && loopcount < 5);
		}

		return launchPosition;
	}

	public Vector3 GetDeviatedVelocity()
	{
		float angle = Mathf.Atan2(m_Velocity.y, m_Velocity.x);
		angle = Random.Range(angle - m_VelocityDeviation, angle + m_VelocityDeviation);
		// Atan2 gives -PI..PI: a negative angle is wrapped into 0..2PI (a clamp would turn every
		// down-and-left shot to +x).
		if(angle < 0) angle += Mathf.PI * 2.0f;
		// Keeps the length of m_Velocity and only rotates it. For example, (-2,0,0) gives an angle
		// of π; with a deviation of 0.2 the result is a 2-unit vector at π ± 0.2 in the xy plane,
		// with z set to 0.
		return new Vector3(Mathf.Cos(angle) * m_Velocity.magnitude, Mathf.Sin(angle) * m_Velocity.magnitude, 0);
	}

	public void AutoSpawn()
	{
		for(int i = 0; i < m_Projectiles.Length; i++)		
		{
			if(m_Projectiles[i].m_SpriteBase.m_Available)
			{
				// The size factor is computed before the launch position because the overlap
				// radius depends on it.
				float scale = GetDeviatedSize(ref m_Projectiles[i]);
				m_Projectiles[i].Fire(GetLaunchPosition(scale) + m_SpawnOffset, GetDeviatedVelocity());
				m_LastSpawn = LevelManager.mSceneInfo.m_Time;

				PlayAudioClip();

				// Fires a single projectile per call: the first free one in pool order.
				break;
			}
		}
	}

	float GetDeviatedSize(ref Projectile projectile)
	{
		float scale = 0.0f;
		// Rescales only when the deviation is positive and not 1. Otherwise it returns 0 and the
		// projectile keeps its current localScale.
		if(m_SizeDeviation > 0 && m_SizeDeviation != 1)
		{
			scale = Random.Range(1.0f, m_SizeDeviation);
			projectile.m_LocalTransform.localScale = projectile.m_DefaultScale * scale;
		}
		return scale;
	}

	void SetSize(ref Projectile projectile, float scale)
	{
		projectile.m_LocalTransform.localScale = projectile.m_DefaultScale * scale;
	}

	public void ManualSpawnAimed(Vector3 target, Vector3 launchPosition, float speed, float currentForwardAngleInRadians, float maxTargetingDeviationInDegrees)
	{
		Vector3 velocity = SharedCode.CalculateVelocity2D(target, launchPosition, 1);
		float desiredAngle = SharedCode.CalculateAngleFromVelocity3D(velocity);
		// MoveTowardsAngle works in degrees and turns the current heading toward the target
		// heading by at most maxTargetingDeviationInDegrees. For example, a current 0°, a desired
		// 90° and a limit of 15 give 15°. The limited angle is converted back and scaled by speed.
		currentForwardAngleInRadians = Mathf.MoveTowardsAngle(SharedCode.RadiansToDegrees(currentForwardAngleInRadians), SharedCode.RadiansToDegrees(desiredAngle), maxTargetingDeviationInDegrees);
		desiredAngle = SharedCode.DegreesToRadians(currentForwardAngleInRadians);
		velocity = SharedCode.CalculateVelocity3DFromAngle(desiredAngle) * speed;
		ManualSpawn(velocity, launchPosition);
	}

	public void ManualSpawn()
	{
		ManualSpawn(GetDeviatedVelocity(), GetLaunchPosition(1.0f));
	}

	public void ManualSpawn(Vector3 velocity, Vector3 launchPosition)
	{
		for(int i = 0; i < m_Projectiles.Length; i++)		
		{
			if(m_Projectiles[i].m_SpriteBase.m_Available)
			{
				GetDeviatedSize(ref m_Projectiles[i]);
				m_Projectiles[i].Fire(launchPosition + m_SpawnOffset, velocity);
				m_LastSpawn = LevelManager.mSceneInfo.m_Time;

				PlayAudioClip();

				break;
			}
		}
	}

	public void SpawnSpread(Vector3 velocity, float spreadAngleInDegrees, int shotsToFire)
	{
		SpawnSpread(velocity, spreadAngleInDegrees, shotsToFire, GetLaunchPosition(1.0f));
	}

	public void SpawnSpread(Vector3 velocity, float spreadAngleInDegrees, int shotsToFire, Vector3 launchPosition)
	{
		// m_SpreadVelocities has one slot per pooled projectile. The shots are handed out in pool
		// order to the first shotsToFire free projectiles. If fewer are free, fewer are fired.
		SharedCode.GetSpreadVelocities(velocity, shotsToFire, spreadAngleInDegrees, ref m_SpreadVelocities);
		int velocityCounter = 0;

		for(int i = 0; i < m_Projectiles.Length; i++)		
		{
			if(m_Projectiles[i].m_SpriteBase.m_Available)
			{
				GetDeviatedSize(ref m_Projectiles[i]);
				m_Projectiles[i].Fire(launchPosition + m_SpawnOffset, m_SpreadVelocities[velocityCounter]);
				m_LastSpawn = LevelManager.mSceneInfo.m_Time;
				
				PlayAudioClip();
	
				velocityCounter++;
				// The count is checked only after a shot, so a shotsToFire of 0 or less still
				// fires one projectile if any is free.
				shotsToFire--;
				if(shotsToFire <= 0)
				{
					break;
				}
			}
		}
	}
	
	public bool ForceSpawn(Vector3 velocity, Vector3 launchPosition)
	{
		for(int i = 0; i < m_Projectiles.Length; i++)		
		{
			if(m_Projectiles[i].m_SpriteBase.m_Available)
			{
				GetDeviatedSize(ref m_Projectiles[i]);
				// Unlike ManualSpawn, ForceSpawn leaves m_LastSpawn untouched, so it does not
				// delay the timed modes.
				m_Projectiles[i].Fire(launchPosition + m_SpawnOffset, velocity);
				PlayAudioClip();
				return true;
			}
		}
		return false;
	}

	public bool ForceSpawn(Vector3 velocity, Vector3 launchPosition, float scale)
	{
		for(int i = 0; i < m_Projectiles.Length; i++)		
		{
			if(m_Projectiles[i].m_SpriteBase.m_Available)
			{
				// Uses the caller's scale as a direct multiple of m_DefaultScale instead of a
				// random size factor.
				SetSize(ref m_Projectiles[i], scale);				
				m_Projectiles[i].Fire(launchPosition + m_SpawnOffset, velocity);
				PlayAudioClip();
				return true;
			}
		}
		return false;
	}

	public bool ForceSpawn(Vector3 velocity, Vector3 launchPosition, Vector3 rotation)
	{
		for(int i = 0; i < m_Projectiles.Length; i++)		
		{
			if(m_Projectiles[i].m_SpriteBase.m_Available)
			{
				GetDeviatedSize(ref m_Projectiles[i]);
				m_Projectiles[i].Fire(launchPosition + m_SpawnOffset, velocity);
				// The angles are set after Fire, so they are the values the sprite transform holds
				// when this call returns.
				m_Projectiles[i].m_SpriteBase.m_Transform.eulerAngles = rotation;
				PlayAudioClip();
				return true;
			}
		}
		return false;
	}

	void PlayAudioClip()
	{
		if(m_HasAudioClip && SharedCode.GameOptions.mSoundOn)
		{
			audio.Play();
		}
	}

	public bool InvokeSpawn(float fuseLength)
	{
		// Returns false without changing the fuse that is already pending.
		if(m_InvokeSettings != null)
		{
			return false;
		}
		m_InvokeSettings = new InvokeSettings(fuseLength, LevelManager.mSceneInfo.m_Time);
		return true;
	}

	void OnDisable(){
		//After any exit from play mode, including playmode, or switching to edit mode
		CancelInvoke();
	}
}
