/*
 * Drives one pooled enemy ship through its SpriteBase. Awake caches the optional weapon, turret,
 * seek and child-spawner components. The Spawn overloads mark the sprite unavailable and place it,
 * then, at once or after a delay, give SpriteBase the direction and start it. SpriteBase spawn,
 * detonate and kill events are relayed as OnSpawn, OnDetonate and OnKill messages to the
 * components on the ship's GameObject. Delayed spawns and queued seeks run through Invoke, so
 * ResetAll and OnDisable cancel them, and weapon, turret and seek calls null-check so a ship may
 * lack any of those parts.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteBase))]
public class EnemyShip : MonoBehaviour
{
    public Vector3 m_ShipDirection = new Vector3(-0.03f, 0f, 0f);
    private Transform m_Transform = null;
    [HideInInspector]
    public EnemyPrimaryWeaponController m_PrimaryWeapon = null;
    [HideInInspector]
    public EnemyLaserWeaponController m_LaserWeapon = null;
    [HideInInspector]
    public EnemyTurretController m_EnemyTurretController = null;
    [HideInInspector]
    public EnemyBurstChildController m_EnemyBurstChildController = null;
    [HideInInspector]
    public EnemyDropChildController m_EnemyDropChildController = null;
    [HideInInspector]
    public SpriteBase m_SpriteBase = null;
    /// <summary>
    /// Keeps the handlers from being subscribed twice, since Start and every Spawn call
    /// AttachEvents; a second subscription would relay each event twice.
    /// </summary>
    private bool m_EventsAttached = false;
    public bool m_Debug = false;
    [HideInInspector]
    public EnemySeek m_EnemySeek;
    [HideInInspector]
    public Transform m_SpawnSource = null;

    void Awake()
    {
        m_SpriteBase = GetComponent<SpriteBase>();
        m_PrimaryWeapon = GetComponent<EnemyPrimaryWeaponController>();
        m_LaserWeapon = GetComponent<EnemyLaserWeaponController>();
        m_EnemyTurretController = GetComponentInChildren<EnemyTurretController>();
        m_Transform = transform;
        m_EnemySeek = GetComponent<EnemySeek>();
        m_EnemyBurstChildController = GetComponent<EnemyBurstChildController>();
        m_EnemyDropChildController = GetComponent<EnemyDropChildController>();
        // Scales by half the difficulty multiplier clamped to 1..3. Multiplier 1 turns the default
        // into (-0.015, 0, 0), 2 keeps (-0.03, 0, 0), and 5 clamps to 3 for (-0.045, 0, 0).
        m_ShipDirection *= Mathf.Clamp(MissionSpawnManager.DifficultyMultiplier, 1f, 3f) * 0.5f;
        
    }
    #region Difficulty
    /// <summary>
    /// Subtracts delay * multiplier / 12 with no clamp: delay 2 at multiplier 3 gives 2 - 2*0.5*0.5
    /// = 1.5, and multiplier 6 halves the delay.
    /// </summary>
    public static float OffsetWeaponDelaysforDifficulty(float delay)
    {
        return delay - (delay * 0.5f * (MissionSpawnManager.DifficultyMultiplier / 6f));
    }
    #endregion

    void Start()
    {
        AttachEvents();
        if (m_Debug)
        {
            SpawnShip();
        }        
    }
	public void ResetAll()
	{
		if(m_PrimaryWeapon != null)
			m_PrimaryWeapon.ResetAll();
		if(m_LaserWeapon != null)
		    m_LaserWeapon.ResetAll();
        if (m_EnemyBurstChildController != null)
            m_EnemyBurstChildController.ResetAll();
        if (m_EnemyDropChildController != null)
            m_EnemyDropChildController.ResetAll();

        // Also cancels a pending SpawnShip or EnableSeek started by Invoke.
        CancelInvoke();
	}
    void Update()
    {

    }
    #region EventHandling
    private bool AttachEvents()
    {
        if (m_EventsAttached == false)
        {
            m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(m_SpriteBase_OnSpriteSpawn);
            m_SpriteBase.OnSpriteDetonate += new SpriteBase.OnSpriteDetonate_EventHandler(m_SpriteBase_OnSpriteDetonate);
            m_SpriteBase.OnSpriteKill += new SpriteBase.OnSpriteKill_EventHandler(m_SpriteBase_OnSpriteKill);
            m_EventsAttached = true; 
        }
        return m_EventsAttached;
    }
    private void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
    {
        // DontRequireReceiver avoids an error when no component on the ship handles the message.
        gameObject.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
    }
    private void m_SpriteBase_OnSpriteKill(SpriteBase sender)
    {
        gameObject.SendMessage("OnKill", SendMessageOptions.DontRequireReceiver);

    }
    private void m_SpriteBase_OnSpriteDetonate(SpriteBase sender)
    {      
        gameObject.SendMessage("OnDetonate", SendMessageOptions.DontRequireReceiver);
    }
    #endregion
    #region Weapon Fire Managament

    public void TogglePrimaryWeapons(bool enabled)
    {
        if (m_PrimaryWeapon != null)
        {
            m_PrimaryWeapon.enabled = enabled;
        }
    }
    public void ToggleLaserWeapons(bool enabled)
    {
        if (m_LaserWeapon != null)
        {
            m_LaserWeapon.enabled = enabled;
        }
    }
    public void FirePrimaryWeapons()
    {
        if (m_PrimaryWeapon != null)
        {
            m_PrimaryWeapon.FirePrimaryWeapons();
        }
    }
    public void FireLasers()
    {
        if (m_LaserWeapon != null)
        {
            m_LaserWeapon.FireLasers();
        }
    }
    #endregion
    #region Spawn and Lifetime Management
    public void Spawn(Vector3 position)
    {
        Spawn(position, 0f);
    }

    public void Spawn(Vector3 position, float spawnDelay)
    {
        Spawn(position, spawnDelay, m_ShipDirection);
    }
    public void Spawn(Vector3 position, float spawnDelay, Vector3 direction)
    {
        m_ShipDirection = direction;
        if (!AttachEvents())
            return;

        // Marked unavailable before any delay so EnemyShipGroup.Available stays false while the
        // spawn is pending.
        m_SpriteBase.m_Available = false;
		m_Transform.position = position;

        // The delayed path invokes SpawnShip by name, so renaming that method breaks delayed
        // spawns.
        if (spawnDelay > 0f)
            Invoke("SpawnShip", spawnDelay);
        else SpawnShip();
    }

    public void SpawnLocal(Vector3 localPosition)
    {
        SpawnLocal(localPosition, 0f);
    }
    /// <summary>
    /// Keeps the current m_ShipDirection, which EnemyShipGroup sets just before calling this, and
    /// positions the ship relative to its parent.
    /// </summary>
    public void SpawnLocal(Vector3 localPosition, float spawnDelay)
    {
        AttachEvents();
        m_SpriteBase.m_Available = false;
        m_SpriteBase.m_Transform.localPosition = localPosition;
        if (spawnDelay > 0f)
            Invoke("SpawnShip", spawnDelay);
        else SpawnShip();
    }
    private void SpawnShip()
    {
		m_SpriteBase.SetDirection(m_ShipDirection);
		m_SpriteBase.Spawn();
        if (m_SpawnSource != null)
            m_SpriteBase.m_Transform.position = m_SpawnSource.position;
    }
    void OnDisable()
    {
        // Stops delayed spawns and seeks from firing after the ship is disabled; the turret child
        // is hidden here and shown again in OnEnable.
        CancelInvoke();
        if (m_EnemyTurretController != null)
            m_EnemyTurretController.gameObject.SetActive(false);
    }
    void OnEnable()
    {
        if (m_EnemyTurretController != null)
            m_EnemyTurretController.gameObject.SetActive(true);
    }
    #endregion
    #region Aiming

    public void FacePlayer()
    {
        if (PlayerShip.mSelf != null && PlayerShip.mSelf.m_IsAlive)
        {
            SharedCode.RotateZTowardsObject(m_SpriteBase.m_Transform, PlayerShip.mSelf.m_Transform, 360f, 1f);
        }
    }
    #endregion
    /// <summary>
    /// Turns seeking off now and back on after fuse seconds; with no EnemySeek the Invoke still
    /// runs and EnableSeek does nothing.
    /// </summary>
    public void QueueSeek(float fuse)
    {
        if (m_EnemySeek != null)
        {
            m_EnemySeek.enabled = false;
        }
        Invoke("EnableSeek", fuse);
    }

    private void EnableSeek()
    {
        if (m_EnemySeek != null)
        {
            m_EnemySeek.enabled = true;
        }
    }
}
