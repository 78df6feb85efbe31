/*
 * Makes a checkbox that selects one of three weapon sets. Each instance registers in a shared
 * static array by its weapon set. Clicking an unchecked box stores its set as the player's current
 * weapon set, unchecks all three boxes, and checks itself.
 */
using UnityEngine;

[RequireComponent( typeof( Clickable3DObject ) )]
public class CheckBox : MonoBehaviour
{
    public Material m_MaterialUnchecked;
    public Material m_MaterialChecked;

    [HideInInspector]
    public bool m_Checked = false;
    public WeaponModWindow.WeaponSet m_WeaponSet;

    [HideInInspector]
    public Clickable3DObject m_Clickable3DObject;

    /// <summary>
    /// One slot per weapon set, indexed by the set's integer value and filled in Awake; the size of
    /// 3 limits the values m_WeaponSet can take.
    /// </summary>
    public static CheckBox[] mCheckBoxs = new CheckBox[3];

    void Awake()
    {
        mCheckBoxs[ (int)m_WeaponSet ] = this;
    }


    void Start()
    {
        m_Clickable3DObject = GetComponent<Clickable3DObject>();
        m_Clickable3DObject.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Clickable3DObject_OnMouseUp);
    }//Start()


    void m_Clickable3DObject_OnMouseUp( object sender, int fingerID )
    {
        // Clicking a box that is already checked does nothing, so one box stays selected.
        if ( !m_Checked )
        {
            LevelManager.mPlayerInfo.m_CurrentWeaponSet = m_WeaponSet;

            // Expects all three slots to hold a checkbox when a click happens.
            for ( int i = 0; i < mCheckBoxs.Length; ++i )
            {
                mCheckBoxs[ i ].SetChecked( false );
            }
            SetChecked( true );
        }
    }//m_Clickable3DObject_OnMouseUp( sender )


    /// <summary>
    /// Returns true if this weapon set has a positive modifier for any type in the Warhead
    /// category, checking types from Useable_Nuke up to LastEnum.
    /// </summary>
    bool ValidateWeaponSet()
    {
        for ( WeaponButton.WeaponType type = WeaponButton.WeaponType.Useable_Nuke; type < WeaponButton.WeaponType.LastEnum; ++type )
        {
            if ( WeaponModWindowItem.GetCategoryForType( type ) == WeaponModWindow.ModCategory.Warhead )
            {
                if ( LevelManager.mPlayerInfo.m_WeaponModifiers[ (int)m_WeaponSet, (int)type ] > 0 )
                {
                    return true;
                }
            }
        }
        return false;
    }//ValidateWeaponSet


    /// <summary>
    /// Swaps the renderer's shared material to match the checked state.
    /// </summary>
    public void SetChecked( bool bChecked )
    {
        m_Checked = bChecked;
        if ( m_Checked )
        {
            renderer.sharedMaterial = m_MaterialChecked;
        }
        else
        {
            renderer.sharedMaterial = m_MaterialUnchecked;
        }
    }//SetChecked( bChecked )


    void Update()
    {
    }
}//CheckBox
