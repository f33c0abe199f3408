// Rules under the web-services jobs (2, 5, 17), run in-process on the engine stand-in against an
// in-process stand-in server: the ad answer read in any tag order, a short image path, the e-mail
// check, and the player's name escaped in the score URL.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class WebRulesTests : IDisposable
{
	private readonly string dir = Directory.CreateTempSubdirectory("webrules").FullName;
	private readonly string oldProxy = Environment.GetEnvironmentVariable("http_proxy");
	private readonly System.Collections.Generic.List<string> output = new System.Collections.Generic.List<string>();
	private readonly Server server;

	public WebRulesTests()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		File.WriteAllText(Path.Combine(dir, "campaign.txt"), "CAMPAGNE_ID=7\nCAMPAGNE_IMAGE=/images/sponsor.png\n");
		server = new Server(port, dir);
		server.Log = line => { };
		server.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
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
		SN_AdIntermissionHandler h = AdHandler(out Camera gameCam);
		h.parseXML("<CAMPAGNE_URL>http://sponsor.example/</CAMPAGNE_URL>\n<CAMPAGNE_IMAGE>/images/sponsor.png</CAMPAGNE_IMAGE>"
			+ "<CAMPAGNE_ID>7</CAMPAGNE_ID><CAMPAGNE_NAME>Sponsor</CAMPAGNE_NAME>");
		Assert.Equal("http://adserver.example/images/sponsor.png", Blackbox.campaignImageURL);
		Assert.True(Until(() => EngineHost.Drawn.Any(d => d.StartsWith("DrawTexture") && d.Contains("480x320 at 272,224"))));
		EngineHost.Click(500, 400);
		Assert.True(Until(() => gameCam.enabled));
		Assert.Contains("OpenURL http://sponsor.example/", output);
		Assert.True(SpinWait.SpinUntil(() => server.Clicks("7") == 1, 5000));
	}

	[Fact]
	public void ShortImagePathShowsNoAd()
	{
		SN_AdIntermissionHandler h = AdHandler(out Camera gameCam);
		h.parseXML("<CAMPAGNE_ID>7</CAMPAGNE_ID><CAMPAGNE_IMAGE>/x</CAMPAGNE_IMAGE><CAMPAGNE_URL>http://sponsor.example/</CAMPAGNE_URL>");
		Assert.Equal("http://adserver.example/x", Blackbox.campaignImageURL);
		Assert.True(Until(() => gameCam.enabled));
		Assert.False(h.gameObject.active);
		Assert.Null(Blackbox.sponsorLogoTexture);
		Assert.DoesNotContain(EngineHost.Drawn, d => d.StartsWith("DrawTexture"));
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
