// Scene "Logo", the first scene: the logo, the screen fade with its camera, and the objects kept
// across scenes (music, web interface, ticker tape).
using UnityEngine;

static class LogoScene
{
	[Scene("Logo")]
	public static void Build()
	{
		Kit.Cam("Main Camera");
		Camera fadeCamera = Kit.Cam("ScreenFadeCamera", "Untagged");
		Kit.Add<ScreenFade>(Kit.Obj("ScreenFade", null, 0, 0, -9)).m_ScreenFadeCamera = fadeCamera;
		Kit.Add<ScreenLogo>(Kit.Obj("ScreenLogo"));

		GameObject music = Kit.Obj("MusicController");
		Kit.Add<AudioSource>(music);
		MusicController controller = Kit.Add<MusicController>(music);
		controller.m_AudioClips = new[] { new AudioClip("MissionComplete", 10f), new AudioClip("IntroSong", 120f),
			new AudioClip("StandardBattle", 120f), new AudioClip("BossBattle", 120f), new AudioClip("AsteroidSequence", 120f) };
		controller.m_EffectClips = new[] { new AudioClip("None"), new AudioClip("MenuButtonPress"), new AudioClip("MissionAnchorPress"),
			new AudioClip("AddInPurchaseComplete"), new AudioClip("AddInPurchaseFailed") };

		Kit.Add<WebInterface>(Kit.Obj("WebInterface"));

		GameObject ticker = Kit.Obj("TickerTape");
		GameObject placeHolder = Kit.Quad("TickerTapePlaceHolder", ticker, 0, -9, 0, 20, 1);
		TickerTape tape = Kit.Add<TickerTape>(ticker);
		tape.m_TickerTapePlaceHolder = placeHolder.GetComponent<MeshRenderer>();
		tape.m_ScrollSpeed = 200;   // pixels per second: across the 1024 pixels of the screen in about 5 s
	}
}
