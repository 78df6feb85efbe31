using UnityEngine;

/// <summary>
/// Shows the splash for 2 seconds, then fades out to the profile screen.
/// </summary>
public class ScreenSplash : MonoBehaviour
{
	void Start()
	{
		Invoke("StartFadeOut", 2.0f);
	}
	
	void StartFadeOut()
	{
		ScreenFade.mSelf.StartFadeOut("Profiles", 3.0f);
	}
    
}
