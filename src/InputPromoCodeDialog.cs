using UnityEngine;

/// <summary>
/// Text box for a promo code. An empty code is refused; a code is sent to the server with the
/// add-in event log (act LogIABEvent), and the server's
/// copy of the purchased add-ins is downloaded again, which brings any add-in it granted.
/// </summary>
public class InputPromoCodeDialog : MonoBehaviour
{
	public static InputPromoCodeDialog mSelf;
	
	public TextMesh m_Caption;
	public Clickable3DObject m_CodeButton;
	public InputField m_CodeField;
	public Clickable3DObject m_Button_OK;
	public Clickable3DObject m_Button_Cancel;
	
	private string m_DefaultCaption = "Enter your promo code";
	
	void Awake()
	{
		mSelf = this;
		
		m_CodeButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_CodeButton_OnMouseUp);
		m_Button_OK.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_OK_OnMouseUp);
		m_Button_Cancel.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Cancel_OnMouseUp);
		m_CodeField.InputComplete += new InputField.InputComplete_EventHandler(m_CodeField_InputComplete);
	}
	
	void OnDestroy()
	{
		mSelf = null;
	}
	
	public void Show(object source)
	{
		gameObject.SetActive(true);
		
		m_Caption.text = m_DefaultCaption;
		m_Caption.renderer.material.color = Color.white;
		m_CodeField.Show(ref m_CodeButton.m_Text);
	}
	
	public void Hide()
	{
		m_CodeField.Hide();
		gameObject.SetActive(false);
	}
	
	void m_CodeField_InputComplete(InputField sender, string text)
	{
		m_CodeButton.m_Text.text = text;
	}
	
	void m_CodeButton_OnMouseUp(object sender, int fingerID)
	{
		m_CodeField.Show(ref m_CodeButton.m_Text);
	}
	
	void m_Button_Cancel_OnMouseUp(object sender, int fingerID)
	{
		Hide();
	}
	
	void m_Button_OK_OnMouseUp(object sender, int fingerID)
	{
		string vCode = m_CodeField.m_Value.Trim();
		
		if (string.IsNullOrEmpty(vCode))
		{
			m_Caption.text = "Please enter a promo code";
			m_Caption.renderer.material.color = Color.red;
			m_CodeField.Show(ref m_CodeButton.m_Text);
			return;
		}
		
		SharedCode.AddIns.LogEvent("PromoCode", vCode);
		
		if (WebInterface.mSelf != null)
		{
			WebInterface.mSelf.StartUploadIABEvent(SharedCode.AddIns.GetEventLog());
			WebInterface.mSelf.StartDownloadAddIns(SharedCode.AddIns.DataExists);
		}
		
		if (EventCaption.mSelf != null)
			EventCaption.mSelf.Show("Promo code sent!", Color.white);
		
		Hide();
	}
}
