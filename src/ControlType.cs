/*
 * Drives the controls options panel: choosing a control style, setting ship move speed, inverting
 * forward tilt and setting the tilt center. Awake loads the stored options and control settings
 * before the checkbox reads them, and wires the handlers. Style buttons are told apart by their
 * caption text, so those captions must match the strings in the press handler and in
 * GetCaptionForStyle. Calibration toggles on one press and stores the current roll angle on the
 * next press, or when the panel is disabled.
 */
using UnityEngine;
using System;
using static SharedCode;
using System.Linq;

public class ControlType : MonoBehaviour 
{
	public static float mMaxMoveSpeed = 7.0f;
	public static float mDefaultMoveSpeed = 4.5f;
	
	/// <summary>
	/// Wrap width for FormatCaption, counted in word characters, not counting spaces.
	/// </summary>
	const int limit = 60;
	
	public TextMesh m_DescriptionText;
	
	public ScrollBar m_SensitivityScrollbar;
	public TextMesh m_SensitivityText;
	
	public HoldableButton[] m_MainButtons;
	
	public TextMesh m_Orientation_Text;
	public TextMesh m_OrientationCaption_Text;
	public HoldableButton m_Calibrate;
	
	public Clickable3DCheckbox m_InvertForwardCheckbox;


	public static ControlType mSelf;
	
	bool m_Calibrating = false;

	void Awake()
	{
		mSelf = this;
		
		GameOptions.Load();
		
		PlayerShip.LoadControlSettings();
		
		m_InvertForwardCheckbox.SetChecked( GameOptions.mInvertForward );
		m_InvertForwardCheckbox.OnCheckChanged += new Clickable3DCheckbox.OnCheckChanged_EventHandler(m_InvertForwardCheckbox_OnCheckChanged);
		
		m_SensitivityScrollbar.OnScroll += new ScrollBar.OnScroll_EventHandler(m_SensitivityScrollbar_OnScroll);
		
		for (int i = 0;i<m_MainButtons.Length;i++)
		{
			m_MainButtons[i].OnMousePressed += new HoldableButton.OnMousePressed_EventHandler(ControlType_OnMousePressed);
		}
		
		m_Calibrate.OnMousePressed += new HoldableButton.OnMousePressed_EventHandler(m_Calibrate_OnMousePressed);
	}
	
	void m_InvertForwardCheckbox_OnCheckChanged ( object sender , bool checkedState )
	{
		GameOptions.mInvertForward = checkedState;
		GameOptions.Save();
	}
	
	void m_Calibrate_OnMousePressed(HoldableButton sender)
	{
		// The first press starts calibration, with Update showing the live angle; the second press
		// stores it.
		m_Calibrating = !m_Calibrating;
		
		sender.SetState( m_Calibrating );
		
		SetCalibrationButtonCaption();
		
		if (m_Calibrating == false)
		{
			EndCalibration();
		}
	}
	
	
	private void EndCalibration()
	{
		GameOptions.mTiltAngle = CurrentAngle;
		
		GameOptions.Save();
		
		// Shown relative to 90 degrees and rounded to a whole number, so a stored roll of 100
		// reads "Tilt Center: 10".
		m_Orientation_Text.text = "Tilt Center: " + (GameOptions.mTiltAngle - 90).ToString( "n0" );
		
		m_Calibrating = false;
		
		m_Calibrate.SetState( m_Calibrating );
		
		SetCalibrationButtonCaption();
	}

	private void SetCalibrationButtonCaption()
	{
		m_Calibrate.m_TextMesh.text = m_Calibrating ? "Apply" : "Calibrate";
	}
	
	private float CurrentAngle
	{
		get
		{
			return SharedCode.GetRollDegreesForInputAcceleration( Input.acceleration );
		}
	}
	
	void OnDisable()
	{
		if (m_Calibrating)
		{
			EndCalibration();
		}	
	}
	
	void m_SensitivityScrollbar_OnScroll ( ScrollBar sender , ScrollBarButton button , float scrollPercentage )
	{
		// Speed is the scroll fraction times the maximum, kept between 0.01 and 7. Example:
		// halfway gives 3.5, which the caption shows as 35.
		PlayerShip.SetMoveSpeed( Mathf.Clamp( ControlType.mMaxMoveSpeed * scrollPercentage, 0.01f, ControlType.mMaxMoveSpeed ) );
		
		SetMoveSpeedCaption();
	}
	// Use this for initialization
	void Start ()
	{
		m_SensitivityScrollbar.Initialize();
		// Sets the scrollbar position from the saved speed so it matches the caption.
		m_SensitivityScrollbar.SetPositionForCount( PlayerShip.mUserSetMoveSpeed, ControlType.mMaxMoveSpeed );
		SetMoveSpeedCaption();
		
		m_Orientation_Text.text = "Tilt Center: " + (GameOptions.mTiltAngle - 90).ToString( "n0" );
	}
	
	void SetMoveSpeedCaption()
	{
		m_SensitivityText.text = "Movement speed: " + (int)(PlayerShip.mUserSetMoveSpeed * 10);
	}

	
	void ControlType_OnMousePressed ( HoldableButton sender )
	{
		for (int i = 0;i<m_MainButtons.Length;i++)
		{
			// Radio behavior: only the pressed button is set on.
			m_MainButtons[i].SetState( sender.Equals( m_MainButtons[i] ) );
		}
		
		string description = string.Empty;
		
		
		bool supportsAccel = SystemInfo.supportsAccelerometer;
		// Tilt options appear only for the Tilt button and only when the device has an
		// accelerometer.
		m_InvertForwardCheckbox.gameObject.SetActive( sender.m_TextMesh.text == "Tilt" && supportsAccel );
		m_Calibrate.gameObject.SetActive( sender.m_TextMesh.text == "Tilt" && supportsAccel );
		m_Orientation_Text.gameObject.SetActive( sender.m_TextMesh.text == "Tilt" && supportsAccel );
		m_OrientationCaption_Text.gameObject.SetActive( sender.m_TextMesh.text == "Tilt" && supportsAccel );
		
		// Reset to white each time; red is set only for Tilt on a device with no accelerometer.
		m_DescriptionText.renderer.material.color = Color.white;
		
		switch (sender.m_TextMesh.text)
		{
		case "Touch": PlayerShip.SetControlStyle( PlayerShip.ControlStyle.Touch);
			description = "Touch provides the most precise control over the ship.\n\nThe player ship will always fly slightly to the right of the players finger.";
			break;
		case "Swipe": PlayerShip.SetControlStyle( PlayerShip.ControlStyle.Swipe);
			description = "Swipe provides flexibilty on location of your finger relative to the ship.\n\nThe player ship will always fly at an offset from where you first touched the screen.";
			break;
		case "Stick": PlayerShip.SetControlStyle( PlayerShip.ControlStyle.Thumbstick);
			description = "The thumbstick is the most challenging but may be beneficial when using a tablet.";
			break;
		case "Tilt":
			PlayerShip.SetControlStyle( PlayerShip.ControlStyle.Accelerometer);
			if (supportsAccel == true)
			{
				description = "Tilt uses the devices accelerometer to move the ship.\n\nWeapons will automatically fire at all times while using this control type.";
			}
			else
			{
				m_DescriptionText.renderer.material.color = Color.red;
				description = "Tilt is not supported on this device.\n\nAcceleometer hardware is required for this control type.";
			}
		break;
		}
		
		m_DescriptionText.text = FormatCaption( description );
	}
	
	string FormatCaption( string caption )
	{
		string final = string.Empty;
		
		// Wraps by adding word lengths. Once the sum reaches limit, a line break goes in before
		// that word and the count restarts at zero. Example: ten-letter words break before the
		// sixth word. A word that already holds a line break restarts the count and gets no extra
		// break. Every word, including the last, is followed by a space.
		string[] frags = caption.Split( new string[]{" "}, StringSplitOptions.None );
		
		int currentlength = 0;
		
		for (int i = 0;i<frags.Length;i++)
		{
			currentlength += frags[i].Length;
			if (currentlength >= limit || frags[i].Contains( "\n" ))
			{
				currentlength = 0;
				if (frags[i].Contains( "\n" ) == false)
				{
					final += "\n";
				}
			}
			final +=  (frags[i] + " ");
		}
		
		return final;
	}		
	
	public void Show()
	{
		for (int i = 0;i<m_MainButtons.Length;i++)
		{
			// Presses the button whose caption matches the current style so its description and
			// Tilt options are set up; a style captioned "Undefined" matches no button.
			if(m_MainButtons[i].m_TextMesh.text == GetCaptionForStyle( PlayerShip.mControlStyle ))
			{
	    		ControlType_OnMousePressed( m_MainButtons[i] );
				break;
			}
		}
	}

	string GetCaptionForStyle( PlayerShip.ControlStyle style )
	{
		switch (style)
		{
		case PlayerShip.ControlStyle.Accelerometer:	return "Tilt";
		case PlayerShip.ControlStyle.Swipe:			return "Swipe";
		case PlayerShip.ControlStyle.Thumbstick:	return "Stick";
		case PlayerShip.ControlStyle.Touch:			return "Touch";
		default:									return "Undefined";
		}	
	}	
	
	// Update is called once per frame
	void Update ()
	{
		if (m_Calibrating)
		{
			m_Orientation_Text.text = "Current Angle: " + (CurrentAngle - 90).ToString( "n0" );
		}
	}
}
