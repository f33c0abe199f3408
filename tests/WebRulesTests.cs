// Rules under the web-services jobs (2, 5, 17), run in-process on the engine stand-in against an
// in-process stand-in server: the ad answer read in any tag order, an answer without an image, the
// e-mail check, and the player's name escaped in the score URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class WebRulesTests : IDisposable
{
	private readonly string dir = Directory.CreateTempSubdirectory("webrules").FullName;
	private readonly string oldProxy = Environment.GetEnvironmentVariable("http_proxy");
	private readonly List<string> output = new List<string>();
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
		EngineHost.Output = output.Add;
		Screen.width = 1024;
		Screen.height = 768;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Blackbox.campaignImageURL = string.Empty;
		Blackbox.sponsorLogoTexture = null;
		Blackbox.displayAdNow = true;
	}

	public void Dispose()
	{
		server.Stop();
		Environment.SetEnvironmentVariable("http_proxy", oldProxy);
		EngineHost.Output = Console.WriteLine;
		Directory.Delete(dir, true);
	}

	private static bool Until(Func<bool> done)
	{
		for (int i = 0; i < 60 && !done(); i++)
			EngineHost.Frame(1f / 30);
		return done();
	}

	// runOnStartHandler is set while the handler wakes and cleared after, so neither OnEnable nor
	// Start fetches an ad: parseXML is fed by the test.
	private SN_AdIntermissionHandler AdHandler(out Camera gameCam)
	{
		SN_AdIntermissionHandler h = null;
		Camera cam = null;
		EngineHost.RegisterScene("ad rules", () =>
		{
			cam = new GameObject("game camera").AddComponent<Camera>();
			h = new GameObject("ad").AddComponent<SN_AdIntermissionHandler>();
			h.runOnStartHandler = true;
			h.camToDisableOnAdDisplayAndEnableOnAdDisplayDone = cam;
			h.Design = new GUIStyle();
		});
		EngineHost.LoadScene("ad rules");
		h.runOnStartHandler = false;
		cam.enabled = false;
		gameCam = cam;
		return h;
	}

	[Fact]
	public void AdAnswerIsReadInAnyTagOrder()
	{
		SN_AdIntermissionHandler h = AdHandler(out _);
		h.parseXML("<CAMPAGNE_URL>http://sponsor.example/</CAMPAGNE_URL>\n<CAMPAGNE_IMAGE>/images/sponsor.png</CAMPAGNE_IMAGE>"
			+ "<CAMPAGNE_ID>7</CAMPAGNE_ID><CAMPAGNE_NAME>Sponsor</CAMPAGNE_NAME>");
		Assert.Equal("http://adserver.example/images/sponsor.png", Blackbox.campaignImageURL);
		// The link, read before the image, is what a click on the shown ad opens.
		Assert.True(Until(() =>
		{
			EngineHost.Click(500, 400);
			return output.Contains("OpenURL http://sponsor.example/");
		}));
	}

	[Fact]
	public void AnAnswerWithoutAnImageEndsTheAdWithNoImageRequest()
	{
		SN_AdIntermissionHandler h = AdHandler(out Camera gameCam);
		h.parseXML("<CAMPAGNE_ID>7</CAMPAGNE_ID><CAMPAGNE_URL>http://sponsor.example/</CAMPAGNE_URL>");
		Assert.True(Until(() => gameCam.enabled));
		Assert.False(h.gameObject.active);
		Assert.Empty(requests);
	}

	// The results screen with an empty race, as far as validMail and sendScore need it.
	private GUI_fin_functions_script Results()
	{
		GUI_fin_functions_script fin = null;
		EngineHost.RegisterScene("fin rules", () =>
		{
			fin = new GameObject("fin").AddComponent<GUI_fin_functions_script>();
			fin.musiqueSource = fin.gameObject.AddComponent<AudioSource>();
			fin.trackNum = new GameObject("track").AddComponent<UILabel>();
			fin.menuChampionnat = new GameObject("championship");
			fin.menuMail = new GameObject("mail");
			fin.txtFld = new GameObject("field").AddComponent<UIInput>();
			fin.log = new GameObject("log").AddComponent<UILabel>();
			fin.tabSel = new GameObject[0];
			fin.msgTab = new UILabel[0];
		});
		scene_manager_script.truckTab = new UnityScript.Lang.Array();
		EngineHost.LoadScene("fin rules");
		return fin;
	}

	[Fact]
	public void EmailNeedsAnAtAndThreeCharacters()
	{
		GUI_fin_functions_script fin = Results();
		foreach (string text in new[] { "jo.example.com", "@b" })
		{
			fin.log.text = string.Empty;
			fin.txtFld.text = text;
			fin.validMail();
			Assert.Equal("invalid email.", fin.log.text);
		}
		Assert.False(PlayerPrefs.HasKey("email"));
	}

	[Fact]
	public void ScoreUrlEscapesTheName()
	{
		GUI_fin_functions_script fin = Results();
		scene_manager_script.player_name = "Jo & Al Smith";
		scene_manager_script.track = 2;
		scene_manager_script.score = 83.5f;
		fin.txtFld.text = "jo@b.example";
		fin.validMail();
		Assert.True(Until(() => fin.log.text == "score successfully sent."));
		WWW ranks = new WWW("http://ranks.example/apis/apitruck.php?action=getranks");
		Assert.True(SpinWait.SpinUntil(() => ranks.isDone, 5000));
		scene_manager_script.XMLRanking(ranks.text);
		Assert.Equal("Jo & Al Smith", (string)scene_manager_script.rankName2[0]);
		Assert.Equal("83.5", (string)scene_manager_script.rankScore2[0]);
	}
}
