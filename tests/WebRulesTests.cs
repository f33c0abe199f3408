// The rule under job 2 that its path through the stand-in server does not reach: an ad answer without an
// image ends the ad with no image request. Run in-process on the host's menu scene, against an
// in-process stand-in server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WebRulesTests : IDisposable
{
	private readonly string dir = Directory.CreateTempSubdirectory("webrules").FullName;
	private readonly string oldProxy = Environment.GetEnvironmentVariable("http_proxy");
	private readonly List<string> requests = new List<string>();
	private readonly Server server;

	public WebRulesTests()
	{
		File.WriteAllText(Path.Combine(dir, "campaign.txt"), "CAMPAGNE_ID=7\nCAMPAGNE_IMAGE=/images/sponsor.png\n");
		server = HostRun.StartServer(dir, out string proxy);
		server.Log = requests.Add;
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		PlayerPrefs.FilePath = Path.Combine(dir, "prefs.txt");
		EngineHost.Reset();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Blackbox.campaignImageURL = string.Empty;
		Blackbox.sponsorLogoTexture = null;
	}

	public void Dispose()
	{
		server.Stop();
		Environment.SetEnvironmentVariable("http_proxy", oldProxy);
		Directory.Delete(dir, true);
	}

	[Fact]
	public void AnAnswerWithoutAnImageEndsTheAdWithNoImageRequest()
	{
		MenuScenes.Register();
		EngineHost.LoadScene("scene_manager");
		EngineHost.Frame(1f / 30);
		// The menu's ad handler, switched on as the menu does it; runOnStartHandler is set while it wakes
		// and cleared after, so neither OnEnable nor Start fetches an ad: parseXML is fed by the test.
		var h = (SN_AdIntermissionHandler)Resources.FindObjectsOfTypeAll(typeof(SN_AdIntermissionHandler)).Single();
		h.runOnStartHandler = true;
		h.gameObject.active = true;
		h.runOnStartHandler = false;
		Camera menuCam = h.camToDisableOnAdDisplayAndEnableOnAdDisplayDone;
		menuCam.enabled = false;
		h.parseXML("<CAMPAGNE_ID>7</CAMPAGNE_ID><CAMPAGNE_URL>http://sponsor.example/</CAMPAGNE_URL>");
		for (int i = 0; i < 60 && !menuCam.enabled; i++)
			EngineHost.Frame(1f / 30);
		Assert.True(menuCam.enabled);
		Assert.False(h.gameObject.active);
		Assert.Empty(requests);
	}
}
