/*
 * Steers a projectile toward the first suitable sprite that enters its sphere trigger. Awake hooks
 * the projectile sprite's spawn and kill events. Spawn clears the target, enables the collider,
 * records the launch speed and arms the optional seek delay. Kill clears the target and disables
 * the collider. OnTriggerEnter locks on only while no target is held, and Update then turns toward
 * that target each frame at the recorded speed, dropping it once it is inactive or off screen.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class HomingProjectile : MonoBehaviour
{
    public SpriteBase m_Target;
    public Projectile m_Projectile;
    [HideInInspector]
    public SphereCollider m_SphereCollider;
    public string[] m_TargetLayers = {
		"Enemy","EnemyBoss","Environment","EnemyWeaponShootable"
	};
	public float m_TurnToFaceSpeed = 75;
    public bool m_FaceOnTargetFound = false;
    private float m_speed = 0f;
    public float m_SeekDelay = 0f;
    private float m_SeekDelayStart = 0f;

	// Use this for initialization
	void Awake()
	{
        m_SphereCollider = GetComponent<SphereCollider>();
        if (m_Projectile == null)
        {
            m_Projectile = GetComponent<Projectile>();
        }
        // Raises the turn rate by a quarter of itself per unit of difficulty multiplier, so 75
        // with a multiplier of 2 becomes 75 + 75 * 0.25 * 2 = 112.5.
        m_TurnToFaceSpeed += m_TurnToFaceSpeed * 0.25f * MissionSpawnManager.DifficultyMultiplier;
	    m_Projectile.SpriteBase.OnSpriteKill += m_SpriteBase_OnSpriteKill;
        m_Projectile.SpriteBase.OnSpriteSpawn += m_SpriteBase_OnSpriteSpawn;
    }

    void m_SpriteBase_OnSpriteKill(SpriteBase sender)
    {
        m_Target = null;
        collider.enabled = false;
    }

    void Start()
    {

    }

    void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
    {
        m_Target = null;
        collider.enabled = true;
        // The speed is the direction vector's length at spawn, so later steering changes only the
        // heading and keeps this magnitude.
        m_speed = m_Projectile.m_SpriteBase.Direction.magnitude;
        if (m_SeekDelay > 0)
        {
            m_SeekDelayStart = LevelManager.mSceneInfo.m_Time;
        }
    }

    // Update is called once per frame
	void Update()
	{
        // A start time of zero means no delay was armed, so seeking runs at once; otherwise it
        // waits until scene time passes start plus delay, e.g. start 10 and delay 0.5 seek only
        // after 10.5.
        if (m_SeekDelayStart == 0 || m_SeekDelayStart + m_SeekDelay < LevelManager.mSceneInfo.m_Time)
        {
            if (m_Target != null && m_Target.active && m_Target.m_CurrentlyInScreen)
            {
                SharedCode.RotateZTowardsObject(m_Projectile.m_SpriteBase.m_Transform, m_Target.m_CurrentTransform, m_TurnToFaceSpeed);
                Vector3 newDirection = SharedCode.CalculateVelocity3DFromAngle(SharedCode.DegreesToRadians(m_Projectile.m_SpriteBase.m_Transform.eulerAngles.z)) * m_speed;
                m_Projectile.m_SpriteBase.SetDirection(newDirection);
            }
            else
            {
                m_Target = null;
            }
        }
	}

    void OnTriggerEnter(Collider collider)
    {
	    // Only the first qualifying sprite is locked on; later trigger entries are ignored until
	    // Update or a spawn or kill event clears the target.
	    if (m_Target == null && enabled)
	    {
            SpriteBase sprite = collider.gameObject.GetComponent<SpriteBase>();
            if (sprite != null && sprite.m_ColliderEnabled && sprite.m_CurrentlyInScreen && !sprite.m_BypassDamage && IsTargetLayer(ref sprite.m_LayerName))
            {
                m_Target = sprite;
                if (m_FaceOnTargetFound)
                {
                    Vector3 newAngle = m_Projectile.m_SpriteBase.m_Transform.eulerAngles;
                    // Snaps the z angle straight at the new target instead of waiting for the
                    // gradual turn in Update.
                    newAngle.z = SharedCode.RadiansToDegrees(SharedCode.CalculateAngleFromVelocity3D(m_Target.m_CurrentTransform.position - m_Projectile.m_SpriteBase.m_Transform.position));
                    m_Projectile.m_SpriteBase.m_Transform.eulerAngles = newAngle;
                }
            }
        }
    }

    /// <summary>
    /// Exact string match against each entry of m_TargetLayers; an empty array matches nothing.
    /// </summary>
    bool IsTargetLayer(ref string layerName)
    {
        for(int i = 0; i < m_TargetLayers.Length; i++)
	    {
	        if (m_TargetLayers[i] == layerName)
	        {
	            return true;
	        }
	    }
	    return false;
    }
}
