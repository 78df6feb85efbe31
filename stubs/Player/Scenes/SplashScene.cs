// Scene "Splash": the splash screen and the screen fade with its camera.
using UnityEngine;

static class SplashScene
{
	[Scene("Splash")]
	public static void Build()
	{
		Kit.Cam("Main Camera");
		Camera fadeCamera = Kit.Cam("ScreenFadeCamera", "Untagged");
		Kit.Add<ScreenFade>(Kit.Obj("ScreenFade", null, 0, 0, -9)).m_ScreenFadeCamera = fadeCamera;
		Kit.Add<ScreenSplash>(Kit.Obj("ScreenSplash"));
	}
}
