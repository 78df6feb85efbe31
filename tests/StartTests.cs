using System;
using System.IO;
using Xunit;

/// <summary>The start: the first scene shows the logo, fades after 2 s and loads "Splash".</summary>
public class StartTests
{
	[Fact]
	public void Start_LoadsSplashAfterTheLogo()
	{
		string data = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
		StringWriter output = new StringWriter();
		PlayerSession session = new PlayerSession(data, output, "Logo");
		session.Do("wait 6");
		string log = output.ToString();
		Assert.StartsWith("load: Logo", log);
		Assert.Contains("load: Splash", log);
		Assert.True(log.IndexOf("load: Splash") > log.IndexOf("load: Logo"));
	}
}
