/*
 * Keeps a fixed pool of enemy ships and places them in spawn groups inside the box of this
 * object's hidden mesh, which Start moves just past the right edge of the screen. Awake builds the
 * pool and measures the first ship; GetLaunchPosition needs those values. In Automatic mode,
 * Update compares scene time against a random interval and calls AutoSpawn. Callers can also use
 * the ManualSpawn overloads or ManualSpawnAroundScreen. Each unit takes the first available pooled
 * ship and is placed one offset step after the previous unit, and the start point is picked again
 * when a step leaves the mesh box.
 */
using System;
using UnityEngine;

public class EnemyManager : MonoBehaviour {

    public enum SpawnType
    {
        Automatic,
        Manual
    }

    /// <summary>
    /// Automatic spawns on a timer from Update; Manual spawns only when a caller asks.
    /// </summary>
    public SpawnType m_SpawnType = SpawnType.Manual;
    public EnemyShip m_EnemyShipPrefab;
    public int m_TotalEnemies;
    public int m_UnitsPerSpawn = 1;
    /// <summary>
    /// Unit i of a group gets a delay of i times this value, so with 0.5 the third unit waits 1.0.
    /// </summary>
    public float m_UnitSpawnGap;
    /// <summary>
    /// Step between units of one group; GetLaunchPosition may shrink its y on a local copy.
    /// </summary>
    public Vector2 m_UnitOffset;
    /// <summary>
    /// When set, each spawn call negates the stored offset, so successive groups run in opposite
    /// directions.
    /// </summary>
    public bool m_AlternateOffset;
    public float m_minSpawnTime = 1f;
    public float m_maxSpawnTime = 2f;
    /// <summary>
    /// Scene time of the most recent spawn; Update adds m_SpawnTime to it to find the next
    /// automatic spawn.
    /// </summary>
    float m_LastSpawn;
    MeshRenderer m_MeshRenderer;
    /// <summary>
    /// World box of the hidden mesh, used as the area where spawn groups start.
    /// </summary>
    Bounds m_MeshBounds;
    Transform m_Transform;
    float m_SpawnTime;
    Vector3 m_PrefabSize;
    /// <summary>
    /// Taken from the first pooled instance, from its collider or, failing that, from a child mesh
    /// renderer.
    /// </summary>
    Bounds m_prefabBounds;
    /// <summary>
    /// Stays zero if the first ship has no sprite base.
    /// </summary>
    int m_CalculatedPointsPerEnemy;

    public int CalculatedPointsPerEnemy
    {
        get{ return m_CalculatedPointsPerEnemy;}
    }

    EnemyShip[] m_EnemyShips;

    /// <summary>
    /// Creates m_TotalEnemies ships, measures only the first of them, and deactivates every one so
    /// that it waits in the pool.
    /// </summary>
    void Awake ()
    {
        m_MeshRenderer = GetComponent<MeshRenderer>();
        m_MeshBounds = m_MeshRenderer.bounds;
        // The mesh only marks the spawn area and is never drawn.
        m_MeshRenderer.enabled = false;
        m_Transform = transform;

        m_EnemyShips = new EnemyShip[m_TotalEnemies];
        for (int i = 0; i < m_TotalEnemies; i++)
        {
            m_EnemyShips[i] = (EnemyShip) Instantiate( m_EnemyShipPrefab );
            if ( i == 0 )
            {
                if ( m_EnemyShips [i].collider != null )
                {
                    m_prefabBounds = m_EnemyShips [i].collider.bounds;
                } else {
                    m_prefabBounds = m_EnemyShips [i].GetComponentInChildren<MeshRenderer>().bounds;
                }
                m_PrefabSize = m_prefabBounds.size;
                //	calc points per enemy
                if ( m_EnemyShips [i].m_SpriteBase != null )
                {
                    m_CalculatedPointsPerEnemy = m_EnemyShips [i].m_SpriteBase.m_Points;
                }
            }
            m_EnemyShips[i].gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Keeps y and z, sets x one unit past the right screen edge, and turns the renderer on only
    /// while the new bounds are read.
    /// </summary>
    public void AdjustOutsideScreen()
    {
        Vector3 newPos = m_Transform.position;
        newPos.x = CameraHelper.mScreenBounds3D.m_Right + 1;
        m_Transform.position = newPos;
        m_MeshRenderer.enabled = true;
        m_MeshBounds = m_MeshRenderer.bounds;
        m_MeshRenderer.enabled = false;
    }

    /// <summary>
    /// Order matters: the spawn box is moved before the timer and the ships are reset.
    /// </summary>
    void Start ()
    {
        AdjustOutsideScreen();
        ResetAutoSpawn();
        ResetAll();
    }

    /// <summary>
    /// Has no effect in Manual mode; otherwise it picks a fresh interval between the min and max
    /// spawn times.
    /// </summary>
    void ResetAutoSpawn()
    {
        if ( m_SpawnType == SpawnType.Automatic )
        {
            m_LastSpawn = LevelManager.mSceneInfo.m_Time;
            m_SpawnTime = UnityEngine.Random.Range( m_minSpawnTime, m_maxSpawnTime );
        }
    }

    /// <summary>
    /// Kills and resets every pooled ship, then restarts the automatic timer.
    /// </summary>
    public void ResetAll()
    {
        for ( int i = 0; i < m_EnemyShips.Length; i++ )
        {
            m_EnemyShips[i].m_SpriteBase.Kill();
            m_EnemyShips[i].ResetAll();
        }
        ResetAutoSpawn();
    }

    void Update ()
    {
        if ( PauseButton.mGamePaused )
        {
            return;
        }

        if ( m_SpawnType == SpawnType.Automatic )
        {
            // With a last spawn at 10 and an interval of 1.5, this fires once time passes 11.5;
            // the timer restarts even if AutoSpawn declines.
            if ( LevelManager.mSceneInfo.m_Time > m_SpawnTime + m_LastSpawn )
            {
                AutoSpawn();
                ResetAutoSpawn();
            }
        }
    }

    /// <summary>
    /// Picks a random point in the mesh box, or uses the transform position when there is no
    /// renderer. It then caps the group's height and moves the start so that the whole group stays
    /// on screen.
    /// </summary>
    Vector3 GetLaunchPosition( int unitsPerSpawn, ref Vector2 unitOffset)
    {
        Vector3 position = m_Transform.position;
        if ( m_MeshRenderer != null )
        {
            position = new Vector3( UnityEngine.Random.Range( m_MeshBounds.min.x, m_MeshBounds.max.x ),
                UnityEngine.Random.Range(m_MeshBounds.min.y, m_MeshBounds.max.y),
				UnityEngine.Random.Range(m_MeshBounds.min.z, m_MeshBounds.max.z) );
        }

        float totalVerticalSpace = Mathf.Abs(unitsPerSpawn * unitOffset.y );
        // A zero y offset counts as downward.
        bool isPositive = unitOffset.y > 0 ? true : false;

        // Example: screen height 10, prefab height 1, 5 units at offset 3 gives a span of 15,
        // which exceeds 8; the span is cut to 8 and the offset to 1.6, keeping the original sign.
        if ( totalVerticalSpace > (CameraHelper.mScreenBounds3D.m_Bounds.size.y - (m_PrefabSize.y * 2) ) )
        {
            totalVerticalSpace = CameraHelper.mScreenBounds3D.m_Bounds.size.y - (m_PrefabSize.y * 2 );
            unitOffset.y = totalVerticalSpace / unitsPerSpawn;
            if ( !isPositive )
            {
                unitOffset.y *= -1;
            }
        }

        //  ignore bounds adjustment if the enemy ignores screen bounds
        if ( m_EnemyShips[0].m_SpriteBase != null )
        {
            if ( !m_EnemyShips[0].m_SpriteBase.m_IgnoreScreenBounds )
            {
                if ( isPositive )
                {
                    // For an upward group, if the last unit would cross the top edge, the start is
                    // lowered by the span plus one prefab height.
                    if ( position.y + totalVerticalSpace + m_PrefabSize.y > CameraHelper.mScreenBounds3D.m_Top )
                    {
                        position.y = CameraHelper.mScreenBounds3D.m_Top - (totalVerticalSpace + m_PrefabSize.y);
                    }
                } else {
                    if ( position.y - Mathf.Abs(totalVerticalSpace) - m_PrefabSize.y < CameraHelper.mScreenBounds3D.m_Bottom )
                    {
                        // For a downward group, the start is raised above the bottom edge by the
                        // span plus one prefab height.
                        position.y = CameraHelper.mScreenBounds3D.m_Bottom + totalVerticalSpace + m_PrefabSize.y;
                    }
                }
            }
        }
        return position;
    }

    /// <summary>
    /// Random.Range with ints excludes 4, so it picks one of four sides and returns a random point
    /// along it, two prefab sizes outside the screen, with z of 0.
    /// </summary>
    Vector3 GetScreenBorderPosition()
    {
        Vector3 position = Vector3.zero;

        switch ( UnityEngine.Random.Range(0,4) )
        {
            case 0:
                position.x = UnityEngine.Random.Range( CameraHelper.mScreenBounds3D.m_Left, CameraHelper.mScreenBounds3D.m_Right );
                position.y = CameraHelper.mScreenBounds3D.m_Top + (m_prefabBounds.size.y*2);
                break;
            case 1:
                position.x = UnityEngine.Random.Range( CameraHelper.mScreenBounds3D.m_Left, CameraHelper.mScreenBounds3D.m_Right );
                position.y = CameraHelper.mScreenBounds3D.m_Bottom - (m_prefabBounds.size.y*2);
                break;
            case 2:
                position.y = UnityEngine.Random.Range( CameraHelper.mScreenBounds3D.m_Bottom, CameraHelper.mScreenBounds3D.m_Top);
                position.x = CameraHelper.mScreenBounds3D.m_Left - (m_prefabBounds.size.x * 2);
                break;
            case 3:
                position.y = UnityEngine.Random.Range( CameraHelper.mScreenBounds3D.m_Bottom, CameraHelper.mScreenBounds3D.m_Top);
                position.x = CameraHelper.mScreenBounds3D.m_Right + (m_prefabBounds.size.x * 2);
                break;
        }
        return position;
    }

    /// <summary>
    /// Checks only x and y against the mesh box, and returns true when there is no renderer.
    /// </summary>
    bool IsLaunchPositionInBounds( Vector3 position )
    {
        if ( m_MeshRenderer != null )
        {
            if ( position.x < m_MeshBounds.min.x || position.x > m_MeshBounds.max.x ||
                position.y < m_MeshBounds.min.y || position.y > m_MeshBounds.max.y )
            {
                return false;
            }
        }
        return true; 
    }
    /// <summary>
    /// Unlike the check above, this one needs a full prefab height of margin inside the mesh's y
    /// range.
    /// </summary>
    bool IsLaunchPositionInBoundsY( Vector3 position )
    {
        if ( m_MeshRenderer != null )
        {
            if ( position.y - m_PrefabSize.y < m_MeshBounds.min.y || position.y + m_PrefabSize.y > m_MeshBounds.max.y )
            {
                return false;
            }
        }
        return true; 
    }

    /// <summary>
    /// Spawns only when the timer has passed, the player is alive, the whole pool is idle and the
    /// mission is not complete.
    /// </summary>
    public void AutoSpawn()
    {
        if ( LevelManager.mSceneInfo.m_Time > m_SpawnTime + m_LastSpawn && PlayerShip.mSelf.m_IsAlive && AreAllShipsAvailable() && !LevelManager.mSelf.IsMissionComplete )
        {
            if (m_AlternateOffset)
            {
                // Negates the field itself, so the flip carries over to the next call.
                m_UnitOffset *= -1;
            }
            // Works on a copy so that GetLaunchPosition's shrinking never changes the configured
            // offset.
            Vector2 unitOffset = m_UnitOffset;
            Vector3 position = GetLaunchPosition(m_UnitsPerSpawn, ref unitOffset);

            for (int i = 0; i < m_UnitsPerSpawn; i++)
            {
                for (int j = 0; j < m_EnemyShips.Length; j++)
                {
                    // If no ship is available, this unit is skipped, but the position still
                    // advances.
                    if (m_EnemyShips[j].m_SpriteBase.m_Available)
                    {
                        m_EnemyShips[j].Spawn(position, i * m_UnitSpawnGap);
                        m_LastSpawn = LevelManager.mSceneInfo.m_Time;
                        break;
                    }
                }
                position.x += unitOffset.x;
                position.y += unitOffset.y;
                if (!IsLaunchPositionInBounds(position))
                {
                    // Starts again from a new random point, sized for the remaining units, a count
                    // that includes the unit just placed.
                    position = GetLaunchPosition(m_UnitsPerSpawn - i, ref unitOffset);
                }
            }
        }
    }

    /// <summary>
    /// Same placement as AutoSpawn, but with none of its timer, player or pool checks.
    /// </summary>
    public void ManualSpawn()
    {
        if ( m_AlternateOffset )
        {
            m_UnitOffset *= -1;
        }
        Vector2 unitOffset = m_UnitOffset;
        Vector3 position = GetLaunchPosition( m_UnitsPerSpawn, ref unitOffset );

        for ( int i = 0; i < m_UnitsPerSpawn; i++ )
        {
            for ( int j = 0; j < m_EnemyShips.Length; j++ )
            {
                if ( m_EnemyShips[j].m_SpriteBase.m_Available )
                {
                    m_EnemyShips[j].Spawn( position, i * m_UnitSpawnGap );
                    m_LastSpawn = LevelManager.mSceneInfo.m_Time;
                    break;
                }
            }
            position.x += unitOffset.x;
            position.y += unitOffset.y;
            if ( !IsLaunchPositionInBounds(position) )
            {
                position = GetLaunchPosition( m_UnitsPerSpawn - i, ref unitOffset );
            }
        }
    }

    /// <summary>
    /// Returns how many ships were placed, which is below unitsToSpawn when the pool runs out.
    /// </summary>
    public int ManualSpawn( int unitsToSpawn, float unitSpawnGap )
    {
        if ( m_AlternateOffset )
        {
            m_UnitOffset *= -1;
        }
        int unitsSpawned = 0;
        Vector2 unitOffset = m_UnitOffset;
        Vector3 position = GetLaunchPosition( unitsToSpawn, ref unitOffset );

        for ( int i = 0; i < unitsToSpawn; i++ )
        {
            for ( int j = 0; j < m_EnemyShips.Length; j++ )
            {
                if ( m_EnemyShips[j].m_SpriteBase.m_Available )
                {
                    m_EnemyShips[j].Spawn( position, i * unitSpawnGap );
                    m_LastSpawn = LevelManager.mSceneInfo.m_Time;
                    unitsSpawned++;
                    break;
                }
            }
            position.x += unitOffset.x;
            position.y += unitOffset.y;
            if ( !IsLaunchPositionInBounds(position) )
            {
                position = GetLaunchPosition( unitsToSpawn - i, ref unitOffset );
            }
        }
        return unitsSpawned;
    }

    /// <summary>
    /// Each unit gets its own random border point, so no offset or launch box is used.
    /// </summary>
    public int ManualSpawnAroundScreen( int unitsToSpawn, float unitSpawnGap )
    {
        int unitsSpawned = 0;

        for ( int i = 0; i < unitsToSpawn; i++ )
        {
            for ( int j = 0; j < m_EnemyShips.Length; j++ )
            {
                if ( m_EnemyShips[j].m_SpriteBase.m_Available )
                {
                    m_EnemyShips[j].Spawn( GetScreenBorderPosition(), i * unitSpawnGap );
                    m_LastSpawn = LevelManager.mSceneInfo.m_Time;
                    unitsSpawned++;
                    break;
                }
            }
        }
        return unitsSpawned;
    }

    /// <summary>
    /// Returns true for an empty pool.
    /// </summary>
    public bool AreAllShipsAvailable()
    {
        for ( int i = 0; i < m_EnemyShips.Length; i++ )
        {
            if ( !m_EnemyShips[i].m_SpriteBase.m_Available )
            {
                return false;
            }
        }
        return true;
    }


    void OnDisable()
    {
        CancelInvoke();
    }
}
