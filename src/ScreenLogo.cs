using UnityEngine;

public class ScreenLogo : MonoBehaviour
{
	// Use this for initialization
	void Awake()
	{
		// Quality defaults to Simple when no level has been saved yet.
		QualitySettings.currentLevel = (QualityLevel)PlayerPrefs.GetInt("QualityLevel", (int)QualityLevel.Simple);
		
		SharedCode.GameOptions.Load();
	}
	
	void Start()
	{
		// The logo is shown for 2 seconds before the fade starts.
		Invoke("StartFadeOut", 2.0f);
        AppGlobal.InitInstallID();
        // A save restored onto another device is cleared here (queued by that device's restore).
        // The newest version's number (shown beside this one) is asked for here too.
        if (WebInterface.mSelf != null)
        {
            WebInterface.mSelf.StartCheckGameDataClearQueue();
            WebInterface.mSelf.StartDownloadAppVersion();
        }
	}
	
	void StartFadeOut()
	{
		// An existing checkpoint backup skips the splash and goes straight to GlobalMission.
		if(SharedCode.CheckPoint.BackupExists)
		{
			ScreenFade.mSelf.StartFadeOut("GlobalMission", 3.0f);
		}
		else
		{
			ScreenFade.mSelf.StartFadeOut("Splash", 3.0f);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
