/*
 * Fires the player ship's projectiles from one mount point on a timer, using the cannon, gunner or
 * missile pool that the mount type selects. ApplyModsToProjectiles must run first. It reads the
 * current weapon set's modifier counts from LevelManager.mPlayerInfo, sets m_HasWarheads, the shot
 * count, the fire interval and the speed, and fills the direction table through SetShotVelocities.
 * Each frame Update compares LevelManager.mSceneInfo.m_Time against the last volley plus the
 * interval. While the player fires, or always for gunner mounts, it plays a sound and calls Fire.
 * Fire picks a spread from the shot count and mount type and hands each shot to FireShot, which
 * takes the first free projectile from the matching PlayerShip.mSelf pool.
 */
using UnityEngine;

public class WeaponMount : MonoBehaviour
{
    /// <summary>
    /// Mount positions on the ship. The type decides the projectile pool, the fire interval, the
    /// base direction, and which spread patterns in Fire apply to this mount.
    /// </summary>
    public enum WeaponMountType
    {
        Front,
        TopSide,
        BottomSide,
        Rear,
        GunnerTop,
        GunnerBottom,
        MissileTop,
        MissileBottom,
        MissileMiddle,
        TopMiddle,
        BottomMiddle,
        MissileRear,
        
        /// <summary>
        /// Not a mount: its integer value equals the number of mount types and sizes mWeaponMounts,
        /// so new types must be added above it.
        /// </summary>
        Length
    }
    public WeaponMountType m_WeaponMountType;
    /// <summary>
    /// One slot per mount type, filled in Awake. If two mounts share a type, the one whose Awake
    /// runs last holds the slot, and types with no mount in the scene keep a null slot.
    /// </summary>
    public static WeaponMount[] mWeaponMounts = new WeaponMount[(int)WeaponMountType.Length];
    /// <summary>
    /// Added to the mount's world position for every shot, on top of the per-pattern offsets in
    /// Fire; the sum is not rotated with the mount.
    /// </summary>
    public Vector3 m_SpawnOffset = Vector3.zero;

    private void Awake()
    {
        // Registers this mount under its type so other code can reach a mount by type through the
        // static table.
        mWeaponMounts[(int)m_WeaponMountType] = this;
        m_LocalTransform = transform;
        // Gunner aim starts as the mount's own transform. The field is public so another transform
        // can take its place, and FireGunnerWeapon reads that transform's z rotation.
        m_GunnerTransform = transform;
        // The two gunner types map to the gunner pool and the four missile types to the missile
        // pool. Front, TopSide, BottomSide, Rear, TopMiddle and BottomMiddle fall to the cannon
        // pool.
        switch (m_WeaponMountType)
        {
            case WeaponMountType.GunnerTop:
            case WeaponMountType.GunnerBottom:
                m_ProjectileType = UniversalProjectile.ProjectileType.Gunner;
                break;
            case WeaponMountType.MissileTop:
            case WeaponMountType.MissileBottom:
            case WeaponMountType.MissileMiddle:
            case WeaponMountType.MissileRear:
                m_ProjectileType = UniversalProjectile.ProjectileType.Missile;
                break;
            default:
                m_ProjectileType = UniversalProjectile.ProjectileType.Cannon;
                break;
        }
        // The base interval is fixed here. ApplyModsToProjectiles later shortens
        // m_CurrentSpawnTime from it, so m_InitialSpawnTime keeps the unupgraded value.
        m_InitialSpawnTime = InitialSpawnTime;
        m_CurrentSpawnTime = m_InitialSpawnTime;
    }

    private void Start()
    {
        // Stamps the start time so the first volley waits one full interval after the mount
        // starts.
        Initialize();
    }

    /// <summary>
    /// Speed magnitude before upgrades; ApplyModsToProjectiles points it along the mount's axis.
    /// </summary>
    private float m_DefaultSpeed = 0.15f;

    /// <summary>
    /// m_baseVelocity is the unupgraded direction and speed. m_currentVelocity is that vector
    /// scaled by the speed upgrade, and it is what SetShotVelocities and FireGunnerWeapon read.
    /// </summary>
    private Vector3 m_baseVelocity;
    private Vector3 m_currentVelocity;

    /// <summary>
    /// Its position is the origin of every shot in FireShot.
    /// </summary>
    private Transform m_LocalTransform = null;
    [HideInInspector]
    public Transform m_GunnerTransform = null;
    /// <summary>
    /// Scene time of the last volley or timer reset. The next volley is due once m_Time passes this
    /// plus m_CurrentSpawnTime.
    /// </summary>
    private float m_LastSpawn;

    private float m_InitialSpawnTime;
    /// <summary>
    /// Unupgraded interval between volleys, in the same units as the scene time, read once in
    /// Awake. It is 2.0 for missile mounts, 0.15 for gunners and 0.30 for every cannon mount.
    /// </summary>
    private float InitialSpawnTime
    {
        get
        {
            switch (m_WeaponMountType)
            {
                case WeaponMountType.MissileTop:
                case WeaponMountType.MissileBottom:
                case WeaponMountType.MissileMiddle:
                case WeaponMountType.MissileRear:
                    return 2.00f;
                case WeaponMountType.GunnerTop:
                case WeaponMountType.GunnerBottom:
                    return 0.15f;
                default:
                    return 0.30f;
            }
        }
    }
    public void Initialize()
    {
        // Restarts the fire timer from the current scene time instead of firing at once.
        m_LastSpawn = LevelManager.mSceneInfo.m_Time;
    }

	/// <summary>
	/// Kills every projectile in the pool that matches this mount's projectile type. The pools
	/// belong to PlayerShip.mSelf and are shared by all mounts of that type, so calling this on one
	/// missile mount also removes missiles launched from the other missile mounts.
	/// </summary>
	public void ResetAll()
	{
		// A pool that is null is passed over, and the timer below is still restarted.
		switch (m_ProjectileType)
		{
		case UniversalProjectile.ProjectileType.Cannon:
			if (PlayerShip.mSelf.m_UniversalProjectiles_Cannon != null)
			{
				for (int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Cannon.Length; i++)
				{
					PlayerShip.mSelf.m_UniversalProjectiles_Cannon[i].m_Projectile.Kill();
				}
			}
			break;
		case UniversalProjectile.ProjectileType.Gunner:
			if (PlayerShip.mSelf.m_UniversalProjectiles_Gunner != null)
			{
				for (int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Gunner.Length; i++)
				{
					PlayerShip.mSelf.m_UniversalProjectiles_Gunner[i].m_Projectile.Kill();
				}
			}
			break;
		case UniversalProjectile.ProjectileType.Missile:
			if (PlayerShip.mSelf.m_UniversalProjectiles_Missile != null)
			{
				for (int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Missile.Length; i++)
				{
					PlayerShip.mSelf.m_UniversalProjectiles_Missile[i].m_Projectile.Kill();
				}
			}
			break;
		}
        // Restarting the timer after clearing makes the next volley wait a full interval.
        Initialize();
    }

    private void FireGunnerWeapon()
    {
        // The gunner transform's z rotation, in degrees, becomes the fire angle. For example, 90
        // degrees gives the direction (0, 1, 0), which is then scaled by the upgraded speed
        // magnitude.
        float currentAngle = SharedCode.DegreesToRadians(m_GunnerTransform.eulerAngles.z);
        Vector3 sourceVelocity = new Vector3(Mathf.Cos(currentAngle), Mathf.Sin(currentAngle), 0.0f) * m_currentVelocity.magnitude;
        // A gunner fires a single shot per volley whatever m_TotalNumberOfShots holds, with no
        // pattern offset beyond m_SpawnOffset.
        FireShot(sourceVelocity, m_SpawnOffset);
    }

    /// <summary>
    /// Turns the warhead count into a spread: the outer switch keys on the shot count, the inner
    /// one on the mount type, and each FireShot call launches at most one projectile. All cannon
    /// mounts read the same cannon warhead count, so one count spreads shots over several mounts.
    /// With a count of 7, Front fires four shots, Rear two, and TopMiddle and BottomMiddle one
    /// each.
    /// </summary>
    private void Fire()
    {
        // Gunner mounts leave before the pattern table is consulted.
        switch (m_WeaponMountType)
        {
            case WeaponMountType.GunnerTop:
            case WeaponMountType.GunnerBottom:
                FireGunnerWeapon();
                return;
        }
        // Counts with no case, such as 0 or anything above 9, fire nothing. A mount type missing
        // from a case also fires nothing for that count, and TopSide and BottomSide appear in no
        // case.
        switch (m_TotalNumberOfShots)
        {
            case 1:
                switch (m_WeaponMountType)
                {
                    case WeaponMountType.Front:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset); // C
                        break;
                    case WeaponMountType.MissileMiddle:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset); // C
                        break;
                }
                break;
            case 2:
                switch (m_WeaponMountType)
                {
                    case WeaponMountType.Front:
                        // Two parallel shots 0.15 below and above the mount, both along the Middle
                        // direction.
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,-0.15f,0));
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0.15f,0));
                        break;
                    case WeaponMountType.MissileTop:
                        // Missile offsets sit 0.15 behind the mount and 0.025 toward its own side:
                        // up for the top mount, down for the bottom one.
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f,0.025f,0)); // C
                        break;
                    case WeaponMountType.MissileBottom:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f,-0.025f,0)); // C
                        break;
                }
                break;
            case 3:
                // Photon warheads replace the Front pattern for counts 3 to 5. While the warhead
                // is Photon, every other mount type fires nothing for these counts.
                if( m_WarheadType == WeaponButton.WeaponType.Warhead_Cannon_Photon )
                {
                    switch (m_WeaponMountType)
                    {
                        case WeaponMountType.Front:
                            // Three shots in a column: centre, 0.25 below and 0.25 above. The
                            // non-Photon count 3 below fires two shots at 0.15 below and above
                            // instead.
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0,0));
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,-0.25f,0));
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0.25f,0));
                            break;
                    }
                }
                else
                {
                    switch (m_WeaponMountType)
                    {
                        case WeaponMountType.Front:
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,-0.15f,0));
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0.15f,0));
                            break;
                        case WeaponMountType.Rear:
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset); 
                            break;
                        case WeaponMountType.MissileMiddle:
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset); 
                            break;
                        case WeaponMountType.MissileTop:
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f,0.025f,0)); 
                            break;
                        case WeaponMountType.MissileBottom:
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f,-0.025f,0)); 
                            break;
                    }
                }
                break;
            case 4:
                if( m_WarheadType == WeaponButton.WeaponType.Warhead_Cannon_Photon )
                {
                    switch (m_WeaponMountType)
                    {
                        case WeaponMountType.Front:
                            // The outer pair starts 0.5 behind and 0.35 out, and the inner pair
                            // 0.15 out; all four fly straight along Middle.
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.5f,-0.35f,0));
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,-0.15f,0));
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0.15f,0));
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.5f,0.35f,0));
                            break;
                    }
                }
                else
                {
                    switch (m_WeaponMountType)
                    {
                        case WeaponMountType.Front:
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.5f,-0.35f,0));
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0,0));
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.5f,0.35f,0));
                            break;
                        case WeaponMountType.Rear:
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset); 
                            break;
                        case WeaponMountType.MissileTop:
                            // MissileTop adds a second shot angled 9 degrees upward (Right) from
                            // 0.25 behind and 0.125 up. MissileBottom mirrors it with Left and
                            // downward offsets.
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Right], m_SpawnOffset + new Vector3(-0.25f,0.125f,0)); 
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f,0.025f,0)); 
                            break;
                        case WeaponMountType.MissileBottom:
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f,-0.025f,0)); 
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Left], m_SpawnOffset + new Vector3(-0.25f,-0.125f,0)); 
                            break;
                    }
                }
                break;
            case 5:
                if( m_WarheadType == WeaponButton.WeaponType.Warhead_Cannon_Photon )
                {
                    switch (m_WeaponMountType)
                    {
                        case WeaponMountType.Front:
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.5f,-0.35f,0));
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,-0.2f,0));
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0,0));
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0.2f,0));
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.5f,0.35f,0));
                            break;
                    }
                }
                else
                {
                    switch (m_WeaponMountType)
                    {
                        case WeaponMountType.Front:
                            // The non-Photon Front pattern for count 5 starts the outer pair 0.4
                            // behind rather than 0.5.
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.4f,-0.35f,0));
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,-0.15f,0));
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0.15f,0));
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.4f,0.35f,0));
                            break;
                        case WeaponMountType.Rear:
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset); 
                            break;
                        case WeaponMountType.MissileMiddle:
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset); 
                            break;
                        case WeaponMountType.MissileTop:
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Right], m_SpawnOffset + new Vector3(-0.25f,0.125f,0)); 
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f,0.025f,0)); 
                            break;
                        case WeaponMountType.MissileBottom:
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f,-0.025f,0)); 
                            FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Left], m_SpawnOffset + new Vector3(-0.25f,-0.125f,0)); 
                            break;
                    }
                }
                break;
            // From count 6 on, missile top and bottom mounts fan three shots over Middle, the
            // 9-degree slot and the 18-degree slot. The Middle shot now starts level with the
            // mount (x offset 0).
            case 6:
                switch (m_WeaponMountType)
                {
                    case WeaponMountType.Front:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.4f,-0.35f,0));
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,-0.15f,0));
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0.15f,0));
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.4f,0.35f,0));
                        break;
                    case WeaponMountType.Rear:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,-0.15f,0));
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0.15f,0));
                        break;
                    case WeaponMountType.MissileTop:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterRight], m_SpawnOffset + new Vector3(-0.35f,0.2f,0)); 
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Right], m_SpawnOffset + new Vector3(-0.25f,0.125f,0)); 
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0.025f,0)); 
                        break;
                    case WeaponMountType.MissileBottom:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,-0.025f,0));
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Left], m_SpawnOffset + new Vector3(-0.25f,-0.125f,0)); 
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterLeft], m_SpawnOffset + new Vector3(-0.35f,-0.2f,0)); 
                        break;
                }
                break;
            case 7:
                switch (m_WeaponMountType)
                {
                    case WeaponMountType.Front:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.4f,-0.35f,0));
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,-0.15f,0));
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0.15f,0));
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.4f,0.35f,0));
                        break;
                    case WeaponMountType.Rear:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,-0.15f,0));
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0.15f,0));
                        break;
                    case WeaponMountType.TopMiddle:
                        // Up and Down hold the unrotated current velocity, which for TopMiddle and
                        // BottomMiddle already points along plus or minus y.
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Up], m_SpawnOffset);
                        break;
                    case WeaponMountType.BottomMiddle:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Down], m_SpawnOffset);
                        break;
                    case WeaponMountType.MissileTop:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterRight], m_SpawnOffset + new Vector3(-0.35f,0.2f,0)); 
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Right], m_SpawnOffset + new Vector3(-0.25f,0.125f,0)); 
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0.025f,0)); 
                        break;
                    case WeaponMountType.MissileBottom:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,-0.025f,0));
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Left], m_SpawnOffset + new Vector3(-0.25f,-0.125f,0)); 
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterLeft], m_SpawnOffset + new Vector3(-0.35f,-0.2f,0)); 
                        break;
                    case WeaponMountType.MissileRear:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset);
                        break;
                }
                break;
            case 8:
                switch (m_WeaponMountType)
                {
                    case WeaponMountType.MissileTop:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterRight], m_SpawnOffset + new Vector3(-0.35f,0.2f,0)); 
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Right], m_SpawnOffset + new Vector3(-0.25f,0.125f,0)); 
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0.025f,0)); 
                        break;
                    case WeaponMountType.MissileBottom:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,-0.025f,0));
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Left], m_SpawnOffset + new Vector3(-0.25f,-0.125f,0)); 
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterLeft], m_SpawnOffset + new Vector3(-0.35f,-0.2f,0)); 
                        break;
                    case WeaponMountType.MissileRear:
                        // MissileRear fires two parallel shots, 0.25 behind and 0.15 to either
                        // side. Its Middle velocity points along negative x.
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.25f,-0.15f,0));
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.25f,0.15f,0));
                        break;
                }
                break;
            case 9:
                switch (m_WeaponMountType)
                {
                    case WeaponMountType.MissileTop:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterRight], m_SpawnOffset + new Vector3(-0.35f,0.2f,0)); 
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Right], m_SpawnOffset + new Vector3(-0.25f,0.125f,0)); 
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,0.025f,0)); 
                        break;
                    case WeaponMountType.MissileBottom:
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0,-0.025f,0));
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Left], m_SpawnOffset + new Vector3(-0.25f,-0.125f,0)); 
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterLeft], m_SpawnOffset + new Vector3(-0.35f,-0.2f,0)); 
                        break;
                    case WeaponMountType.MissileRear:
                        // For MissileRear the heading is 180 degrees. Right (189 degrees)
                        // therefore points back and down, matching the offset 0.2 below, and Left
                        // (171 degrees) points back and up, matching the offset above.
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Right], m_SpawnOffset + new Vector3(-0.25f,-0.2f,0));
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset);
                        FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Left], m_SpawnOffset + new Vector3(-0.25f,0.2f,0));
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Sends one projectile from the pool for this mount's type. It scans from index 0 and fires
    /// the first entry whose sprite reports m_Available, starting at the mount's world position
    /// plus spawnOffset. If every entry is busy, the shot is dropped and m_ShotsFired is not
    /// counted, so the pool size limits how many shots can be in flight.
    /// </summary>
    private void FireShot(Vector3 velocity, Vector3 spawnOffset)
    {
        switch (m_ProjectileType)
        {
            case UniversalProjectile.ProjectileType.Cannon:
                for (int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Cannon.Length; i++)
                {
                    if (PlayerShip.mSelf.m_UniversalProjectiles_Cannon[i].m_Projectile.m_SpriteBase.m_Available)
                    {
                        // Breaking out after one launch keeps each call to a single projectile.
                        PlayerShip.mSelf.m_UniversalProjectiles_Cannon[i].m_Projectile.Fire(m_LocalTransform.position + spawnOffset, velocity);
                        LevelManager.mSceneInfo.m_ShotsFired++;
                        break;
                    }
                }
                break;
            case UniversalProjectile.ProjectileType.Gunner:
                for (int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Gunner.Length; i++)
                {
                    if (PlayerShip.mSelf.m_UniversalProjectiles_Gunner[i].m_Projectile.m_SpriteBase.m_Available)
                    {
                        PlayerShip.mSelf.m_UniversalProjectiles_Gunner[i].m_Projectile.Fire(m_LocalTransform.position + spawnOffset, velocity);
                        LevelManager.mSceneInfo.m_ShotsFired++;
                        break;
                    }
                }
                break;
            case UniversalProjectile.ProjectileType.Missile:
                for (int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Missile.Length; i++)
                {
                    if (PlayerShip.mSelf.m_UniversalProjectiles_Missile[i].m_Projectile.m_SpriteBase.m_Available)
                    {
                        PlayerShip.mSelf.m_UniversalProjectiles_Missile[i].m_Projectile.Fire(m_LocalTransform.position + spawnOffset, velocity);
                        LevelManager.mSceneInfo.m_ShotsFired++;
                        break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Set in Awake from the mount type. It selects which pool FireShot, ResetAll and
    /// ApplyModsToProjectiles work on.
    /// </summary>
    [HideInInspector]
    public UniversalProjectile.ProjectileType m_ProjectileType;
    /// <summary>
    /// Becomes true only when ApplyModsToProjectiles finds a pool entry whose SetAttributesForMods
    /// returns a positive value. Update does nothing while it is false.
    /// </summary>
    [HideInInspector]
    public bool m_HasWarheads = false;

    /// <summary>
    /// Warhead count chosen in ApplyModsToProjectiles; Fire uses it as the pattern key.
    /// </summary>
    private int m_TotalNumberOfShots = 0;
    /// <summary>
    /// Starts at m_InitialSpawnTime and is reduced by ApplyModsToProjectiles according to the speed
    /// upgrade level.
    /// </summary>
    private float m_CurrentSpawnTime = 0.0f;
	/// <summary>
	/// Runs each frame. A paused game or a mount without warheads skips the timer entirely.
	/// </summary>
	void Update()
	{
        if (PauseButton.mGamePaused || !m_HasWarheads)
        {
            return;
        }
        // Strict comparison against the last volley plus the interval. For example, with a 0.30
        // interval and a last volley at 10.0, the first frame whose m_Time exceeds 10.30 fires.
        if (LevelManager.mSceneInfo.m_Time > m_CurrentSpawnTime + m_LastSpawn)
		{
			// Gunner mounts fire on every due interval; every other mount waits for the player's
			// fire input. While the player is not firing, m_LastSpawn is not moved, so a later
			// press shoots on that frame.
			if (PlayerShip.mSelf.m_IsPlayerFiring || m_WeaponMountType == WeaponMountType.GunnerBottom || m_WeaponMountType == WeaponMountType.GunnerTop)
			{
				// One sound plays per volley, chosen by mount before any projectile launches, and
				// it plays even if FireShot finds no free projectile.
				if (IsMissile)
					PlayerShip.mSelf.PlayAudio_RocketLaunch();
				else if (m_WeaponMountType == WeaponMountType.GunnerBottom || m_WeaponMountType == WeaponMountType.GunnerTop)
					PlayerShip.mSelf.PlayAudio_Gunner();
				else
					PlayerShip.mSelf.PlayAudio_Cannon();

				Fire();
				// The timer restarts from the current frame time, so time past the due moment is
				// not carried into the next interval.
				m_LastSpawn = LevelManager.mSceneInfo.m_Time;
			}
		}		
    }

    /// <summary>
    /// True for the four missile mount types, the same set that Awake maps to the missile pool.
    /// </summary>
    public bool IsMissile
    {
        get
        {
            return m_WeaponMountType == WeaponMountType.MissileBottom || m_WeaponMountType == WeaponMountType.MissileTop
                || m_WeaponMountType == WeaponMountType.MissileMiddle
                || m_WeaponMountType == WeaponMountType.MissileRear;
        }
    }

    /// <summary>
    /// Holds LastEnum until ApplyModsToProjectiles picks a warhead; Fire compares it only against
    /// Photon.
    /// </summary>
    private WeaponButton.WeaponType m_WarheadType = WeaponButton.WeaponType.LastEnum;
    /// <summary>
    /// Rebuilds this mount's firing setup from the current weapon set. Call it after any loadout
    /// change and before the mount should fire, since it is the only place here that sets
    /// m_HasWarheads true and fills m_ShotVelocities.
    /// </summary>
    public void ApplyModsToProjectiles()
    {
        // Cleared first so that a loadout with no warheads for this pool leaves the mount silent.
        m_HasWarheads = false;
        // Base direction by mount: forward mounts and gunners along plus x, rear mounts along
        // minus x, TopSide and TopMiddle along plus y, and BottomSide and BottomMiddle along minus
        // y, each at m_DefaultSpeed.
        switch(m_WeaponMountType)
        {
            case WeaponMountType.Front:
            case WeaponMountType.GunnerTop:
            case WeaponMountType.GunnerBottom:
            case WeaponMountType.MissileTop:
            case WeaponMountType.MissileBottom:
            case WeaponMountType.MissileMiddle:
                m_baseVelocity = new Vector3(m_DefaultSpeed, 0, 0);
                break;
            case WeaponMountType.Rear:
            case WeaponMountType.MissileRear:
                m_baseVelocity = new Vector3(-m_DefaultSpeed, 0, 0);
                break;
            case WeaponMountType.TopSide:
                m_baseVelocity = new Vector3(0, m_DefaultSpeed, 0);
                break;
            case WeaponMountType.BottomSide:
                m_baseVelocity = new Vector3(0, -m_DefaultSpeed, 0);
                break;
            case WeaponMountType.TopMiddle:
                m_baseVelocity = new Vector3(0, m_DefaultSpeed, 0);
                break;
            case WeaponMountType.BottomMiddle:
                m_baseVelocity = new Vector3(0, -m_DefaultSpeed, 0);
                break;            
        }
        // Velocity and interval go back to their base values so that repeated calls do not
        // compound the upgrades.
        m_currentVelocity = m_baseVelocity;
        m_CurrentSpawnTime = m_InitialSpawnTime;
        float velocityUpgradeAmount = 0;
        float spawnTimeUpgradeAmount = 0;
        float currentVelocityUpgradeLevel = 0;
        switch (m_ProjectileType)
        {
            case UniversalProjectile.ProjectileType.Cannon:
                if( m_WeaponMountType == WeaponMountType.Front || m_WeaponMountType == WeaponMountType.Rear || m_WeaponMountType == WeaponMountType.BottomSide || m_WeaponMountType == WeaponMountType.TopSide
                || m_WeaponMountType == WeaponMountType.TopMiddle || m_WeaponMountType == WeaponMountType.BottomMiddle )
                {
                    // SetAttributesForMods is called on every entry in the pool without stopping
                    // at the first positive result, and any positive result enables firing.
                    for (int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Cannon.Length; i++)
                    {
                        if( PlayerShip.mSelf.m_UniversalProjectiles_Cannon[i].SetAttributesForMods() > 0 )
                        {
                            m_HasWarheads = true;
                        }
                    }
                    // Warheads are checked in a fixed order: Standard, then WaveBlade, then
                    // Photon. The first with a positive count sets the shot count, the speed
                    // upgrade level and the per-level steps.
                    if (LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard] > 0)
                    {
                        m_TotalNumberOfShots = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard];
                        currentVelocityUpgradeLevel = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Cannon_Speed];
                        // Each per-level step is a share of the maximum enhancer quantity, so at
                        // the maximum level Standard cuts the interval by 35 percent (0.30 to
                        // 0.195) and raises speed by 35 percent (0.15 to 0.2025).
                        spawnTimeUpgradeAmount = m_InitialSpawnTime * 0.35f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Cannon_Speed, true);
                        velocityUpgradeAmount = 0.35f / (float)UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Cannon_Speed, true);
                        m_WarheadType = WeaponButton.WeaponType.Warhead_Cannon_Standard;
                    }
                    else if (LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Warhead_Cannon_WaveBlade] > 0)
                    {
                        m_TotalNumberOfShots = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Warhead_Cannon_WaveBlade];
                        currentVelocityUpgradeLevel = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_WaveBlade_Speed];
                        // At the maximum level WaveBlade trims 45 percent of the interval (0.30 to
                        // 0.165), with the same 35 percent speed gain.
                        spawnTimeUpgradeAmount = m_InitialSpawnTime * 0.45f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_WaveBlade_Speed, true);
                        velocityUpgradeAmount = 0.35f / (float)UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_WaveBlade_Speed, true);
                        m_WarheadType = WeaponButton.WeaponType.Warhead_Cannon_WaveBlade;
                    }
                    else if (LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Warhead_Cannon_Photon] > 0)
                    {
                        m_TotalNumberOfShots = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Warhead_Cannon_Photon];
                        currentVelocityUpgradeLevel = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_PhotonCannon_Speed];
                        spawnTimeUpgradeAmount = m_InitialSpawnTime * 0.35f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_PhotonCannon_Speed, true);
                        // Photon keeps the 35 percent interval cut but reaches a 50 percent speed
                        // gain at the maximum level, 0.15 to 0.225.
                        velocityUpgradeAmount = 0.5f / (float)UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_PhotonCannon_Speed, true);
                        m_WarheadType = WeaponButton.WeaponType.Warhead_Cannon_Photon;
                    }
                }
                break;
            case UniversalProjectile.ProjectileType.Gunner:
                if (m_WeaponMountType == WeaponMountType.GunnerBottom || m_WeaponMountType == WeaponMountType.GunnerTop)
                {
                    for (int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Gunner.Length; i++)
                    {
                        if (PlayerShip.mSelf.m_UniversalProjectiles_Gunner[i].SetAttributesForMods() > 0)
                        {
                            m_HasWarheads = true;
                        }
                    }
                    // Gunner mounts carry the Standard cannon type as their warhead tag.
                    // m_TotalNumberOfShots is not set here, since Fire returns before reading it
                    // for gunners.
                    m_WarheadType = WeaponButton.WeaponType.Warhead_Cannon_Standard;
                    currentVelocityUpgradeLevel += LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Gunner_Speed];
                        // At the maximum gunner level the 0.15 interval drops by 40 percent to
                        // 0.09, and speed rises by 50 percent to 0.225.
                        spawnTimeUpgradeAmount = m_InitialSpawnTime * 0.40f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Gunner_Speed, true);
                        velocityUpgradeAmount = 0.5f / (float)UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Gunner_Speed, true);
                }
                break;
            case UniversalProjectile.ProjectileType.Missile:
                if (m_WeaponMountType == WeaponMountType.MissileMiddle || m_WeaponMountType == WeaponMountType.MissileTop || m_WeaponMountType == WeaponMountType.MissileBottom || m_WeaponMountType == WeaponMountType.MissileRear)
                {
                    for (int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Missile.Length; i++)
                    {
                        if (PlayerShip.mSelf.m_UniversalProjectiles_Missile[i].SetAttributesForMods() > 0)
                        {
                            m_HasWarheads = true;
                        }
                    }
                    // Standard missiles take precedence over Plasma. At the maximum level the 2.0
                    // interval halves to 1.0, and speed rises 30 percent to 0.195.
                    if (LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Warhead_Missile_Standard] > 0)
                    {
                        m_TotalNumberOfShots = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Warhead_Missile_Standard];
                        currentVelocityUpgradeLevel = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Missile_Speed];
                        spawnTimeUpgradeAmount = m_InitialSpawnTime * 0.50f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Missile_Speed, true);
                        velocityUpgradeAmount = 0.3f / (float)UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Missile_Speed, true);
                        m_WarheadType = WeaponButton.WeaponType.Warhead_Missile_Standard;
                    }
                    else
                        if (LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Warhead_Missile_Plasma] > 0)
                        {
                            m_TotalNumberOfShots = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Warhead_Missile_Plasma];
                            currentVelocityUpgradeLevel = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_PlasmaMissile_Speed];
                            // At the maximum level Plasma cuts the interval by 60 percent, 2.0 to
                            // 0.8, and raises speed 40 percent, 0.15 to 0.21.
                            spawnTimeUpgradeAmount = m_InitialSpawnTime * 0.60f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_PlasmaMissile_Speed, true);
                            velocityUpgradeAmount = 0.4f / (float)UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_PlasmaMissile_Speed, true);
                            m_WarheadType = WeaponButton.WeaponType.Warhead_Missile_Plasma;
                        }
                }
                break;
        }
        // Upgrades apply only for a positive level; at level zero velocity and interval keep their
        // base values. For example, Standard cannon with a maximum quantity of 5 and level 2 gives
        // a speed factor 1 + 2 × 0.07 = 1.14 and an interval 0.30 − 2 × 0.021 = 0.258.
        if (currentVelocityUpgradeLevel > 0)
        {
            m_currentVelocity *= (1.0f + currentVelocityUpgradeLevel * velocityUpgradeAmount);
            m_CurrentSpawnTime = m_InitialSpawnTime - currentVelocityUpgradeLevel * spawnTimeUpgradeAmount;
        }
        // The spread table depends on the upgraded velocity, so it has to be rebuilt after the
        // scaling above.
        SetShotVelocities();
        // Restarting the timer means a volley can follow no sooner than one full interval after a
        // loadout change.
        m_LastSpawn = LevelManager.mSceneInfo.m_Time;
    }

    /// <summary>
    /// Slots of m_ShotVelocities; the seven values must stay in step with that array's length.
    /// </summary>
    public enum ShotVelcoityIndex
    {
        OuterLeft,
        Left,
        Middle,
        Right,
        OuterRight,
        Up,
        Down,
    }
    /// <summary>
    /// Holds zero vectors until the first SetShotVelocities call.
    /// </summary>
    private Vector3[] m_ShotVelocities = new Vector3[7];
    /// <summary>
    /// Derives the spread directions from m_currentVelocity. Left and OuterLeft rotate it 9 and 18
    /// degrees clockwise, Right and OuterRight rotate it 9 and 18 degrees counterclockwise, and
    /// each keeps its magnitude; Middle, Up and Down copy it unrotated.
    /// </summary>
    private void SetShotVelocities()
    {
        // Atan2 gives the current heading in radians, between minus pi and pi; for the forward
        // velocity (0.15, 0, 0) it is 0.
        float baseAngle = Mathf.Atan2(m_currentVelocity.y, m_currentVelocity.x);
        float currentAngle = 0;
        m_ShotVelocities[(int)ShotVelcoityIndex.Middle] = m_currentVelocity;
        m_ShotVelocities[(int)ShotVelcoityIndex.Up] = m_currentVelocity;
        m_ShotVelocities[(int)ShotVelcoityIndex.Down] = m_currentVelocity;
        // Because the heading lies within plus or minus pi, shifting it by up to 18 degrees stays
        // inside the plus or minus 360 degree clamp, which then leaves the angle unchanged.
        currentAngle = Mathf.Clamp(baseAngle - SharedCode.DegreesToRadians(9.0f), -SharedCode.DegreesToRadians(360.0f), SharedCode.DegreesToRadians(360.0f));
        m_ShotVelocities[(int)ShotVelcoityIndex.Left] = new Vector3(Mathf.Cos(currentAngle) * m_currentVelocity.magnitude, Mathf.Sin(currentAngle) * m_currentVelocity.magnitude, 0);
        currentAngle = Mathf.Clamp(baseAngle - SharedCode.DegreesToRadians(18.0f), -SharedCode.DegreesToRadians(360.0f), SharedCode.DegreesToRadians(360.0f));
        m_ShotVelocities[(int)ShotVelcoityIndex.OuterLeft] = new Vector3(Mathf.Cos(currentAngle) * m_currentVelocity.magnitude, Mathf.Sin(currentAngle) * m_currentVelocity.magnitude, 0);
        currentAngle = Mathf.Clamp(baseAngle + SharedCode.DegreesToRadians(9.0f), -SharedCode.DegreesToRadians(360.0f), SharedCode.DegreesToRadians(360.0f));
        // For the velocity (0.15, 0, 0), Right comes out near (0.148, 0.023, 0) and OuterRight
        // near (0.143, 0.046, 0).
        m_ShotVelocities[(int)ShotVelcoityIndex.Right] = new Vector3(Mathf.Cos(currentAngle) * m_currentVelocity.magnitude, Mathf.Sin(currentAngle) * m_currentVelocity.magnitude, 0);
        currentAngle = Mathf.Clamp(baseAngle + SharedCode.DegreesToRadians(18.0f), -SharedCode.DegreesToRadians(360.0f), SharedCode.DegreesToRadians(360.0f));
        m_ShotVelocities[(int)ShotVelcoityIndex.OuterRight] = new Vector3(Mathf.Cos(currentAngle) * m_currentVelocity.magnitude, Mathf.Sin(currentAngle) * m_currentVelocity.magnitude, 0);
    }
}
