/*
 * Drives an enemy turret that turns one Euler axis toward a target and fires its ProjectileManager
 * weapons once it is lined up. Awake caches the parent, scales the shot timing, turn speed and
 * projectile speed by difficulty, and hooks the sprite's spawn and detonate events so the turret
 * can reset or cancel its weapons. Update calls FindNextTarget while there is no usable target.
 * Otherwise, after the sprite has entered the screen, Update rotates the turret and calls
 * FirePrimaryWeapons, which gates bursts on scene time and runs or schedules FireOneShot.
 * LateUpdate pins a detached turret at its spawn offset from the parent. m_InvokedShotsPending is
 * incremented per queued shot and decremented inside FireOneShot.
 */
using UnityEngine;

public class EnemyTurretController : MonoBehaviour
{
    public enum TurnAxis
    {
        X,
        Y,
        Z
    }

    /// <summary>
    /// FireOneShot handles each value as follows: Aim shoots at the player ship, Forward shoots
    /// along the weapon's forward axis, Drop uses the weapon's own m_Velocity, the two Spread
    /// values call SpawnSpread, and ForwardAlternate fires one enabled weapon per call in rotation.
    /// </summary>
    public enum ProjectileAction
    {
        Aim,
        Forward,
        Drop,
        SpreadForward,
        ForwardAlternate,
        SpreadAimed
    }

    /// <summary>
    /// PlayerShip locks onto the player sprite's transform, while LayerName scans all sprites on
    /// each retarget.
    /// </summary>
    public enum TargetType
    {
        LayerName,
        PlayerShip,
    }

    public ProjectileAction m_ProjectileAction = ProjectileAction.Forward;
    public TargetType m_TargetType = TargetType.PlayerShip;
    public bool m_DetachFromParent = true;
    public ProjectileManager[] m_PrimaryWeapons;
    public float m_TargetRange = 10.0f;
    public string m_TargetLayer = null;

    public bool m_FireAutomatically = true;
    public float m_WeaponSpeed = 0.25f;
    /// <summary>
    /// Seconds between shots in one burst, because shot i is invoked after m_ShotGap * i. For
    /// example, 3 shots with a 0.2 gap fire at 0, 0.2 and 0.4 s, and a gap of 0 fires them all at
    /// once.
    /// </summary>
    public float m_ShotGap = 0;
    public float m_MaxAimDeviation = 0;
    public float m_SpreadAngle = 0;
    public int m_ShotsPerSpread = 0;
    public int m_ShotsPerBurst = 1;
    /// <summary>
    /// Minimum scene time between bursts; zero or less removes the gate.
    /// </summary>
    public float m_BurstDelay = 1;
    
    /// <summary>
    /// Scene time of the last burst, where 0 means no burst yet, so the first burst is never
    /// delayed.
    /// </summary>
    private float m_PrimaryWeaponLastBurst = 0;

    public float m_TurretRotationSpeed = 200;
    /// <summary>
    /// Firing is allowed only while the angular distance from CalculateDistanceToAngle is at most
    /// this value.
    /// </summary>
    public float m_TurretFireRangeAngle = 15.0f;
    
    public TurnAxis m_TurnAxis = TurnAxis.Z;
    
    /// <summary>
    /// Index into m_PrimaryWeapons of the weapon that fires next in ForwardAlternate mode.
    /// </summary>
    private int m_CurrentAlternateIndex = 0;
    private Transform m_Transform;
    private Transform m_Parent;
    /// <summary>
    /// World-space offset from the parent, taken in Awake and reapplied every LateUpdate.
    /// </summary>
    private Vector3 m_ParentOffset;
    private int m_InvokedShotsPending = 0;

    /// <summary>
    /// Local pose under the parent, restored on each spawn before the turret is detached again.
    /// </summary>
    private Vector3 m_InitialPosition;
    private Quaternion m_InitialRotation;

    public SpriteBase m_SpriteBase;

    public Transform m_Target;

    private void Awake() {
        m_Transform = transform;
        m_Parent = m_Transform.parent;
        // m_Parent is dereferenced here, so the turret needs a parent when Awake runs.
        m_ParentOffset = m_Transform.position - m_Parent.position;

        m_InitialPosition = m_Transform.localPosition;
        m_InitialRotation = m_Transform.localRotation;

        m_ShotGap = EnemyShip.OffsetWeaponDelaysforDifficulty(m_ShotGap);
        m_BurstDelay = EnemyShip.OffsetWeaponDelaysforDifficulty(m_BurstDelay);

        // Turn speed grows by 25% per unit of difficulty multiplier, so 200 with a multiplier of 2
        // becomes 200 + 200 * 0.25 * 2 = 300.
        m_TurretRotationSpeed += m_TurretRotationSpeed * 0.25f * MissionSpawnManager.DifficultyMultiplier;

        // Projectile speed grows by 10% per unit, so 0.25 with a multiplier of 2 becomes 0.25 +
        // 0.25 * 0.2 = 0.3.
        m_WeaponSpeed += m_WeaponSpeed * (MissionSpawnManager.DifficultyMultiplier * 0.1f);

        // An empty inspector list falls back to every ProjectileManager found on this object and
        // its children.
        if (m_PrimaryWeapons == null || m_PrimaryWeapons.Length == 0) {
            m_PrimaryWeapons = GetComponentsInChildren<ProjectileManager>();
        }

        if (m_SpriteBase == null) {
            m_SpriteBase = GetComponent<SpriteBase>();
        }

        // Without a SpriteBase, the spawn and detonate handlers are never attached.
        if (m_SpriteBase != null) {
            m_SpriteBase.OnSpriteDetonate += new SpriteBase.OnSpriteDetonate_EventHandler(m_SpriteBase_OnSpriteDetonate);
            m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(m_SpriteBase_OnSpriteSpawn);
        }
    }

    // Use this for initialization
    void Start () {
    }

    /// <summary>
    /// Clears the burst time, alternate index and pending count so a reused turret starts fresh.
    /// </summary>
    void m_SpriteBase_OnSpriteSpawn(SpriteBase sender) {
        m_PrimaryWeaponLastBurst = 0;
        m_CurrentAlternateIndex = 0;
        m_InvokedShotsPending = 0;

        // The turret is briefly reparented so the stored local pose is applied relative to the
        // parent's current transform, then it is detached, which keeps that world pose.
        if (m_DetachFromParent && m_Parent != null) {
            m_Transform.parent = m_Parent;
            m_Transform.localPosition = m_InitialPosition;
            m_Transform.localRotation = m_InitialRotation;
            m_Transform.parent = null;
        }

        if (m_PrimaryWeapons != null) {
            for (int i = 0; i < m_PrimaryWeapons.Length; i++) {
                m_PrimaryWeapons[i].ResetAutoSpawn();
            }
        }
    }

    /// <summary>
    /// On detonation, the weapons' pending triggers are cancelled.
    /// </summary>
    void m_SpriteBase_OnSpriteDetonate(SpriteBase sender) {
        if (m_PrimaryWeapons != null) {
            for (int i = 0; i < m_PrimaryWeapons.Length; i++) {
                m_PrimaryWeapons[i].CancelTriggers();
            }
        }
    }

    public int InvokedShotsPending {
        get { return m_InvokedShotsPending; }
    }

    /// <summary>
    /// This resets the weapons and alternate index, but leaves the burst time and pending count
    /// unchanged.
    /// </summary>
    public void ResetAll() {
        if (m_PrimaryWeapons != null) {
            for (int i = 0; i < m_PrimaryWeapons.Length; i++) {
                m_PrimaryWeapons[i].ResetAll();
            }
        }

        m_CurrentAlternateIndex = 0;
    }

    float GetDistanceFromTarget(Transform target) {
        return Vector2.Distance(new Vector2(m_SpriteBase.m_Transform.position.x, m_SpriteBase.m_Transform.position.y), new Vector2(target.position.x, target.position.y));
    }

    void FindNextTarget() {
        int spriteCount = 0;

        switch (m_TargetType) {
            case TargetType.PlayerShip: {
                // An existing target is kept, and the player is assigned only when no target is
                // set.
                if (m_Target == null && PlayerShip.mSelf != null) {
                    m_Target = PlayerShip.mSelf.m_SpriteBase.m_Transform;
                }
            } break;

            case TargetType.LayerName: {
                // The target is cleared, then the last matching sprite in mAllSprites wins; if
                // nothing matches, it stays null and Update retries next frame.
                if (m_Target != null) {
                    m_Target = null;
                }

                spriteCount = SpriteBase.mAllSprites.Length;

                for (int i = 0; i < spriteCount; i++) {
                    if (SpriteBase.mAllSprites[i].m_HasEnteredScreen) {
                        if ((m_TargetLayer == string.Empty || SpriteBase.mAllSprites[i].m_LayerName == m_TargetLayer) && SpriteBase.mAllSprites[i].active) {
                            m_Target = SpriteBase.mAllSprites[i].m_Transform;
                        }
                    }
                }
            } break;
        }
    }
		
	// Update is called once per frame
	void Update () {
        // A frame spent retargeting does no rotation or firing.
        if (m_Target == null || (m_TargetType == TargetType.LayerName && !m_Target.gameObject.active)) {
            FindNextTarget();
        } else if (m_SpriteBase.m_HasEnteredScreen) {
            Vector3 angles = m_Transform.eulerAngles;
            float deltaAngle = 0;
            float targetAngle = 0;

            // Only the selected Euler axis changes. CalculateAngleToTarget returns that axis's new
            // angle and outputs deltaAngle, and both feed the alignment check below.
            switch (m_TurnAxis) {
                case TurnAxis.X: {
                    targetAngle = SharedCode.CalculateAngleToTarget(m_Transform.position, angles.x, m_Target.position, m_TurretRotationSpeed, Time.deltaTime, out deltaAngle);
                    angles.x = targetAngle;
                } break;

                case TurnAxis.Y: {
                    targetAngle = SharedCode.CalculateAngleToTarget(m_Transform.position, angles.y, m_Target.position, m_TurretRotationSpeed, Time.deltaTime, out deltaAngle);
                    angles.y = targetAngle;
                } break;

                case TurnAxis.Z: {
                    targetAngle = SharedCode.CalculateAngleToTarget(m_Transform.position, angles.z, m_Target.position, m_TurretRotationSpeed, Time.deltaTime, out deltaAngle);
                    angles.z = targetAngle;
                } break;
            }

            m_Transform.eulerAngles = angles;

            float distToAngle = SharedCode.CalculateDistanceToAngle(deltaAngle, targetAngle);

            // FirePrimaryWeapons still applies its own burst timing, range and screen checks.
            if (m_FireAutomatically && distToAngle <= m_TurretFireRangeAngle) {
                if (m_PrimaryWeapons != null) {
                    FirePrimaryWeapons();
                }
            }
        }
	}

    /// <summary>
    /// Runs after Update, so the turret follows the parent's position at a fixed offset without
    /// inheriting its rotation.
    /// </summary>
    void LateUpdate() {
        if (m_DetachFromParent) {
            m_Transform.position = m_Parent.position + m_ParentOffset;
        }
    }

    /// <summary>
    /// This method is public, so it can be called directly when m_FireAutomatically is off.
    /// </summary>
    public void FirePrimaryWeapons() {
        bool fire = false;

        // A burst is allowed when there is no delay, no previous burst, or the delay has passed.
        // For example, a last burst at 10 with a 1.5 delay fires again once scene time exceeds
        // 11.5.
        if (m_BurstDelay > 0) {
            if (m_PrimaryWeaponLastBurst > 0) {
                if (m_PrimaryWeaponLastBurst + m_BurstDelay < LevelManager.mSceneInfo.m_Time) {
                    fire = true;
                }
            } else {
                fire = true;
            }
        } else {
            fire = true;
        }

        if (fire && IsPlayerInRange && m_SpriteBase.IsInScreenBounds) {
            if (m_BurstDelay > 0) {
                // The burst time is recorded only when a delay is in use.
                m_PrimaryWeaponLastBurst = LevelManager.mSceneInfo.m_Time;

                for (int i = 0; i < m_ShotsPerBurst; i++) {
                    m_InvokedShotsPending++;

                    if (m_ShotGap > 0) {
                        // For shot 0 the delay is zero, but it still goes through Invoke by name;
                        // OnDisable cancels any queued calls.
                        Invoke("FireOneShot", m_ShotGap * i);
                    } else {
                        FireOneShot();
                    }
                }
            } else {
                // With no burst delay, every call fires a full burst.
                for (int i = 0; i < m_ShotsPerBurst; i++) {
                    m_InvokedShotsPending++;

                    if (m_ShotGap > 0) {
                        Invoke("FireOneShot", m_ShotGap * i);
                    } else {
                        FireOneShot();
                    }
                }
            }
        }
    }

    /// <summary>
    /// A range of 0 disables the check. Otherwise the 2D distance to the player ship, not m_Target,
    /// must be within range.
    /// </summary>
    bool IsPlayerInRange {
        get {
            return (m_TargetRange == 0 || (PlayerShip.mSelf != null && SharedCode.CalculateDistance2D(PlayerShip.mSelf.m_Transform.position, m_Transform.position) <= m_TargetRange));
        }
    }

    public void FireOneShot() {
        if (m_PrimaryWeapons != null) {
            if (m_ProjectileAction == ProjectileAction.ForwardAlternate) {
                // Skips disabled weapons, taking at most Length steps, so if all are disabled the
                // index ends where it started.
                for (int n = 0; n < m_PrimaryWeapons.Length && !m_PrimaryWeapons[m_CurrentAlternateIndex].enabled; n++) {
                    m_CurrentAlternateIndex = (m_CurrentAlternateIndex + 1) % m_PrimaryWeapons.Length;
                }
            }
            for (int i = 0; i < m_PrimaryWeapons.Length; i++) {
                if (m_PrimaryWeapons[i].enabled) {
                    switch (m_ProjectileAction) {
                        case ProjectileAction.Aim: {
                            if (PlayerShip.mSelf != null && PlayerShip.mSelf.transform != null) {
                                if (m_MaxAimDeviation > 0) {
                                    // With a deviation limit, ManualSpawnAimed receives the player
                                    // and weapon positions plus the weapon's current facing angle.
                                    // Without one, the shot goes straight along the weapon's
                                    // forward axis.
                                    m_PrimaryWeapons[i].ManualSpawnAimed(PlayerShip.mSelf.transform.position, m_PrimaryWeapons[i].m_Transform.position, m_WeaponSpeed, SharedCode.CalculateAngleFromVelocity3D(m_PrimaryWeapons[i].m_Transform.forward), m_MaxAimDeviation);
                                } else {
                                    m_PrimaryWeapons[i].ManualSpawn(m_PrimaryWeapons[i].m_Transform.forward.normalized * m_WeaponSpeed, m_PrimaryWeapons[i].m_Transform.position);
                                }
                            }

                            m_InvokedShotsPending--;
                        } break;

                        case ProjectileAction.Forward: {
                            m_PrimaryWeapons[i].ManualSpawn(m_PrimaryWeapons[i].m_Transform.forward * m_WeaponSpeed, m_PrimaryWeapons[i].m_Transform.position);

                            m_InvokedShotsPending--;
                        } break;

                        case ProjectileAction.Drop: {
                            // Uses the weapon's configured velocity scaled by speed, whatever the
                            // turret's orientation.
                            m_PrimaryWeapons[i].ManualSpawn(m_PrimaryWeapons[i].m_Velocity * m_WeaponSpeed, m_PrimaryWeapons[i].m_Transform.position);

                            m_InvokedShotsPending--;
                        } break;

                        case ProjectileAction.SpreadForward: {
                            m_PrimaryWeapons[i].SpawnSpread(m_PrimaryWeapons[i].m_Transform.forward.normalized * m_WeaponSpeed, m_SpreadAngle, m_ShotsPerSpread, m_PrimaryWeapons[i].m_Transform.position);

                            m_InvokedShotsPending--;
                        } break;

                        case ProjectileAction.SpreadAimed: {
                            if (PlayerShip.mSelf != null) {
                                // The spread is centred on the normalized direction from the
                                // weapon to the player.
                                m_PrimaryWeapons[i].SpawnSpread((PlayerShip.mSelf.transform.position - m_PrimaryWeapons[i].m_Transform.position).normalized * m_WeaponSpeed, m_SpreadAngle, m_ShotsPerSpread, m_PrimaryWeapons[i].m_Transform.position);
                            }
                            
                            m_InvokedShotsPending--;
                        } break;

                        case ProjectileAction.ForwardAlternate: {
                            // Only the weapon at the current index fires; the index then advances,
                            // wrapping to 0, and the return limits each call to one shot.
                            if (m_CurrentAlternateIndex == i) {
                                m_PrimaryWeapons[i].ManualSpawn(m_PrimaryWeapons[i].m_Transform.forward.normalized * m_WeaponSpeed, m_PrimaryWeapons[i].m_Transform.position);

                                if (m_CurrentAlternateIndex < m_PrimaryWeapons.Length - 1) {
                                    m_CurrentAlternateIndex++;
                                } else {
                                    m_CurrentAlternateIndex = 0;
                                }

                                m_InvokedShotsPending--;
                                return;
                            }
                        } break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stops queued invokes on the weapons and this turret's scheduled FireOneShot calls; the
    /// pending count is reset on the next spawn.
    /// </summary>
    private void OnDisable() {
        if (m_PrimaryWeapons != null) {
            for (int i = 0; i < m_PrimaryWeapons.Length; i++) {
                if (m_PrimaryWeapons[i] != null) {
                    m_PrimaryWeapons[i].CancelInvoke();
                }
            }
        }

        CancelInvoke();
    }
}
