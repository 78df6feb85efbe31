/*
 * Spawns a fixed formation of child EnemyShips. Awake records each child's local offset with z
 * flattened to zero. Spawn activates the group, gives every ship the group direction and respawns
 * it at its recorded offset, then moves the root, which carries the ships with it. Available, Kill
 * and ResetAll fan out over the same cached ships, and a group with no ships reports available.
 */
using UnityEngine;

public class EnemyShipGroup : MonoBehaviour {
    private EnemyShip[] m_ShipsInGroup;
    private Vector3[] m_ChildLocalPositions;
    public Vector3 m_Direction;
    private Transform m_Transform = null;
	void Awake () 
    {
        m_ShipsInGroup = GetComponentsInChildren<EnemyShip>();
        m_ChildLocalPositions = new Vector3[m_ShipsInGroup.Length];
        for (int i = 0; i < m_ChildLocalPositions.Length; i++)
        {
            m_ChildLocalPositions[i] = m_ShipsInGroup[i].transform.localPosition;
            m_ChildLocalPositions[i].z = 0f;
        }
        m_Transform = transform;
        
	}
    void Start()
    {

    }
    void Update()
    {

    }
    public void Spawn(Vector3 position)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < m_ShipsInGroup.Length; i++)
        {
            // Set before SpawnLocal because SpawnLocal reuses the ship's current direction.
            m_ShipsInGroup[i].m_ShipDirection = m_Direction;
            m_ShipsInGroup[i].SpawnLocal(m_ChildLocalPositions[i]);
        }

        m_Transform.position = position;
    }
    public bool Available
    {
        get
        {
            for (int i = 0; i < m_ShipsInGroup.Length; i++)
            {
                if (!m_ShipsInGroup[i].m_SpriteBase.m_Available)
                    return false;
            }
            return true;
        }
    }
    public void Kill()
    {
        for (int i = 0; i < m_ShipsInGroup.Length; i++)
        {
            m_ShipsInGroup[i].m_SpriteBase.Kill();
        }
    }
    public void ResetAll()
    {
        for (int i = 0; i < m_ShipsInGroup.Length; i++)
        {
            m_ShipsInGroup[i].ResetAll();
        }
    }
}
