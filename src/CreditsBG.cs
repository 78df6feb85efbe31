/*
 * Runs the credits screen. After the screen fade-in completes, Update turns on each TextMeshFade
 * caption in turn and starts its fade-out at that caption's own speed. It waits the gap set for
 * that caption before showing the next one. When all captions have shown and the last gap has
 * passed, it fades out to MissionMap; the back button starts the same fade early. A caption hides
 * itself when its fade-out completes.
 */
using System;
using UnityEngine;

public class CreditsBG : MonoBehaviour
{
	public static CreditsBG mSelf;
	public Color m_HeadingColor = Color.blue;
	public Clickable3DObject m_Back;
	public TextMesh m_Copyright;
	
	public TextMesh m_Version;
	
	public TextMeshFade[] m_TextMeshFades;
	
	/// <summary>
	/// Read by the same index as m_TextMeshFades, so each array needs at least as many entries.
	/// </summary>
	public float[] m_SpawnGaps;
	public float[] m_FadeSpeeds;
	
	private float m_LastCaptionSpawned;
	private float m_spawnGap;
	private int m_CaptionIndex;
	
	private bool m_EnableSpawning;
	
	private bool m_FadeOutStarted;
	
	void OnDestory()
	{
		mSelf = null;
	}

	void Awake()
	{
		mSelf = this;
		m_Back.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Back_OnMouseUp);
		
		for(int i = 0; i < m_TextMeshFades.Length; i++)
		{
			m_TextMeshFades[i].gameObject.SetActive(false);
			m_TextMeshFades[i].OnFadeComplete+=CreditsBG_OnFadeComplete;
		}
		
		m_Version.text = "v " + AppGlobal.mVersion;
	}
	
	void mSelf_OnFadeComplete(ScreenFade.FadeState fadeState)
	{
		if(fadeState == ScreenFade.FadeState.FadeIn)
		{
			m_EnableSpawning = true;
		}
	}
	
	void CreditsBG_OnFadeComplete (TextMeshFade sender, TextMeshFade.FadeState fadeState){
		
		if(fadeState == TextMeshFade.FadeState.FadeOut)
		{
			sender.gameObject.SetActive(false);
		}
	}
	
	void SpawnNextCaption()
	{
		// Nothing spawns while a screen fade is running or once leaving has begun.
		if(ScreenFade.mSelf.CurrentState != ScreenFade.FadeState.None || m_FadeOutStarted)
		{
			return;	
		}
		if(m_EnableSpawning && m_CaptionIndex < m_TextMeshFades.Length && m_LastCaptionSpawned + m_spawnGap < Time.time)
		{
			m_TextMeshFades[m_CaptionIndex].gameObject.SetActive(true);
			m_TextMeshFades[m_CaptionIndex].StartFadeOut(m_FadeSpeeds[m_CaptionIndex]);
			// The gap after caption i comes from m_SpawnGaps[i]. With gaps {2, 3}, caption 0 shows
			// at once, caption 1 two seconds later, and the exit fade starts three seconds after
			// that.
			m_spawnGap = m_SpawnGaps[m_CaptionIndex];
			m_CaptionIndex++;
			m_LastCaptionSpawned = Time.time;
		}
		else if(m_CaptionIndex >= m_TextMeshFades.Length && m_LastCaptionSpawned + m_spawnGap < Time.time)
		{
			ScreenFade.mSelf.StartFadeOut("MissionMap",3f);
			m_FadeOutStarted = true;
		}
	}
	
	void Start()
	{
		m_FadeOutStarted = false;
		ScreenFade.mSelf.OnFadeComplete += new ScreenFade.OnFadeComplete_EventHandler(mSelf_OnFadeComplete);
		m_Copyright.text = "Copyright © 2011" + (DateTime.Today.Year > 2011 ? "-" + DateTime.Today.Year + " " : " ") + "RaldaDex Games, all rights reserved.";
	}

	void m_Back_OnMouseUp(object sender, int TouchID)
	{
		// Disabling the button keeps later clicks from starting the fade again.
		m_Back.enabled = false;
		ScreenFade.mSelf.StartFadeOut("MissionMap",3f);
	}
	void Update()
	{
		SpawnNextCaption();
	}
}
