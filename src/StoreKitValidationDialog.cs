/*
 * Shows a purchase-validation dialog whose caption animates dots until a response arrives, or
 * until a 30-second timeout forces a failure message. Awake publishes the instance in the static
 * mSelf and OnDestroy clears it, so every static entry point does nothing to the dialog when no
 * instance exists. HandleValdationResponse parses the server reply, grants each listed purchase,
 * updates the caption, then hides the dialog after 1.5 seconds.
 */
using UnityEngine;
using System;

public class StoreKitValidationDialog : MonoBehaviour
{
	public static StoreKitValidationDialog mSelf;
	
	public TextMesh m_Caption;
	
	private string m_BaseMessage = "Validating Purchase...\nPlease Wait";
	
	private int m_Periods = 0;
	private float m_LastPeriod = 0;
	
	private bool m_FailedCalled = false;
	private bool m_ValidationEnded = false;
	
	void Awake()
	{
		mSelf = this;
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!m_ValidationEnded)
		{
			if (!m_FailedCalled)
			{
	            // Every half second m_Periods steps 0,1,2,3,0…, so the caption gains zero to three
	            // trailing dots.
	            if (m_LastPeriod + 0.5f < Time.time)
	            {
	                if (m_Periods < 3)
	                    m_Periods++;
	                else
	                    m_Periods = 0;
	                m_LastPeriod = Time.time;
	                
	                mSelf.m_Caption.text = m_BaseMessage;
	                for (int i = 0; i < m_Periods; i++)
	                {
	                    mSelf.m_Caption.text += ".";
	                }
	            }
			}
		}
	}
	
	void OnDestroy()
	{
		mSelf = null;
	}
	
	public static void Show()
	{
		if (mSelf != null)
		{
			mSelf.gameObject.SetActive(true);
	
			mSelf.m_Caption.text = mSelf.m_BaseMessage;
	
			mSelf.m_Periods = 0;
			// Starting the timer now delays the first dot by half a second.
			mSelf.m_LastPeriod = Time.time;
			
			mSelf.m_FailedCalled = false;
			mSelf.m_ValidationEnded = false;
			
			mSelf.m_Caption.renderer.material.color = Color.white;
			
			// The timeout is scheduled by method name, so renaming ForceFailed silently disables
			// it.
			mSelf.Invoke("ForceFailed", 30f);
		}
	}
	
	public static void StartValidation()
	{
		WebInterface.mSelf.StartValidateReceipts();
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	private void ShowFailed()
	{
		// Only an active dialog shows the failure text.
		if (gameObject.active)
		{	
			m_Caption.text = "Validation failed\nPlease contact support";
			
			m_Caption.renderer.material.color = Color.red;
		}
	}
	
	private void ForceFailed()
	{
		SharedCode.AddIns.LogEvent("StoreKitValidationDialog", "ForceFailed");
		
		// Setting this flag freezes the dot animation so it won't overwrite the failure text.
		m_FailedCalled = true;
		ShowFailed();
		
		Invoke("Hide", 1.50f);
	}
	
	public static void HandleValdationResponse(string response)
	{
		SharedCode.AddIns.LogEvent("StoreKitValidationDialog", "HandleValdationResponse = "+response);
		try
		{
			if (mSelf != null)
			{
				// Cancelling the timeout keeps ForceFailed from overwriting the real result.
				mSelf.CancelInvoke("ForceFailed");
				
				mSelf.m_ValidationEnded = true;
			}
			
			if (string.IsNullOrEmpty(response) || response == "failed")
			{
				if (mSelf != null)
				{
					mSelf.ShowFailed();
				}
			}
			else
			{
				string[] rlist = response.Split(new string[] { "|!|" }, StringSplitOptions.RemoveEmptyEntries);
					
				// For "a|1|x|!|b|2|y|!|S" the entries are "a|1|x", "b|2|y" and "S"; S must equal
				// CreateSerial("a|1|x|!|b|2|y").
				if (rlist.Length > 1 && rlist[rlist.Length-1] == SharedCode.CreateSerial(response.Substring(0, response.LastIndexOf("|!|"))))
				{
					for(int i = 0; i < rlist.Length-1; i++)
					{
						string[] r = rlist[i].Split(new char[] { '|' });
						
						// BuyPP needs a third field per entry; other methods accept two.
						switch (AppGlobal.mBillingMethod)
						{
						case AddInsOverlay.BillingMethod.BuyPP:
							AddInsTileWindow.HandlePurchase(r[0], SharedCode.ParseInt(r[1]), r[2]);
							AddInsOverlay.SavePendingConsumable(r[0], r[2]);
							break;
							
						default:
							AddInsTileWindow.HandlePurchase(r[0], SharedCode.ParseInt(r[1]), r.Length > 2 ? r[2] : string.Empty);
							break;
						}
					}
					
					if (mSelf != null)
					{
						mSelf.m_Caption.text = "Validation Complete!";
					}
				}
				else
				{
					if (mSelf != null)
					{
						mSelf.ShowFailed();
					}
				}
			}
			
			// Runs after both success and failure.
			HandleUnfullfilledConsumables();
		}
		catch (Exception e)
		{
			WebInterface.StartUploadError(e);
		}
		
		if (mSelf != null)
		{
			// Hiding is scheduled even when an exception was caught above.
			mSelf.Invoke("Hide", 1.50f);
		}
	}
	
	public static void HandleUnfullfilledConsumables()
	{
		try
		{
			SharedCode.AddIns.LogEvent("HandleUnfullfilledConsumables", "started");
		
			switch (AppGlobal.mBillingMethod)
			{
			case AddInsOverlay.BillingMethod.BuyPP:
				AddInsOverlay.mSelf.ValidatePendingConsumables();
				break;
			}
		}
		catch (Exception e)
		{
			// Errors here are only logged, so a failure never reaches the caller.
			SharedCode.AddIns.LogEvent("HandleUnfullfilledConsumables", "ex="+e.Message);
		}
	}
}
