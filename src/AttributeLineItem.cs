/*
 * Shows one clickable block of an AttributeLine. Its state is shown by enabling exactly the
 * foreground mesh whose index matches that state. A click raises IncrementItem when the block is
 * Available and DecrementItem when it is Temp, and then plays a sound. Clicks in any other state
 * are ignored.
 */
using UnityEngine;

public class AttributeLineItem : MonoBehaviour
{
    public enum MaterialItem
    {
        Empty,
        Available,
        Filled,
        Temp,
        Default
    }


    public Material[] m_Materials;
    /// <summary>
    /// One mesh per state, in enum order; SetMaterial shows only the one at the state's index.
    /// </summary>
    public MeshRenderer[] m_ForeGroundMeshes;

    [HideInInspector]
    public Clickable3DObject m_Clickable3DObject;

    public delegate void OnPress_EventHandler( AttributeLineItem sender );
    public event OnPress_EventHandler IncrementItem;
    public event OnPress_EventHandler DecrementItem;

    MaterialItem m_MaterialItem;
    AnimateScale m_AnimateScale;

    /// <summary>
    /// Used by AttributeLine to measure the spacing between blocks.
    /// </summary>
    public MeshRenderer m_Background;

    public UnityEngine.AudioClip m_AudioClip_Increase;
    public UnityEngine.AudioClip m_AudioClip_Decrease;

    void Awake()
    {
        m_Clickable3DObject = GetComponentInChildren<Clickable3DObject>();
        // The owning AttributeLine subscribes to both events in its own Awake, right after
        // instantiating this block.
        m_Clickable3DObject.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler( m_Clickable3DObject_OnMouseUp );
    }


    public void AudioClip_Increase()
    {
        if ( m_AudioClip_Increase != null && SharedCode.GameOptions.mSoundOn )
        {
            AudioSource.PlayClipAtPoint( m_AudioClip_Increase, Vector3.zero,
                SharedCode.GameOptions.SoundVolume );
        }
    }//AudioClip_Increase()


    public void AudioClip_Decrease()
    {
        if ( m_AudioClip_Decrease != null && SharedCode.GameOptions.mSoundOn )
        {
            AudioSource.PlayClipAtPoint( m_AudioClip_Decrease, Vector3.zero,
                SharedCode.GameOptions.SoundVolume );
        }
    }//AudioClip_Decrease()


    void m_Clickable3DObject_OnMouseUp( object sender, int fingerID )
    {

        // Only Available and Temp blocks react to clicks. Default, Filled and Empty blocks do
        // nothing.
        switch ( m_MaterialItem )
        {
            case MaterialItem.Available:
                IncrementItem( this );
                AudioClip_Increase();
                break;
            case MaterialItem.Temp:
                DecrementItem( this );
                AudioClip_Decrease();
                break;
        }

    }//m_Clickable3DObject_OnMouseUp( sender )



    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Any mesh whose index isn't the state's value is hidden, so an array shorter than the enum
    /// shows no mesh for the later states.
    /// </summary>
    public void SetMaterial( MaterialItem itemState )
    {
        m_MaterialItem = itemState;
        for ( int i = 0; i < m_ForeGroundMeshes.Length; ++i )
        {
            m_ForeGroundMeshes[ i ].enabled = !( i != (int)m_MaterialItem );
        }
    }//SetMaterial( index )
}//AttributeLineItem
