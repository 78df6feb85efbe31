/*
 * Displays one block of an attribute row by choosing which material from an array its foreground
 * mesh shows.
 */
using UnityEngine;

public class AttributeLineBlock : MonoBehaviour
{
    public enum MaterialItem
    {
        Empty,
        Filled,
        Temp,
        Default
    }


    public Material[] m_Materials;
    public MeshRenderer m_ForeGroundMesh;

    MaterialItem m_MaterialItem;
    AnimateScale m_AnimateScale;

    void Awake()
    {
    }

    void Start()
    {
        SetMaterial( MaterialItem.Empty );
    }

    void Update()
    {
    }

    /// <summary>
    /// The enum value is used as the array index, so m_Materials must follow the enum order.
    /// </summary>
    public void SetMaterial( MaterialItem itemState )
    {
        m_MaterialItem = itemState;
        m_ForeGroundMesh.sharedMaterial = m_Materials[ (int)m_MaterialItem ];
    }//SetMaterial( index )
}//AttributeLineBlock
