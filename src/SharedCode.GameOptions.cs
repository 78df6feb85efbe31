using UnityEngine;

public static partial class SharedCode
{
	/// <summary>
	/// The player's options, kept in PlayerPrefs. Sound, captions, layout and volumes are for the whole
	/// install; the tilt centre and invert-forward are per profile, like the control style PlayerShip
	/// saves.
	/// </summary>
	public static class GameOptions
	{
		public static bool mSoundOn = true;
		public static bool mShowDamageCaptions = true;
		public static bool mVerticalLayout = false;
		public static float mSoundVolume = 1.0f;
		public static float mMusicVolume = 0.25f;

		/// <summary>
		/// Calibrated device roll (GetRollDegreesForInputAcceleration) that means "no vertical move";
		/// 90 is the device lying flat.
		/// </summary>
		public static float mTiltAngle = 90f;
		public static bool mInvertForward = false;

		public static bool SoundOn
		{
			get { return mSoundOn; }
			set
			{
				mSoundOn = value;
				// MusicController only checks the option when a clip starts, so switching off stops
				// what is playing.
				if (!value)
					MusicController.StopImmediately();
			}
		}

		public static bool ShowDamageCaptions
		{
			get { return mShowDamageCaptions; }
			set { mShowDamageCaptions = value; }
		}

		public static bool VerticalLayout
		{
			get { return mVerticalLayout; }
			set { mVerticalLayout = value; }
		}

		public static float SoundVolume
		{
			get { return mSoundVolume; }
			set { mSoundVolume = value; }
		}

		/// <summary>
		/// Also the music's volume ceiling in MusicController.
		/// </summary>
		public static float MusicVolume
		{
			get { return mMusicVolume; }
			set
			{
				mMusicVolume = value;
				MusicController.SetInitialVolume(value);
			}
		}

		static string ProfileKey(string name)
		{
			return name + "_" + Profiles.mCurrentProfile;
		}

		public static void Load()
		{
			mSoundOn = PlayerPrefs.GetInt("SoundOn", 1) == 1;
			mShowDamageCaptions = PlayerPrefs.GetInt("ShowDamageCaptions", 1) == 1;
			mVerticalLayout = PlayerPrefs.GetInt("VerticalLayout", 0) == 1;
			mSoundVolume = PlayerPrefs.GetFloat("SoundVolume", 1.0f);
			MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.25f);
			mTiltAngle = PlayerPrefs.GetFloat(ProfileKey("TiltAngle"), 90f);
			mInvertForward = PlayerPrefs.GetInt(ProfileKey("InvertForward"), 0) == 1;
		}

		public static void Save()
		{
			PlayerPrefs.SetInt("SoundOn", mSoundOn ? 1 : 0);
			PlayerPrefs.SetInt("ShowDamageCaptions", mShowDamageCaptions ? 1 : 0);
			PlayerPrefs.SetInt("VerticalLayout", mVerticalLayout ? 1 : 0);
			PlayerPrefs.SetFloat("SoundVolume", mSoundVolume);
			PlayerPrefs.SetFloat("MusicVolume", mMusicVolume);
			PlayerPrefs.SetFloat(ProfileKey("TiltAngle"), mTiltAngle);
			PlayerPrefs.SetInt(ProfileKey("InvertForward"), mInvertForward ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}
