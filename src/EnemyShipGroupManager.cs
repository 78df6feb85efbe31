/*
 * Pools formation groups. Awake instantiates m_TotalEnemies inactive copies of the group prefab
 * and reads the renderer bounds of the first copy. ManualSpawn spawns the first available group at
 * this object's position and records the scene time. With m_TotalEnemies at zero the pool is
 * empty, so ManualSpawn does nothing and AreAllShipsAvailable returns true.
 */
using UnityEngine;

public class EnemyShipGroupManager : MonoBehaviour {
    public EnemyShipGroup m_EnemyShipGroupPrefab;
    public int m_TotalEnemies = 0;
    private float m_LastSpawn = 0f;
    public SpawnType m_SpawnType = SpawnType.Manual;
    private Transform m_Transform = null;
    private float m_SpawnTime = 0f;
    private Vector3 m_PrefabExtents = Vector3.zero;
    private Bounds m_prefabBounds = new Bounds();
    public enum SpawnType
    {
        Automatic,
        Manual
    }
    private EnemyShipGroup[] m_EnemyShipGroups; 
	void Awake () 
    {
        m_Transform = transform;
        m_EnemyShipGroups = new EnemyShipGroup[m_TotalEnemies];
        for (int i = 0; i < m_TotalEnemies; i++)
        {
            m_EnemyShipGroups[i] = (EnemyShipGroup)Instantiate(m_EnemyShipGroupPrefab);
            if (i == 0)
            {
                m_prefabBounds = m_EnemyShipGroups[i].GetComponentInChildren<MeshRenderer>().bounds;
                m_PrefabExtents = m_prefabBounds.extents;
            }            
            m_EnemyShipGroups[i].gameObject.SetActive(false);
        }
	}
    public void ResetAll()
    {
        foreach (EnemyShipGroup e in m_EnemyShipGroups)
        {
            // Kill runs before ResetAll, so each ship is killed before its weapons and pending
            // invokes are reset.
            e.Kill();
            e.ResetAll();
        }
    }
    public void ManualSpawn()
    {
        foreach (EnemyShipGroup e in m_EnemyShipGroups)
        {
            if (e.Available)
            {
               // When no group is available nothing spawns and m_LastSpawn keeps its old value.
               e.Spawn(m_Transform.position);
               m_LastSpawn = LevelManager.mSceneInfo.m_Time;
               break;
               
            }
        }
    }
    public bool AreAllShipsAvailable()
    {
        for (int i = 0; i < m_EnemyShipGroups.Length; i++)
        {
            if (!m_EnemyShipGroups[i].Available)
                return false;
        }
        return true;
    }
    void OnDisable()
    {
        CancelInvoke();
    }
}
