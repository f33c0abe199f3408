// Stand-in for the game's three web services (rankings, score submission, sponsor ad server), served
// on one port. The game's fixed hosts reach it as an HTTP proxy (http_proxy=http://127.0.0.1:PORT),
// so requests are routed by path only:
//   /apis/apitruck.php?action=savescore&email=&scoreid=&score=&pseudo=  stores a score in DATADIR/scores.txt
//   /apis/apitruck.php?action=getranks   <rank1>..<rank3> with <name>/<score> pairs, lowest time first
//   /API/getCampagne/W/H/                the campaign of DATADIR/campaign.txt, or "error" without one
//   /API/statcall/ID/                    counts a click on campaign ID
//   the campaign's CAMPAGNE_IMAGE path   sponsor.png beside the server, a blank 480x320 placeholder
// DATADIR/campaign.txt holds one KEY=value a line, read on each request, e.g.
//   CAMPAGNE_ID=7
//   CAMPAGNE_NAME=Sponsor
//   CAMPAGNE_URL=http://sponsor.example/
//   CAMPAGNE_IMAGE=/images/sponsor.png
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

public class Server
{
	private static readonly string[] CampaignKeys = { "CAMPAGNE_ID", "CAMPAGNE_NAME", "CAMPAGNE_URL", "CAMPAGNE_IMAGE" };
	private readonly HttpListener listener = new HttpListener();
	private readonly string dataDir;
	private readonly Dictionary<string, int> clicks = new Dictionary<string, int>();
	private readonly object gate = new object();
	public Action<string> Log = Console.WriteLine;

	public Server(int port, string dataDir)
	{
		this.dataDir = dataDir;
		listener.Prefixes.Add("http://*:" + port + "/");
	}

	public void Start()
	{
		listener.Start();
		listener.BeginGetContext(OnContext, null);
	}

	public void Stop()
	{
		listener.Close();
	}

	public int Clicks(string id)
	{
		lock (gate) return clicks.TryGetValue(id, out int n) ? n : 0;
	}

	private void OnContext(IAsyncResult ar)
	{
		HttpListenerContext ctx;
		try { ctx = listener.EndGetContext(ar); listener.BeginGetContext(OnContext, null); }
		catch (Exception) { return; } // stopped
		int status = 200;
		string type = "text/plain";
		byte[] body;
		lock (gate)
		{
			try { body = Handle(ctx.Request, ref status, ref type); }
			catch (Exception e) { status = 500; body = Encoding.UTF8.GetBytes("error " + e.Message); }
			if (!ctx.Request.Url.AbsolutePath.StartsWith("/API/statcall/")) // a click is logged with its count by Handle
				Log(ctx.Request.HttpMethod + " " + ctx.Request.RawUrl + " " + status);
		}
		ctx.Response.StatusCode = status;
		ctx.Response.ContentType = type;
		ctx.Response.ContentLength64 = body.Length;
		ctx.Response.OutputStream.Write(body, 0, body.Length);
		ctx.Response.Close();
	}

	private byte[] Handle(HttpListenerRequest req, ref int status, ref string type)
	{
		string path = req.Url.AbsolutePath;
		Dictionary<string, string> campaign = Campaign();
		string answer;
		if (path == "/apis/apitruck.php" && req.QueryString["action"] == "savescore")
			answer = SaveScore(req.QueryString["email"], req.QueryString["scoreid"], req.QueryString["score"], req.QueryString["pseudo"]);
		else if (path == "/apis/apitruck.php" && req.QueryString["action"] == "getranks")
			answer = Ranks();
		else if (path.StartsWith("/API/getCampagne/"))
			answer = campaign == null ? "error: no campaign" : string.Concat(CampaignKeys.Select(k => "<" + k + ">" + campaign.GetValueOrDefault(k, "") + "</" + k + ">\n"));
		else if (path.StartsWith("/API/statcall/") && path.Split('/').Length == 5)
		{
			string id = path.Split('/')[3];
			clicks[id] = Clicks(id) + 1;
			answer = "statcall " + id + " count " + clicks[id];
			Log(answer);
		}
		else if (campaign != null && campaign.TryGetValue("CAMPAGNE_IMAGE", out string image) && path == image)
		{
			type = "image/png";
			return File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "sponsor.png"));
		}
		else
		{
			status = 404;
			answer = "not found";
		}
		return Encoding.UTF8.GetBytes(answer);
	}

	private string ScoresFile { get { return Path.Combine(dataDir, "scores.txt"); } }

	// One line a score: track, time, name, e-mail, tab-separated.
	private string SaveScore(string email, string track, string score, string name)
	{
		File.AppendAllText(ScoresFile, string.Join("\t", track, score, name, email) + "\n");
		return "OK";
	}

	private string Ranks()
	{
		string[][] rows = File.Exists(ScoresFile) ? File.ReadAllLines(ScoresFile).Select(l => l.Split('\t')).Where(r => r.Length >= 3).ToArray() : new string[0][];
		StringBuilder xml = new StringBuilder();
		for (int t = 1; t <= 3; t++)
		{
			xml.Append("<rank" + t + ">\n");
			foreach (string[] r in rows.Where(r => r[0] == t.ToString()).OrderBy(r => float.Parse(r[1], CultureInfo.InvariantCulture)))
				xml.Append("<name>" + r[2] + "</name><score>" + r[1] + "</score>\n");
			xml.Append("</rank" + t + ">\n");
		}
		return xml.ToString();
	}

	private Dictionary<string, string> Campaign()
	{
		string file = Path.Combine(dataDir, "campaign.txt");
		if (!File.Exists(file))
			return null;
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(file))
		{
			int eq = line.IndexOf('=');
			if (eq > 0)
				values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
		}
		return values;
	}
}
