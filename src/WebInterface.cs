/*
 * Posts form requests to the SharedCode.TELLEREN_Data endpoint for version checks, add-in logs,
 * purchases, save data, device linking, leaderboards and error reports. Each public Start method
 * launches a coroutine on the persistent singleton. That coroutine builds a WWWForm whose "act"
 * field names the request and appends the common device and build fields from
 * AppendStandardParams. It then waits for the response and hands the text to shared game state, to
 * a dialog, or to one of the events declared here. Callers must subscribe to those events before
 * starting the matching request, because each event is raised only once per response.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;

public class WebInterface : MonoBehaviour
{
	public delegate void UploadStatsComplete_EventHandler(string response);
	/// <summary>
	/// This event is raised with the raw response text after a leaderboard upload. It fires before
	/// the local stats are reset or saved.
	/// </summary>
	public event UploadStatsComplete_EventHandler UploadLeaderboardScoresComplete;
	
	/// <summary>
	/// This event receives the raw response text whether or not it is empty.
	/// </summary>
	public event GetMemberDevicesComplete_EventHandler OnGetMemberDevicesComplete;
	public delegate void GetMemberDevicesComplete_EventHandler(string response);
	
	/// <summary>
	/// This event is raised only when the response parses as true.
	/// </summary>
	public event OnRegisterDeviceComplete_EventHandler OnRegisterDeviceComplete;
	public delegate void OnRegisterDeviceComplete_EventHandler(string response);
	
	public event OnDownloadLeaderBoardComplete_EventHandler OnDownloadLeaderBoard;
	public delegate void OnDownloadLeaderBoardComplete_EventHandler(string response);
	
	public event OnCheckMemberDeviceIDComplete_EventHandler OnCheckMemberDeviceIDComplete;
	/// <summary>
	/// Subscribers get the response already parsed to an int.
	/// </summary>
	public delegate void OnCheckMemberDeviceIDComplete_EventHandler(int memberDeviceID);
	
    /// <summary>
    /// This is set in Awake. The static StartUploadError does nothing while it is null.
    /// </summary>
    public static WebInterface mSelf;
	
	void Awake ()
	{
		mSelf = this;

        // Keeping the object across scene loads lets requests that are already running finish
        // after a scene change, such as the fade in RestoreDevice.
        DontDestroyOnLoad(mSelf.gameObject);
	}
	
    /// <summary>
    /// The same timestamp string appears in both the hash key and the "timestamp" field. The key is
    /// the timestamp, device model and game ID joined by hyphens.
    /// </summary>
    public static void AppendStandardParams(ref WWWForm frm)
    {
        System.DateTime currentDateTime = System.DateTime.Now;
        
        string timestamp = currentDateTime.ToString("MM/dd/yyyy hh:mm:ss:ttt");
        
		AppendStandardParams(ref frm, timestamp + "-" + SystemInfo.deviceModel + "-" + SharedCode.mGameID, timestamp);
    }
    
	/// <summary>
	/// SaveSKTrans uses this overload to supply its own hash key, while the timestamp is still
	/// taken from the current time.
	/// </summary>
	void  AppendStandardParams  (ref WWWForm frm, string hashKey)
	{
        AppendStandardParams(ref frm, hashKey, DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss:ttt"));
    }
    
    /// <summary>
    /// Device model, OS, platform, version, device ID and hash are URL-escaped. The game ID,
    /// billing method, install ID, timestamp and the bool flags are added as they are, with bools
    /// written as "True" or "False".
    /// </summary>
    public static void  AppendStandardParams  (ref WWWForm frm, string hashKey, string timestamp)
	{
		frm.AddField("did", WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier));
        
        frm.AddField("gid", SharedCode.mGameID);
        
		//// This is being used to determine their platform.
		frm.AddField("dm", WWW.EscapeURL(SystemInfo.deviceModel));
		
		//// This is being used to determine their OS.
		frm.AddField("os", WWW.EscapeURL(SystemInfo.operatingSystem));
		
		//// This is being used to see what true platform they are using.
		frm.AddField("pf", WWW.EscapeURL(Application.platform.ToString()));
		
		//// This is being used to allow users to check for an update.
		frm.AddField("ver", WWW.EscapeURL(AppGlobal.mVersion));
		
		frm.AddField("bm", AppGlobal.mBillingMethod.ToString());
		
		// InstallID takes the value that CreateInstallID stores after its request succeeds.
		frm.AddField("installid", AppGlobal.InstallID.ToString());
        
        frm.AddField("timestamp", timestamp);
        
		frm.AddField("newhash", WWW.EscapeURL(SharedCode.CreateSerial(hashKey)));
		
		frm.AddField("isDebugBuild", Debug.isDebugBuild.ToString());
		
		frm.AddField("genuine", Application.genuine.ToString());
		
		frm.AddField("isPaidVersion", AppGlobal.mIsPaidVersion.ToString());
		
		frm.AddField("isHDVersion", AppGlobal.mIsHDVersion.ToString());		
	}
	
	public void StartDownloadAppVersion()
	{
		StartCoroutine(DownloadAppVersion());
	}
	
	IEnumerator DownloadAppVersion()
	{
		// Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
        frm.AddField("act", "GetAppVersion");
		AppendStandardParams(ref frm);
		
		WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;
		
		// An empty response leaves mMaxVersion unchanged.
		if (w.isDone && !string.IsNullOrEmpty(w.text))
		{
			AppGlobal.mMaxVersion = WWW.UnEscapeURL(w.text);
		}
	}
	
	public void StartUploadIABEvent(string data)
	{
		StartCoroutine(UploadIABEvent(data));
	}
	
	IEnumerator UploadIABEvent(string data)
	{
        WWWForm frm = new WWWForm();
        frm.AddField("act", "LogIABEvent");
		AppendStandardParams(ref frm);
        frm.AddField("data", WWW.EscapeURL(data));
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;

		// The local event log is cleared once the request finishes, without checking the response
		// text.
		SharedCode.AddIns.ClearEventLog();
	}
	
	public void StartUploadAddIns(string data, bool used)
	{
		StartCoroutine(UploadDataAddIns(data, used));
	}
	
	IEnumerator UploadDataAddIns(string data, bool used)
	{
		// Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
        frm.AddField("act", "SaveAddInsLog");
        frm.AddField("used", used.ToString());
		AppendStandardParams(ref frm);
		frm.AddField("data", WWW.EscapeURL(data));
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;
	}
	
	public void StartDownloadAddIns(bool forced)
	{
		StartCoroutine(DownloadAddIns(forced));
	}
	
	IEnumerator DownloadAddIns(bool forced)
	{
		// Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
        // The forced flag only selects the "_Forced" variant of the action name.
        frm.AddField("act", forced ? "GetAddInsLog_Forced" : "GetAddInsLog");
		AppendStandardParams(ref frm);
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;

        // A non-empty response is unescaped and then replaces the permanent add-in data.
        if (w.isDone && !string.IsNullOrEmpty(w.text))
        {
            DownloadAddInsComplete(WWW.UnEscapeURL(w.text));
        }
	}
	
	void DownloadAddInsComplete(string xml)
	{
		SharedCode.AddIns.Overwrite_Permanent(xml);
	}

	public void StartDownloadAddInsUsed(bool forced)
	{
		StartCoroutine(DownloadAddInsUsed(forced));
	}
	
	IEnumerator DownloadAddInsUsed(bool forced)
	{
		// Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
        frm.AddField("act", forced ? "GetAddInsLogUsed_Forced" : "GetAddInsLogUsed");
		AppendStandardParams(ref frm);
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;

        // This mirrors DownloadAddIns, but the result replaces the used add-in data.
        if (w.isDone && !string.IsNullOrEmpty(w.text))
        {
            DownloadAddInsUsedComplete(WWW.UnEscapeURL(w.text));
        }
	}
    
    void DownloadAddInsUsedComplete(string xml)
    {
		SharedCode.AddIns.Overwrite_Used(xml);
    }
    
	public void StartSaveSKTrans(string productID, string receipt, int quantity, bool resendingFailedTrans)
	{
		StartCoroutine(SaveSKTrans(productID, receipt, quantity, resendingFailedTrans));
	}
	
	IEnumerator SaveSKTrans(string productID, string receipt, int quantity, bool resendingFailedTrans)
	{
		// Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		
		// A billing method not listed here adds no "act" field at all.
		switch (AppGlobal.mBillingMethod)
		{
		case AddInsOverlay.BillingMethod.Android:
	        frm.AddField("act", "SaveADTrans");
			break;
		case AddInsOverlay.BillingMethod.Amazon:
	        frm.AddField("act", "SaveAZTrans");
			break;
		case AddInsOverlay.BillingMethod.StoreKit:
	        frm.AddField("act", "SaveSKTrans");
			break;
		case AddInsOverlay.BillingMethod.WindowsMetro:
	        frm.AddField("act", "SaveWMTrans");
			break;
		}
		
		// The hash key is the plain concatenation of the three values. For example, product "p",
		// receipt "r" and quantity 3 give "pr3".
		AppendStandardParams(ref frm, productID + receipt + quantity);
		
        frm.AddField("pid", WWW.EscapeURL(productID));
        
        frm.AddField("rc", WWW.EscapeURL(receipt));
        
        frm.AddField("qty", quantity);
        
		frm.AddField("uid", WWW.EscapeURL(AppGlobal.mAmazonUserID));
		
		// A new purchase either starts validation on success or stores the transaction locally. A
		// resend only removes the stored transaction when the response is true, and keeps it
		// otherwise.
		if (!resendingFailedTrans)
		{
			WWW w2 = new WWW (SharedCode.TELLEREN_Data, frm);
	        yield return w2;
			
	      	if (SharedCode.ParseBool(w2.text))
	      	{
	        	StoreKitValidationDialog.StartValidation();
	      	} else {
	        	AddInsOverlay.SaveTransaction(productID, receipt, quantity);
	      	}
		} else {
			WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
	        yield return w;
			
	      	if (SharedCode.ParseBool(w.text))
				AddInsOverlay.DeleteTransaction(productID, receipt, quantity);
		}
	}
	
	public void StartUploadSaveData(string data)
	{
		StartCoroutine(UploadSaveData(data));
	}
	
	IEnumerator UploadSaveData(string data)
	{
		int userAccountID = Profiles.GetUserID();
		
		// When the profile has no positive user ID, the ID falls back to the one held by
		// ScreenDeviceData.
		if (userAccountID <= 0)
			userAccountID = ScreenDeviceData.UserAccountID;
	
		// Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		frm.AddField("act", "SaveGameData");
		
		frm.AddField("uaid", userAccountID.ToString());
		
		AppendStandardParams(ref frm);
		
        frm.AddField("data", WWW.EscapeURL(data));
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;
	}
	
	public void StartCheckGameData(bool forced)
	{
		StartCoroutine(CheckGameData(forced));
	}
	
	IEnumerator CheckGameData(bool forced)
	{
        //Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		frm.AddField("act", "GetGameSaveData");
		
		// The forced flag is sent as "1" or "0".
		frm.AddField("forced", forced ? "1" : "0");
		
		AppendStandardParams(ref frm);

        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;

        // Any non-empty response replaces the local player save.
        if (!string.IsNullOrEmpty(w.text))
        {
            SharedCode.PlayerInfo.Overwrite(w.text);
        }
	}
    
    public void StartCreateGameDataClearQueue(int memberDeviceToClear)
    {
        StartCoroutine(CreateGameDataClearQueue(memberDeviceToClear));
    }
    
    IEnumerator CreateGameDataClearQueue(int memberDeviceToClear)
    {
        //Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		frm.AddField("act", "SaveDataClearQueue");
		
		frm.AddField("mdtc", memberDeviceToClear.ToString());
		
		AppendStandardParams(ref frm);
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;
    }
    
    public void StartCheckGameDataClearQueue()
    {
        StartCoroutine(CheckGameDataClearQueue());
    }
    
    IEnumerator CheckGameDataClearQueue()
    {
        //Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		frm.AddField("act", "CheckDataClearQueue");
		
		AppendStandardParams(ref frm);
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;

        // A positive queue ID is acknowledged to the server, and then the local player data is
        // cleared. A zero, negative or empty response changes nothing.
        if (!string.IsNullOrEmpty(w.text) && SharedCode.ParseInt(w.text) > 0)
        {
            WebInterface.mSelf.StartCompleteDataClearQueue(SharedCode.ParseInt(w.text));
            
            SharedCode.PlayerInfo.ClearData();
        }
    }
    
    public void StartCompleteDataClearQueue(int queueID)
    {
        StartCoroutine(CompleteDataClearQueue(queueID));
    }
    
    IEnumerator CompleteDataClearQueue(int queueID)
    {
        //Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		frm.AddField("act", "CompleteDataClearQueue");
		
		frm.AddField("qid", queueID.ToString());
		
		AppendStandardParams(ref frm);
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;
    }

	public void StartGetMemberDevices(int userAccountID)
	{
		StartCoroutine(GetMemberDevices(userAccountID));
	}
	
	IEnumerator GetMemberDevices(int userAccountID)
	{
        //Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		frm.AddField("act", "GetMemberDevices");
		
		frm.AddField("uid", userAccountID.ToString());
		
		AppendStandardParams(ref frm);

        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;
        
        // The event is raised even when the request returned no text.
        if (OnGetMemberDevicesComplete != null)
            OnGetMemberDevicesComplete(w.text);
	}
    
	public void StartRegisterDevice(int userAccountID)
	{
		StartCoroutine(RegisterDevice(userAccountID));
	}
	
	IEnumerator RegisterDevice(int userAccountID)
	{
        //Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		frm.AddField("act", "SaveMemberDevice");
		
		frm.AddField("uid", userAccountID.ToString());
		
		AppendStandardParams(ref frm);

        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;
		
        // Subscribers get the raw text, but only when that text parses as true.
        if (SharedCode.ParseBool(w.text) && OnRegisterDeviceComplete != null)
            OnRegisterDeviceComplete(w.text);
	}
	
	public void StartRestoreDevice(int memberDeviceID)
	{
		StartCoroutine(RestoreDevice(memberDeviceID));
	}
	
	/// <summary>
	/// Restores a linked device's progress from an XML reply whose root may contain GameSave,
	/// AddIns and AddIns_Used children. Each child that is present replaces the matching local
	/// data, and a missing child leaves that data alone. Afterwards add-ins are reloaded, a clear
	/// request is queued for the source device, and the screen fades to "Splash".
	/// </summary>
	IEnumerator RestoreDevice(int memberDeviceID)
	{
		//Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		frm.AddField("act", "RestoreMemberDevice");
		
		frm.AddField("mdid", memberDeviceID.ToString());
		
		AppendStandardParams(ref frm);

        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;

        if (!string.IsNullOrEmpty(w.text))
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // Setting the resolver to null stops the parser from fetching external DTDs or
                // entities named in the reply.
                doc.XmlResolver = null;
                doc.LoadXml(w.text);
                
                if (doc.DocumentElement.SelectSingleNode("GameSave") != null)
                    SharedCode.PlayerInfo.Overwrite(doc.DocumentElement.SelectSingleNode("GameSave").InnerXml);
                    
				if (doc.DocumentElement.SelectSingleNode("AddIns") != null)
					SharedCode.AddIns.Overwrite_Permanent(doc.DocumentElement.SelectSingleNode("AddIns").InnerXml);
                    
				if (doc.DocumentElement.SelectSingleNode("AddIns_Used") != null)
					SharedCode.AddIns.Overwrite_Used(doc.DocumentElement.SelectSingleNode("AddIns_Used").InnerXml);

				SharedCode.AddIns.Load (true);
                
				WebInterface.mSelf.StartCreateGameDataClearQueue(memberDeviceID);
                
                ScreenFade.mSelf.StartFadeOut("Splash", 1f, "Restore complete!");
            } catch (Exception ex) {
                if (Application.isEditor)
                    Debug.Log(ex.Message);
                
                if (ScreenDeviceData.mSelf != null)
                    ScreenDeviceData.mSelf.ShowFailedMessage("Failed to restore device.\nPlease contact support at www.DaldaTec.com.");
            }
        } else {
            if (ScreenDeviceData.mSelf != null)
                ScreenDeviceData.mSelf.ShowFailedMessage("Failed to restore device.\nPlease contact support at www.DaldaTec.com.");
        }
	}
    
    public void StartValidateReceipts()
    {
        StartCoroutine(ValidateReceipts());
    }
    
    IEnumerator ValidateReceipts()
    {
		//Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		switch (AppGlobal.mBillingMethod)
		{
		case AddInsOverlay.BillingMethod.Amazon:
		    frm.AddField("act", "ValidateAmazonReceipts");
			break;
		case AddInsOverlay.BillingMethod.StoreKit:
		    frm.AddField("act", "ValidateStoreKitReceipts");
			break;
		case AddInsOverlay.BillingMethod.Android:
		    frm.AddField("act", "ValidateAndroidReceipts");
			break;
		case AddInsOverlay.BillingMethod.WindowsMetro:
		    frm.AddField("act", "ValidateWindowsMetroReceipts");
			break;
		}
		
		AppendStandardParams(ref frm);
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;

        // The response is forwarded unchecked, so the dialog also has to handle empty text.
        StoreKitValidationDialog.HandleValdationResponse(w.text);
    }
    
    public void StartUploadLeaderboardScores()
    {
        // Without a positive user ID no request starts and no completion event fires.
        if (SharedCode.LeaderBoardStats.UserID > 0)
            StartCoroutine(UploadLeaderboardScoresData(SharedCode.LeaderBoardStats.UserID, SharedCode.LeaderBoardStats.Data));
    }
    
    IEnumerator UploadLeaderboardScoresData(int userID, string data)
    {
        //Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		frm.AddField("act", "US");
        frm.AddField("uid", userID);
        frm.AddField("data", data);

		AppendStandardParams(ref frm);
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;
		
        if (UploadLeaderboardScoresComplete != null)
            UploadLeaderboardScoresComplete(w.text);
        
        // A true reply discards the uploaded stats. Any other reply saves them to the current
        // profile. In both cases the saving message then fades.
        if (SharedCode.ParseBool(w.text))
		{
            SharedCode.LeaderBoardStats.ResetAll();
		} else {
            SharedCode.LeaderBoardStats.SaveToDisk(Profiles.mCurrentProfile);
		}

        SavingMessage.mSelf.BeginFadeOut();
    }
    
    public void StartDownloadLeaderBoard(int userAccountID)
    {
        StartCoroutine(DownloadLeaderBoard(userAccountID));
    }
    
    IEnumerator DownloadLeaderBoard(int userAccountID)
    {
        //Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		frm.AddField("act", "GetLB");
        frm.AddField("uid", userAccountID);

		AppendStandardParams(ref frm);
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;
        
        if (OnDownloadLeaderBoard != null)
            OnDownloadLeaderBoard(w.text);
    }
    
    public void StartCheckMemberDeviceID()
    {
        StartCoroutine(CheckMemberDeviceID());
    }
    
    IEnumerator CheckMemberDeviceID()
    {
        //Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		frm.AddField("act", "CheckMemberDeviceID");

		AppendStandardParams(ref frm);
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;
        
        // Subscribers always get a parsed number, even when the response text was empty.
        if (OnCheckMemberDeviceIDComplete != null)
            OnCheckMemberDeviceIDComplete(SharedCode.ParseInt(w.text));
    }
    
    public void StartCreateInstallID()
    {
        StartCoroutine(CreateInstallID());
    }
    
    IEnumerator CreateInstallID()
    {
        //Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		frm.AddField("act", "CreateInstallID");

		AppendStandardParams(ref frm);
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;

        // An empty reply keeps the current InstallID, so AppendStandardParams keeps sending it.
        if (!string.IsNullOrEmpty(w.text))
        {
            AppGlobal.InstallID = SharedCode.ParseInt(w.text);
        }
    }
	
	public void StartSaveDemoActivity(string strEvent)
	{
		StartCoroutine(SaveDemoActivity(strEvent));
	}
	
	IEnumerator SaveDemoActivity(string strEvent)
	{
        //Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		frm.AddField("act", "SaveDemoActivity");
		
		frm.AddField("event", WWW.EscapeURL(strEvent));
		
		AppendStandardParams(ref frm);
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;
	}
	
	public void StartCheckHacked()
	{
		StartCoroutine(CheckHacked());
	}
	
	IEnumerator CheckHacked()
	{
        //Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		frm.AddField("act", "IsHacked");
		
		AppendStandardParams(ref frm);
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;
		
		// A response that parses as true quits the application.
		if (SharedCode.ParseBool(w.text))
			Application.Quit();
	}
    
    public static void StartUploadError(Exception ex)
    {
		// The message is logged, then the exception is forwarded with an empty additional text.
		Debug.Log(ex.Message);
    
        StartUploadError(ex, string.Empty);
    }
    
    public static void StartUploadError(Exception ex, string additional)
    {
        if (mSelf != null)
            mSelf.StartCoroutine(mSelf.UploadError("Message=" + ex.Message + "\nStackTrace=" + ex.StackTrace + "\nAdditional=" + additional));
    }
    
    IEnumerator UploadError(string error)
    {
        //Create a form object to send extra data to the service
        WWWForm frm = new WWWForm();
		frm.AddField("act", "SaveGameError");
		
		frm.AddField("error", WWW.EscapeURL(error));

		AppendStandardParams(ref frm);
        
        WWW w = new WWW (SharedCode.TELLEREN_Data, frm);
        yield return w;
    }
}
