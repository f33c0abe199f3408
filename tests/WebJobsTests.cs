// Jobs 2 (sponsor ad, with job 1's launch), 5 (online rankings) and 17 (submit score) from the start,
// as the player runs them, against an in-process stand-in server on a free loopback port.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

public class WebJobsTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("webjobs").FullName;
	readonly string proxy;
	readonly Server server;

	public WebJobsTests()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		proxy = "http://127.0.0.1:" + port;
		server = new Server(port, dir) { Log = line => { } };
		server.Start();
	}

	public void Dispose()
	{
		server.Stop();
		Directory.Delete(dir, true);
	}

	void Campaign(string image) => File.WriteAllText(Path.Combine(dir, "campaign.txt"),
		"CAMPAGNE_ID=7\nCAMPAGNE_NAME=Sponsor\nCAMPAGNE_URL=http://sponsor.example/\nCAMPAGNE_IMAGE=" + image + "\n");

	// What each dump printed, in order (up to the next command).
	static string[] Dumps(string output) => output.Split("> dump\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray();

	static string Row(int list, int rank, string name, string time)
	{
		string row = "text wizard/rankPanel" + list + "/list" + list + "/lineIPad(Clone)/";
		return row + "rank: " + rank + "\n" + row + "name: " + name + "\n" + row + "time: " + time + "\n";
	}

	const string Ad = "drawn DrawTexture  480x320 at 272,224";

	[Fact]
	public void Job2_TheAdShowsFiveSecondsAtLaunchAndAgainOverTheMenuWhereAClickOpensItsLinkAndIsCounted()
	{
		Campaign("/images/sponsor.png");
		string output = HostRun.Run("wait 2.2\ndump\nwait 4.6\ndump\nwait 1\ndump\nactivate adHandler\nwait 0.1\ndump\nclick 500 400\nwait 1\ndump\n", null, proxy);
		string[] d = Dumps(output);
		// Launch (job 1): after the 2 s logo the ad is centred for 5 s, then the menu comes with its music.
		Assert.Contains(Ad, d[0]);
		Assert.Contains(Ad, d[1]);
		Assert.Contains("scenes: GUI_menu Ipad", d[2]);
		Assert.Contains("sound scene_manager zik1", d[2]);
		Assert.DoesNotContain("DrawTexture", d[2]);
		// Re-activated in the menu: a fresh ad over the menu camera; a click opens the link and gives the camera back.
		Assert.Contains(Ad, d[3]);
		Assert.Contains("camera adCam", d[3]);
		Assert.DoesNotContain("camera menuCam", d[3]);
		Assert.Contains("OpenURL http://sponsor.example/\n", output.Split("> click")[1]);
		Assert.Contains("camera menuCam", d[4]);
		Assert.DoesNotContain("camera adCam", d[4]);
		Assert.DoesNotContain("DrawTexture", d[4]);
		Assert.True(SpinWait.SpinUntil(() => server.Clicks("7") == 1, 5000));
	}

	[Fact]
	public void Job2_NoServerAnErrorAnswerOrAnImageThatCannotBeFetchedSkipTheAd()
	{
		const string launch = "wait 2.5\ndump\n";
		string noServer = HostRun.Run(launch);
		string noCampaign = HostRun.Run(launch, null, proxy);
		// Without its leading slash the path makes an image address the server answers 404.
		Campaign("images/sponsor.png");
		string noImage = HostRun.Run(launch, null, proxy);
		foreach (string run in new[] { noServer, noCampaign, noImage })
		{
			Assert.DoesNotContain(Ad, run);
			Assert.Contains("scenes: GUI_menu Ipad", Dumps(run)[0]);
		}
	}

	[Fact]
	public async Task Job5_RankingsListEachTracksStoredScoresBestFirstOrSayWhyNot()
	{
		using (var http = new HttpClient())
			foreach (string score in new[] { "1&score=83.5&pseudo=Ann", "1&score=62.25&pseudo=Bob", "2&score=125.5&pseudo=Cy", "3&score=65.0625&pseudo=Dee" })
				Assert.Equal("OK", await http.GetStringAsync(proxy + "/apis/apitruck.php?action=savescore&email=a%40b.example&scoreid=" + score));
		string[] d = Dumps(HostRun.Run("wait 3\noffline\npress GUI_functions togClass\ndump\nonline\npress GUI_functions togClass\n"
			+ "press GUI_functions togClass\nwait 0.2\ndump\npress wizard BringIn 1\ndump\npress wizard BringIn 2\ndump\n", null, proxy));
		Assert.Contains("text msgLoading: check your device connection.", d[0]);
		Assert.DoesNotContain("lineIPad", d[0]);
		Assert.Contains(Row(1, 1, "Bob", "1'02''250") + Row(1, 2, "Ann", "1'23''500"), d[1]);
		Assert.DoesNotContain("list2", d[1]);
		Assert.Contains(Row(2, 1, "Cy", "2'05''500"), d[2]);
		Assert.Contains(Row(3, 1, "Dee", "1'05''062"), d[3]);
		Assert.DoesNotContain("list1", d[3]);
		Assert.DoesNotContain("msgLoading", d[1]);

		string down = HostRun.Run("wait 3\npress GUI_functions togClass\nwait 0.2\ndump\n");
		Assert.Contains("text msgLoading: Loading fail.", Dumps(down)[0]);
	}

	// A race on track 1 run to its end, then the results scene (as in RaceJobsTests); launched offline.
	static readonly string Race = "offline\nwait 4\ntype nameField Bob\npress GUI_functions validName\npress GUI_functions togRace\npress GUI_functions raceSel\n"
		+ "press GUI_functions trackSel1\npress GUI_functions diffSel1\npress GUI_functions truckSel3\nwait 7\nkey Space down\nwait 0.2\nkey Space up\nwait 9\n"
		+ "place player checkpoints/cp0\nwait 2\n" + string.Concat(Enumerable.Repeat("place player checkpoints/cp1\nwait 2\nplace player checkpoints/cp2\nwait 2\n"
		+ "place player checkpoints/cp0\nwait 2\n", 3)) + "wait 8\npress GUI_fin submit true\n";

	[Fact]
	public void Job17_SubmittedScoreIsStoredAndRankedAndTheEmailIsPrefilledNextTime()
	{
		string prefs = Path.GetTempFileName();
		string first = HostRun.Run(Race + "type mailField jo\npress GUI_fin validMail\ndump\ntype mailField jo@b.example\npress GUI_fin validMail\ndump\n"
			+ "online\npress GUI_fin validMail\nwait 0.1\ndump\npress GUI_fin home true\nwait 1\npress GUI_functions togClass\nwait 0.2\ndump\n", prefs, proxy);
		string[] d = Dumps(first);
		Assert.Contains("scenes: GUI_fin Ipad", d[0]);
		Assert.Contains("text log: invalid email.", d[0]);
		Assert.Contains("text log: check your device connection.", d[1]);
		Assert.Contains("text log: score successfully sent.", d[2]);
		Assert.DoesNotContain("menuMail", d[2]);
		string[] stored = File.ReadAllLines(Path.Combine(dir, "scores.txt")).Single().Split('\t');
		Assert.Equal(new[] { "1", "Bob", "jo@b.example" }, new[] { stored[0], stored[2], stored[3] });
		float time = float.Parse(stored[1], CultureInfo.InvariantCulture);
		Assert.Contains(Row(1, 1, "Bob", string.Format("{0}'{1:00}''{2:000}", (int)time / 60, (int)time % 60, (int)((time - (int)time) * 1000))), d[3]);

		string[] second = Dumps(HostRun.Run(Race + "online\ndump\npress GUI_fin validMail\nwait 0.1\ndump\n", prefs));
		Assert.Contains("text menuMail/mailField: jo@b.example", second[0]);
		Assert.Contains("text log: submit fail.", second[1]);
		Assert.Single(File.ReadAllLines(Path.Combine(dir, "scores.txt")));
	}
}
