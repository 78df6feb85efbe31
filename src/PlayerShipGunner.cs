/*
 * Aims a turret at enemy sprites. Each frame the turret keeps its target while the target is
 * active, not detonating, has entered the screen and lies inside the 3D screen bounds; it then
 * rotates about Z toward the target and enables its WeaponMount. Otherwise it drops the target,
 * disables the mount, eases back toward the forward angle and picks the nearest shootable
 * on-screen sprite as its new target. Gunners register in a two-slot static array, which
 * ActiveGunners counts, and mTrackingSpeedOffset scales every gunner's turn rate.
 */
using System;
using System.Linq;
using UnityEngine;

public class PlayerShipGunner : MonoBehaviour
{
    /// <summary>
    /// Fraction added to the base turn rate of all gunners: an offset of 0.5 gives 250 × 1.5 = 375.
    /// </summary>
    public static float mTrackingSpeedOffset = 0f;
    public WeaponMount              m_WeaponMount;
    public static PlayerShipGunner[] mPlayerShipGunners = new PlayerShipGunner[2];

    private Transform   m_LocalTransform;
    private float       m_TargetRotationSpeed = 250.0f;
    private float       m_ForardAngle = SharedCode.RadiansToDegrees(0f);

    [HideInInspector]
    public SpriteBase                   m_Target;
    [HideInInspector]
    public MeshRenderer[]               m_GunnerRenderers;

    void Awake()
    {
        m_GunnerRenderers = GetComponentsInChildren<MeshRenderer>();
        // The first gunner to wake lands in slot 0, and every later one overwrites slot 1, so a
        // third gunner replaces the second.
        if (mPlayerShipGunners[0] == null)
        {
            mPlayerShipGunners[0] = this;
        }
        else
        {
            mPlayerShipGunners[1] = this;
        }
    }

    public static int ActiveGunners
    {
        get
        {
            int totalGunners = 0;
            if (mPlayerShipGunners != null)
            {
                for (int i = 0; i < mPlayerShipGunners.Length; i++)
                {
                    if (mPlayerShipGunners[i] != null)
                    {
                        if (mPlayerShipGunners[i].gameObject.active)
                        {
                            totalGunners++;
                        }
                    }
                }
            }
            return totalGunners;
        }
    }
	void Start () 
    {
        m_LocalTransform = transform;
        m_WeaponMount.m_GunnerTransform = transform;
        m_Target = null;
	}
	
	void Update () 
    {
        float rotationSpeed = m_TargetRotationSpeed * (1f + mTrackingSpeedOffset);
        if (m_Target != null && m_Target.active && (m_Target.m_Detonating == false) && m_Target.m_HasEnteredScreen && CameraHelper.mScreenBounds3D.Contains(m_Target.m_Transform.position))
        {
            SharedCode.RotateZTowardsObject(m_LocalTransform, m_Target.m_Transform, rotationSpeed);
            if (m_WeaponMount.enabled == false)
                m_WeaponMount.enabled = true;
        }
        else
        {

            m_Target = null;
            if (m_WeaponMount.enabled)
                m_WeaponMount.enabled = false;
            //Returns it back to normal
            Vector3 eulerLocal = m_LocalTransform.eulerAngles;
            // Moves at most rotationSpeed × deltaTime degrees per frame toward the forward angle,
            // taking the shorter way round.
            eulerLocal.z = Mathf.MoveTowardsAngle(eulerLocal.z, m_ForardAngle, rotationSpeed * Time.deltaTime);
            m_LocalTransform.eulerAngles = eulerLocal;
            // A target found here is only turned toward from the next Update onward, because this
            // frame has already taken the return branch.
            FindClosestTarget();
        }
	}

    public void ToggleRenderers(bool enabled)
    {
        for (int i = 0; i < m_GunnerRenderers.Length; i++)
        {
            m_GunnerRenderers[i].enabled = enabled;
        }
    }
    private void FindClosestTarget()
    {
        // Runs only while no target is held.
        if (m_Target == null && SpriteBase.mAllSprites != null)
        {
            //Loop through all shootable enemies, and see which ones is closest
            float minDistance = 0;
            for (int i = 0, s = SpriteBase.mAllSprites.Length; i < s; i++)
            {
                if (SpriteBase.mAllSprites[i].m_HasEnteredScreen && SpriteBase.mAllSprites[i].m_IsShootableEnemy && SpriteBase.mAllSprites[i].active)
                {
                    // Distance is measured in the XY plane only, ignoring depth.
                    Vector2 localV2 = new Vector2(m_LocalTransform.position.x, m_LocalTransform.position.y);
                    Vector2 targetV2 = new Vector2(SpriteBase.mAllSprites[i].m_Transform.position.x, SpriteBase.mAllSprites[i].m_Transform.position.y);
                    float distance = Vector2.Distance(localV2, targetV2);
                    if (minDistance == 0 || (minDistance > 0 && distance < minDistance))
                    {
                        //Set the new min
                        minDistance = distance;
                        m_Target = SpriteBase.mAllSprites[i];
                    }
                }
            }
        }
    }
}
