/*
 * Connects the options screen to SharedCode.GameOptions. Start sets each checkbox from the stored
 * options, then attaches handlers to the sound-on, damage-caption-on and horizontal-layout boxes
 * and the two volume scroll bars. It then positions the scroll bars at the stored volumes.
 * m_Initializing stays true until the end of Start, so scroll events raised while positioning only
 * update the labels. The options are saved whenever this component is disabled.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
	public static OptionsMenu mSelf;

    public Clickable3DCheckbox m_ItemLayout_Vertical;
    public Clickable3DCheckbox m_ItemLayout_Horizontal;
    public Clickable3DCheckbox m_Sound_On;
    public Clickable3DCheckbox m_Sound_Off;
    public Clickable3DCheckbox m_DamageCaption_On;
    public Clickable3DCheckbox m_DamageCaption_Off;
    public ScrollBar m_MusicVolume;
    public TextMesh m_MusicVolumeValue;
    public ScrollBar m_SoundVolume;
    public TextMesh m_SoundVolumeValue;
    
    /// <summary>
    /// While this is true, scroll handlers update labels but leave the stored volumes untouched.
    /// </summary>
    private bool m_Initializing = true;

	void Awake()
	{
		mSelf = this;
	}
     
    void OnDisable()
    {
        // Saving on disable persists changes whenever the menu is hidden or destroyed.
        SharedCode.GameOptions.Save();
    }
     
    void m_SoundVolume_OnScroll(ScrollBar sender, ScrollBarButton button, float scrollPercentage)
    { 
        if (m_Initializing == false)
            SharedCode.GameOptions.SoundVolume = Mathf.RoundToInt(scrollPercentage * 100) * .01f;

        m_SoundVolumeValue.text = Mathf.RoundToInt(scrollPercentage * 100).ToString();
    }

    void m_MusicVolume_OnScroll(ScrollBar sender, ScrollBarButton button, float scrollPercentage)
    {
        if (m_Initializing == false)
            SharedCode.GameOptions.MusicVolume = Mathf.RoundToInt(scrollPercentage * 100) * .01f;

        m_MusicVolumeValue.text = Mathf.RoundToInt(scrollPercentage * 100).ToString();
    }

    void m_Sound_On_OnCheckChanged(object sender, bool checkedState)
    {
        SharedCode.GameOptions.SoundOn = checkedState;
    }

    void m_DamageCaption_On_OnCheckChanged(object sender, bool checkedState)
    {
        SharedCode.GameOptions.ShowDamageCaptions = checkedState;
    }

    void m_ItemLayout_Horizontal_OnCheckChanged(object sender, bool checkedState)
    {
        // A checked horizontal box means vertical layout is off. The weapon buttons are
        // repositioned right away.
        SharedCode.GameOptions.VerticalLayout = !checkedState;
        WeaponButton.AssignPositions();
    }

	void Start()
	{
        //sound
        m_Sound_On.SetChecked(SharedCode.GameOptions.mSoundOn);
        // Checkboxes are set from the mSoundOn and mShowDamageCaptions fields, while the handlers
        // write the SoundOn and ShowDamageCaptions properties.
        m_Sound_Off.SetChecked(!SharedCode.GameOptions.mSoundOn);

        m_DamageCaption_On.SetChecked(SharedCode.GameOptions.mShowDamageCaptions);
        m_DamageCaption_Off.SetChecked(!SharedCode.GameOptions.mShowDamageCaptions);

        // Handlers are attached after the initial SetChecked calls, so any event those calls raise
        // reaches no handler here.
        m_Sound_On.OnCheckChanged += new Clickable3DCheckbox.OnCheckChanged_EventHandler(m_Sound_On_OnCheckChanged);
        m_DamageCaption_On.OnCheckChanged += new Clickable3DCheckbox.OnCheckChanged_EventHandler(m_DamageCaption_On_OnCheckChanged);

        m_ItemLayout_Horizontal.SetChecked(!SharedCode.GameOptions.mVerticalLayout);
        m_ItemLayout_Vertical.SetChecked(SharedCode.GameOptions.mVerticalLayout);
        
        m_ItemLayout_Horizontal.OnCheckChanged += new Clickable3DCheckbox.OnCheckChanged_EventHandler(m_ItemLayout_Horizontal_OnCheckChanged);

        m_MusicVolume.OnScroll += new ScrollBar.OnScroll_EventHandler(m_MusicVolume_OnScroll);
        m_SoundVolume.OnScroll += new ScrollBar.OnScroll_EventHandler(m_SoundVolume_OnScroll);

        m_MusicVolume.Initialize();
        // The stored volume, from 0 to 1, positions the bar. If this raises OnScroll, the handler
        // only updates the label, because m_Initializing is still true.
        m_MusicVolume.SetPositionForCount(SharedCode.GameOptions.MusicVolume, 1);
        
        m_SoundVolume.Initialize();
        m_SoundVolume.SetPositionForCount(SharedCode.GameOptions.SoundVolume, 1);

        m_Initializing = false; 
	}

	void Update()
	{

	}
}
