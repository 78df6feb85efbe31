/*
 * Runs the add-in purchase support dialog. Awake registers the static instance, wires the Close,
 * Contact and Restore buttons and shows the install ID; for Amazon, MoVend and WindowsMetro
 * billing it destroys the Restore button instead. Show activates the dialog, plays a sound and
 * picks caption text by billing method. Restore asks Google in-app billing for the add-in SKUs,
 * and Contact opens a support page with device and install identifiers.
 */
using UnityEngine;

public class AddInsSupportDialog : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before the dialog first wakes and after
	/// it is destroyed.
	/// </summary>
	public static AddInsSupportDialog mSelf;
	
	/// <summary>
	/// Running character count at which FormatCaption starts a new line.
	/// </summary>
	private const int limit = 35;
	
	public TextMesh		m_Caption;
	public TextMesh 	m_IIDText;
	public Clickable3DObject m_Button_Close;
	public Clickable3DObject m_Button_Restore;
	public Clickable3DObject m_Button_Contact;
	
		// Sounds
	public AudioClip m_OpenDialog;	
	public AudioClip m_CloseDialog;
	
	
	
	
	// Use this for initialization
	void Awake()
	{
		mSelf = this;
		
		m_Button_Close.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Close_OnMouseUp);
		m_Button_Contact.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Contact_OnMouseUp);
		
		m_IIDText.text = "IID: "+ AppGlobal.InstallID;
		
		
		switch(AppGlobal.mBillingMethod)
		{
			case AddInsOverlay.BillingMethod.Amazon:
			case AddInsOverlay.BillingMethod.MoVend:
			case AddInsOverlay.BillingMethod.WindowsMetro:
				// The button is removed at once and never wired, which matches the Show caption
				// for these methods, since it mentions only Contact.
				DestroyImmediate( m_Button_Restore.gameObject );
				break;
			default:
				m_Button_Restore.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Restore_OnMouseUp);
				break;
		}
	}
	
	
	void OnDestroy()
	{
		mSelf = null;
	}
	
	
	
	private void Audio_OpenDialog()
	{
			if(m_OpenDialog != null)
				if(SharedCode.GameOptions.mSoundOn)
					AudioSource.PlayClipAtPoint(m_OpenDialog, Vector3.zero, SharedCode.GameOptions.SoundVolume);
	}
	
	
	private void Audio_CloseDialog()
	{
			if(m_CloseDialog != null)
				if(SharedCode.GameOptions.mSoundOn)
					AudioSource.PlayClipAtPoint(m_CloseDialog, Vector3.zero, SharedCode.GameOptions.SoundVolume);
	}
	
	
	void m_Button_Contact_OnMouseUp(object sender, int fingerID)
	{
		//Open support page
		Application.OpenURL (SharedCode.TELLEREN_Support
		                     +"?did="+ WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier)
		                     +"&inid="+ AppGlobal.InstallID
		                     +"&sid="+ WWW.EscapeURL( SharedCode.CreateSerial( AppGlobal.InstallID +":"+ SharedCode.mGameID ) )
		                     +"&dif="+ WWW.EscapeURL(SystemInfo.operatingSystem)
		                     +"&gid="+ SharedCode.mGameID
		                     );
	}
	
	
	void m_Button_Restore_OnMouseUp(object sender, int fingerID)
	{
		EventCaption.mSelf.Show("Restore request sent!", Color.white);
		
		GoogleIAB.queryInventory( AddInsOverlay.AddInSkus );
		
		Audio_CloseDialog();
		Hide();
	}


	void m_Button_Close_OnMouseUp(object sender, int fingerID)
	{
		Audio_CloseDialog();
		Hide();
	}

	
	public void Hide()
	{
		// Deactivating does not destroy the object, so mSelf stays set while the dialog is hidden.
		gameObject.SetActive(false);
	}
	
	
	public void Show()
	{
		gameObject.SetActive(true);
		
		Audio_OpenDialog();
		
		switch(AppGlobal.mBillingMethod)
		{
			case AddInsOverlay.BillingMethod.Amazon:
			case AddInsOverlay.BillingMethod.MoVend:
			case AddInsOverlay.BillingMethod.WindowsMetro:
				m_Caption.text = "Click \"Contact\" to report problems purchasing add-ins.\nOnce your support request is reviewed your purchases can be\npushed to your device over the web.";
				break;
			default:
				m_Caption.text = "Click \"Restore\" for any of the following scenarios:\n- you were charged for an item but did not receive it.\n- the application was reinstalled on this device and your\n  permanent purchases were lost.\n- you purchased permanent items on a different device.\n\nClick \"Contact\" if the \"Restore\" does not resolve the issue or to\nreport an other problem. Once your support request is reviewed\nyour purchases can be pushed to your device over the web.";
				break;
		}
	}

	
	string FormatCaption(string caption)
	{
		string newCaption = string.Empty;
		string [] words = caption.Split(new string[]{" "}, System.StringSplitOptions.None);
		int charCount = 0;
		
		for(int i=0;i<words.Length;i++)
		{
			// Only word lengths are counted, not the separating spaces, so a line can run past 35
			// visible characters.
			charCount += words[i].Length;
			
			// For example, with 30 counted characters a 6-letter word makes 36, so a break is put
			// before it and the count resets to 0 without that word's length. A word that already
			// holds "\n" resets the count without an extra break.
			if(charCount >= limit || words[i].Contains("\n"))
			{
				charCount = 0;
				if(!words[i].Contains("\n"))
				{
					newCaption += "\n";
				}
			}
			
			newCaption += words[i]+ " ";
		}
		
		// Every word is followed by a space, so the result ends with a trailing space.
		return newCaption;
	}
	
	
	void Start()
	{
	}
	
	
	// Update is called once per frame
	void Update()
	{
	}
}
