/*
 * Acts as the plus or minus button of an AttributeLineBlockRow. It listens for clicks on a
 * Clickable3DObject in its children and forwards them to m_ParentRow, but only while its material
 * is an enabled one. It then plays the matching sound. The row calls Toggle to switch between
 * enabled and disabled materials, and Toggle also turns the AnimateScale effect on or off.
 */
using UnityEngine;

public class AttributeLineBlock_Button : MonoBehaviour
{
    public enum ButtonType
    {
        Add,
        Subtract,
    }


    public enum MaterialItem
    {
        Add,
        Subtract,
        AddDisabled,
        SubtractDisabled
    }


    public Material[] m_Materials;
    public MeshRenderer m_ForeGroundMesh;

    [HideInInspector]
    public Clickable3DObject m_Clickable3DObject;

    public delegate void OnPress_EventHandler( AttributeLineItem sender );
    public event OnPress_EventHandler IncrementItem;
    public event OnPress_EventHandler DecrementItem;


    public UnityEngine.AudioClip m_AudioClip_Increase;
    public UnityEngine.AudioClip m_AudioClip_Decrease;

    /// <summary>
    /// Set by the row right after instantiation; it decides which pair of materials Toggle uses.
    /// </summary>
    public ButtonType m_ButtonType; 
    /// <summary>
    /// The current material doubles as the click state: the disabled variants ignore clicks.
    /// </summary>
    MaterialItem m_MaterialIndex;

    [HideInInspector]
    public AttributeLineBlockRow m_ParentRow;

    AnimateScale m_AnimateScale;

    void Awake()
    {
        // Expects a Clickable3DObject and an AnimateScale somewhere in the button's children.
        m_Clickable3DObject = GetComponentInChildren<Clickable3DObject>();
        m_Clickable3DObject.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler( m_Clickable3DObject_OnMouseUp );

        m_AnimateScale = GetComponentInChildren<AnimateScale>();
    }//Awake()


    public void AudioClip_Increase()
    {
        // Plays only if a clip is assigned and sound is switched on, at the global sound volume.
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


    /// <summary>
    /// Clicks while disabled fall through the switch, so a disabled button neither changes points
    /// nor plays a sound.
    /// </summary>
    void m_Clickable3DObject_OnMouseUp( object sender, int fingerID )
    {
        switch ( m_MaterialIndex )
        {
            case MaterialItem.Add:
                m_ParentRow.AttributeLine_IncrementItem();
                AudioClip_Increase();
                break;
            case MaterialItem.Subtract:
                m_ParentRow.AttributeLine_DecrementItem();
                AudioClip_Decrease();
                break;
        }
    }//m_Clickable3DObject_OnMouseUp( sender )


    void Start()
    {
        // Start shows the enabled look, so a Toggle made before Start runs gets replaced.
        Toggle( true );
    }


    void Update()
    {
    }


    public void SetMaterial( MaterialItem index )
    {
        m_MaterialIndex = index;
        // The enum value is the index into m_Materials, so the materials must be listed in enum
        // order.
        m_ForeGroundMesh.sharedMaterial = m_Materials[ (int)m_MaterialIndex ];
    }//SetMaterial( index )



    public void Toggle(bool enabled)
    {
        m_AnimateScale.enabled = enabled;

        if ( enabled )
        {
            switch ( m_ButtonType )
            {
                case ButtonType.Add:
                    SetMaterial( MaterialItem.Add );
                    break;

                case ButtonType.Subtract:
                    SetMaterial( MaterialItem.Subtract );
                    break;
            }

        }
        else
        {
            switch ( m_ButtonType )
            {
                case ButtonType.Add:
                    SetMaterial( MaterialItem.AddDisabled );
                    break;

                case ButtonType.Subtract:
                    SetMaterial( MaterialItem.SubtractDisabled );
                    break;
            }

            // When disabled, the button also returns to its default scale, so it doesn't freeze
            // mid-animation.
            m_AnimateScale.ScaleToDefault();
        }

    }//Toggle( enabled )
}//AttributeLineBlock_Button
