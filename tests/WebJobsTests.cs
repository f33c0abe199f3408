// Jobs 2 (sponsor ad, with job 1's launch), 5 (online rankings) and 17 (submit score) from the start,
// as the player runs them, against an in-process stand-in server on a free loopback port.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using static HostRun;

public class WebJobsTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("webjobs").FullName;
	readonly string proxy;
	readonly Server server;

	public WebJobsTests()
	{
		// StartServer hands back the server's address through proxy. Run takes it as its third
		// argument, and Job5 also sends HTTP requests to it directly.
		server = StartServer(dir, out proxy);
	}

	public void Dispose()
	{
		server.Stop();
		Directory.Delete(dir, true);
	}

	/// <summary>
	/// Only the image path changes between tests: with a leading slash the image is served, and
	/// without one the image request fails.
	/// </summary>
	void Campaign(string image) => File.WriteAllText(Path.Combine(dir, "campaign.txt"),
		"CAMPAGNE_ID=7\nCAMPAGNE_NAME=Sponsor\nCAMPAGNE_URL=http://sponsor.example/\nCAMPAGNE_IMAGE=" + image + "\n");

	/// <summary>
	/// Builds the three dump lines for one ranking row. For example, Row(2, 1, "Cy", "2'05''500")
	/// gives the rank, name and time lines under the wizard/rankPanel2/list2/lineIPad(Clone)/
	/// prefix.
	/// </summary>
	static string Row(int list, int rank, string name, string time)
	{
		string row = "text wizard/rankPanel" + list + "/list" + list + "/lineIPad(Clone)/";
		return row + "rank: " + rank + "\n" + row + "name: " + name + "\n" + row + "time: " + time + "\n";
	}

	/// <summary>
	/// Matched as a substring of a dump section to tell whether the ad is on screen.
	/// </summary>
	const string Ad = "drawn DrawTexture  480x320 at 272,224";

	[Fact]
	public void Job2_TheAdShowsFiveSecondsAtLaunchAndAgainOverTheMenuWhereAClickOpensItsLinkAndIsCounted()
	{
		Campaign("/images/sponsor.png");
		// Dumps land at 2.2 s and 6.8 s, both inside the ad that follows the 2 s logo. The next
		// comes at 7.8 s, after the ad has ended, then one after the handler is re-activated and
		// one after the click. After reads them back with indexes 0 to 4.
		string output = Run("wait 2.2\ndump\nwait 4.6\ndump\nwait 1\ndump\nactivate adHandler\nwait 0.1\ndump\nclick 500 400\nwait 1\ndump\n", null, proxy);
		// Launch (job 1): after the 2 s logo the ad is centred for 5 s, then the menu comes with its music.
		Assert.Contains(Ad, After(output, "dump"));
		Assert.Contains(Ad, After(output, "dump", 1));
		string menu = After(output, "dump", 2), again = After(output, "dump", 3), clicked = After(output, "dump", 4);
		Assert.Contains("scenes: GUI_menu Ipad", menu);
		Assert.Contains("sound scene_manager zik1", menu);
		Assert.DoesNotContain("DrawTexture", menu);
		// Re-activated in the menu: a fresh ad over the menu camera; a click opens the link and gives the camera back.
		Assert.Contains(Ad, again);
		Assert.Contains("camera adCam", again);
		Assert.DoesNotContain("camera menuCam", again);
		Assert.Contains("OpenURL http://sponsor.example/\n", Tail(output, "click"));
		Assert.Contains("camera menuCam", clicked);
		Assert.DoesNotContain("camera adCam", clicked);
		Assert.DoesNotContain("DrawTexture", clicked);
		// The click is counted on the server, so this polls for up to 5000 ms until campaign 7's
		// count reaches 1.
		Assert.True(SpinWait.SpinUntil(() => server.Clicks("7") == 1, 5000));
	}

	[Fact]
	public void Job2_AnErrorAnswerOrAnImageThatCannotBeFetchedSkipTheAd()
	{
		const string launch = "wait 2.5\ndump\n";
		// No campaign.txt has been written yet, so the ad request gets the error answer. The dump
		// at 2.5 s falls after the logo, where the ad would otherwise show.
		string noCampaign = Run(launch, null, proxy);
		// Without its leading slash the path makes an image address the server answers 404.
		Campaign("images/sponsor.png");
		string noImage = Run(launch, null, proxy);
		foreach (string run in new[] { noCampaign, noImage })
		{
			Assert.DoesNotContain(Ad, run);
			Assert.Contains("scenes: GUI_menu Ipad", After(run, "dump"));
		}
	}

	[Fact]
	public async Task Job5_RankingsListEachTracksStoredScoresBestFirstOrSayWhyNot()
	{
		// Seeds four stored scores: two on track 1 and one each on tracks 2 and 3. Times are shown
		// as m'ss''mmm with the milliseconds truncated, so 62.25 gives 1'02''250 and 65.0625 gives
		// 1'05''062.
		using (var http = new HttpClient())
			foreach (string score in new[] { "1&score=83.5&pseudo=Ann", "1&score=62.25&pseudo=Bob", "2&score=125.5&pseudo=Cy", "3&score=65.0625&pseudo=Dee" })
				await http.GetStringAsync(proxy + "/apis/apitruck.php?action=savescore&email=a%40b.example&scoreid=" + score);
		// The first dump is taken offline. After going online the panel button is pressed twice,
		// and BringIn 1 and BringIn 2 move to lists 2 and 3.
		string output = Run("wait 3\noffline\npress GUI_functions togClass\ndump\nonline\npress GUI_functions togClass\n"
			+ "press GUI_functions togClass\nwait 0.2\ndump\npress wizard BringIn 1\ndump\npress wizard BringIn 2\ndump\n", null, proxy);
		Assert.Contains("text msgLoading: check your device connection.", After(output, "dump"));
		Assert.DoesNotContain("lineIPad", After(output, "dump"));
		// Bob's 62.25 ranks above Ann's 83.5, so the lower time comes first.
		Assert.Contains(Row(1, 1, "Bob", "1'02''250") + Row(1, 2, "Ann", "1'23''500"), After(output, "dump", 1));
		Assert.DoesNotContain("list2", After(output, "dump", 1));
		Assert.Contains(Row(2, 1, "Cy", "2'05''500"), After(output, "dump", 2));
		Assert.Contains(Row(3, 1, "Dee", "1'05''062"), After(output, "dump", 3));
		Assert.DoesNotContain("list1", After(output, "dump", 3));
		Assert.DoesNotContain("msgLoading", After(output, "dump", 1));

		Assert.Contains("text msgLoading: Loading fail.", After(Run("wait 3\npress GUI_functions togClass\nwait 0.2\ndump\n"), "dump"));
	}

	// A race on track 1 run to its end, then the results scene; launched offline, with a name the score URL must escape.
	static readonly string Race = Pick("raceSel", "Jo & Al") + SkipToRace + Finish("player") + "wait 8\npress GUI_fin submit true\n";

	[Fact]
	public void Job17_SubmittedScoreIsStoredAndRankedAndTheEmailIsPrefilledNextTime()
	{
		// The same prefs file is passed to both runs, which is how the second run finds the email
		// saved by the first.
		string prefs = Path.GetTempFileName();
		// The email is tried three ways in turn: without an @ sign, then valid but offline, then
		// online.
		string first = Run(Race + "type mailField jo.example.com\npress GUI_fin validMail\ndump\ntype mailField jo@b.example\npress GUI_fin validMail\ndump\n"
			+ "online\npress GUI_fin validMail\nwait 0.1\ndump\npress GUI_fin home true\nwait 1\npress GUI_functions togClass\nwait 0.2\ndump\n", prefs, proxy);
		Assert.Contains("scenes: GUI_fin Ipad", After(first, "dump"));
		Assert.Contains("text log: invalid email.", After(first, "dump"));
		Assert.Contains("text log: check your device connection.", After(first, "dump", 1));
		Assert.Contains("text log: score successfully sent.", After(first, "dump", 2));
		Assert.DoesNotContain("menuMail", After(first, "dump", 2));
		// The stored line is tab-separated as track, time, name and email. The name is stored as
		// "Jo & Al" although the score URL had to escape it.
		string[] stored = File.ReadAllLines(Path.Combine(dir, "scores.txt")).Single().Split('\t');
		Assert.Equal(new[] { "1", "Jo & Al", "jo@b.example" }, new[] { stored[0], stored[2], stored[3] });
		float time = float.Parse(stored[1], CultureInfo.InvariantCulture);
		// Rebuilds the ranking display from the stored time with the same truncation, so 83.5
		// would give 1'23''500.
		Assert.Contains(Row(1, 1, "Jo & Al", string.Format("{0}'{1:00}''{2:000}", (int)time / 60, (int)time % 60, (int)((time - (int)time) * 1000))), After(first, "dump", 3));

		// The second run is given no proxy, so its submit fails. It must neither add a line to
		// scores.txt nor lose the prefilled email.
		string second = Run(Race + "online\ndump\npress GUI_fin validMail\nwait 0.1\ndump\n", prefs);
		Assert.Contains("text menuMail/mailField: jo@b.example", After(second, "dump"));
		Assert.Contains("text log: submit fail.", After(second, "dump", 1));
		Assert.Single(File.ReadAllLines(Path.Combine(dir, "scores.txt")));
	}
}
