/*
 * Plays a fixed run of captions one after another once the screen fade-in has finished, then shows
 * the difficulty message. Awake builds a pool of ten AnimatedText instances and fills the caption
 * list. Start subscribes to the fade event that sets m_started. From then on, Update calls
 * LaunchNext each time the five-second timer runs out.
 */
using UnityEngine;

public class AnimatedTextManager : MonoBehaviour 
{
	public AnimatedText m_Prefab;
	
	private AnimatedText[] m_AnimatedTexts;
	
	private float m_NextLaunch;
	
	private int m_CaptionIndex;
	
	private string[] m_Captions;
	
	private bool m_started;
	
	void Awake()
	{
		// Ten pooled instances. Kill hides each one, so LaunchNext can tell which are idle by
		// their inactive GameObject.
		m_AnimatedTexts = new AnimatedText[10];
		for(int i = 0; i < m_AnimatedTexts.Length; i++)
		{
			m_AnimatedTexts[i] = (AnimatedText)Instantiate(m_Prefab);
			m_AnimatedTexts[i].Kill();
		}
		CreateCaptions();	

	}
	
	void mSelf_OnFadeComplete(ScreenFade.FadeState fadeState)
	{
		if(fadeState == ScreenFade.FadeState.FadeIn)
		{
			m_started = true;
		}
	}

	void CreateCaptions()
	{
		m_Captions = new string[8];
		
		m_Captions[0] ="Celestial\nAssault";
		m_Captions[1] ="Created and Developed\nBy\nAlex Rowan";
		m_Captions[2] ="Music Composed\nBy\nSam Porter";
		m_Captions[3] ="3D Content\nLicensed Through\nwww.3DRT.com";
		m_Captions[4] ="Sound Effects\nLicensed Through\nwww.soundsnap.com";
		m_Captions[5] ="Thanks to my\nfriends and family\nfor their support\nand encouragement";
		m_Captions[6] ="Special thanks to\nJamie Rowan\nfor putting up\nme through yet\nanother game";
		m_Captions[7] ="And thanks to\nyou for playing\nCelestial!";
	}
	
	void Start () 
	{
		ScreenFade.mSelf.OnFadeComplete += new ScreenFade.OnFadeComplete_EventHandler(mSelf_OnFadeComplete);
	}
	
	void Update () 
	{
		// m_NextLaunch starts at zero, so the first caption launches on the first frame after the
		// fade-in.
		if(m_started == true && m_NextLaunch < Time.time)
		{
			LaunchNext();
		}
	}
	
	void LaunchNext()
	{
		if(m_CaptionIndex < m_Captions.Length)
		{
			for(int i = 0; i < m_AnimatedTexts.Length; i++)
			{
				// If all ten instances are active, nothing launches and the index does not move,
				// so the launch is tried again next frame.
				if(m_AnimatedTexts[i].gameObject.active == false)
				{
					m_AnimatedTexts[i].Launch(m_Captions[m_CaptionIndex]);
					m_NextLaunch = 5f + Time.time;
					m_CaptionIndex++;
					break;
				}
			}
		}
		else
		{
			// Clearing m_started stops Update from calling LaunchNext again, so the message is
			// shown only once.
			if(AdvanceDifficultyMessage.mSelf.gameObject.active == false)
			{
				m_started = false;
				AdvanceDifficultyMessage.mSelf.Show();
			}
		}
	}
}
