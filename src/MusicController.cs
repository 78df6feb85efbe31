/*
 * Plays background music and one-shot effects through a single persistent instance held in mSelf.
 * The static calls do nothing before an instance has awoken or while sound is off. Clips are
 * picked by using the enum value as an index into m_AudioClips and m_EffectClips. Fades run in
 * FixedUpdate as a small state machine capped at mInitialVolume, and a finished fade-out stops
 * playback and can start a queued next clip.
 */
using UnityEngine;
using static SharedCode;

[RequireComponent (typeof(AudioSource))]
public class MusicController : MonoBehaviour 
{
	public enum Clip
	{
		MissionComplete,
		IntroSong,
		StandardBattle,
		BossBattle,
		AsteroidSequence
	}
	
	public enum EffectClip
	{
		None,
		MenuButtonPress,
		MissionAnchorPress,
		AddInPurchaseComplete,
		AddInPurchaseFailed
	}
	
	public AudioClip[] m_AudioClips;
	public AudioClip[] m_EffectClips;
	
	public static MusicController mSelf;
	
	public enum State { None, FadingOut, FadingIn }
	private State m_State;
	private float m_FadeSpeed;

	private Clip? m_NextClip;

	private static float mInitialVolume = 0.25f;
	
	void Awake()
	{
		// The newest instance wins: an older one is destroyed along with its game object, and the
		// new one survives scene loads.
		if(mSelf != null && mSelf != this)
		{
			Destroy(mSelf.gameObject);
		}
		mSelf = this;
		DontDestroyOnLoad(mSelf.gameObject);

		Play(Clip.IntroSong, true);
	}

	public static void SetInitialVolume(float volume)
	{
		mInitialVolume = volume;

		if(mSelf != null)
		{
			// Only lowers a louder current volume; raising the limit leaves the volume where it
			// is.
			if(mSelf.audio.volume > mInitialVolume)
			{
				mSelf.audio.volume = mInitialVolume;
			}
		}
	}
	
	public static void PlayEffect(EffectClip clip, float volume)
	{
		PlayEffect(clip, volume, Vector3.zero);
	}
	
	public static void PlayEffect(EffectClip clip, float volume, Vector3 position)
	{
		if(mSelf != null)
		{
			if(clip != EffectClip.None)
			{
		        if (GameOptions.mSoundOn)
		        {
					// The volume is the caller's value scaled by the global sound volume.
					AudioSource.PlayClipAtPoint(mSelf.m_EffectClips[(int)clip], position, volume * GameOptions.SoundVolume);
				}
			}
		}
	}
	
	public static void Play(Clip clip, bool loop)
	{
		if(mSelf == null)
		{
			return;
		}
		
        if (!GameOptions.mSoundOn)
        {
            return;
        }

		
		// Change the music if there's another song ready
		if(mSelf.m_AudioClips.Length > (int)clip)
		{
			if(mSelf.audio != null)
			{
				if(mSelf.audio.isPlaying)
				{
					// Restarting the same clip is skipped, leaving its volume and loop setting
					// unchanged.
					if(mSelf.audio.clip == mSelf.m_AudioClips[(int)clip])
					{
						// the clip is already playing
						return;
					}
					else
					{
						// another clip is playing, so stop it!
						mSelf.audio.Stop();
					}
				}
			}
			
			switch(clip)
			{
				case Clip.IntroSong:
					// Play resets volume to the limit; StartFadeIn puts its start volume back
					// afterwards.
					mSelf.audio.volume = mInitialVolume;
					mSelf.audio.clip = mSelf.m_AudioClips[(int)clip];
					break;
					
				default:
					mSelf.audio.volume = mInitialVolume;
					mSelf.audio.clip = mSelf.m_AudioClips[(int)clip];
					break;
			}
			
			mSelf.audio.loop = loop;
			mSelf.audio.Play();
		}
	}
	
	/// <summary>
	/// Only clears looping, so the current clip plays to its end before stopping.
	/// </summary>
	public static void Stop()
	{
		if(mSelf != null)
		{
			if(mSelf.audio != null)
			{
				mSelf.audio.loop = false;
			}
		}
	}
	
	public static void StopImmediately()
	{
		if(mSelf != null)
		{
			if(mSelf.audio != null)
			{
				mSelf.audio.Stop();
			}
		}
	}
	
	// Only applies to MusicController instances that have awoken
	public static void StartFadeIn(Clip clip, float fadeSpeed)
	{
		if(mSelf == null)
		{
			return;
		}
		
        if (!GameOptions.mSoundOn)
        {
            return;
        }

		// A fade already in progress continues from the current volume instead of dropping to
		// silence.
		float startVolume = (mSelf.m_State == State.None) ? 0 : mSelf.audio.volume;
		mSelf.m_State = State.FadingIn;
		mSelf.m_FadeSpeed = fadeSpeed;
		
		Play(clip, true);
		mSelf.audio.volume = startVolume;
	}
	
	// Only applies to MusicController instances that have awoken
	public static void StartFadeOut(float fadeSpeed)
	{
		StartFadeOut(fadeSpeed, null);
	}
	
	public static void StartFadeOut(float fadeSpeed, Clip? nextClip)
	{
		if(mSelf == null)
		{
			return;
		}
		
        if (!GameOptions.mSoundOn)
        {
            return;
        }
		
		mSelf.m_NextClip = nextClip;
		
		// From a steady state the fade starts from the cap.
		if(mSelf.m_State == State.None)
		{
			mSelf.audio.volume = mInitialVolume;
		}
		mSelf.m_State = State.FadingOut;
		mSelf.m_FadeSpeed = fadeSpeed;
	}
	
	private void FixedUpdate()
	{
		switch(m_State)
		{
		case State.FadingIn:
			if(audio.volume < mInitialVolume)
			{
				// The lower clamp bound is the current volume, so a step never lowers it. Example:
				// with a cap of 0.25 and a speed of 0.5, a 0.02 second fixed step adds 0.01 per
				// tick and reaches the cap after 25 ticks, half a second.
				audio.volume = Mathf.Clamp(audio.volume + Time.deltaTime * m_FadeSpeed, audio.volume, mInitialVolume);
			}
			else
			{
				FadeEnded();
			}
			break;
		case State.FadingOut:
			if(audio.volume > 0)
			{
				audio.volume = Mathf.Clamp(audio.volume - Time.deltaTime * m_FadeSpeed, 0, mInitialVolume);
			}
			else
			{
				FadeEnded();
			}
			break;
		}
	}
	
	private void FadeEnded()
	{
		switch(m_State)
		{
		case State.FadingIn:
			break;
		case State.FadingOut:
			audio.Stop();
			audio.loop = false;
			
			// The clip queued by StartFadeOut is played looping, then the queue is cleared.
			if(mSelf.m_NextClip != null)
			{
				Play(mSelf.m_NextClip.Value, true);
			}
			
			mSelf.m_NextClip = null;
			break;
		}
		
		m_State = State.None;
	}
}
