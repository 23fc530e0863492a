// Stands in for the publisher's web servers (the more-games list, the cross-promotion answer, the reward check):
// answers on 127.0.0.1 from the files in publisher/ (moregame.json, crosspromotion.json, img/*.png, rewards.txt).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class PublisherServer
{
	/// <summary>The answers and images; {server} in the answers becomes this server's address.</summary>
	public string folder = Path.Combine(AppContext.BaseDirectory, "publisher");
	/// <summary>"userId cash" lines: the cash waiting for each user, given once.</summary>
	public string rewardsFile;
	HttpListener listener;
	string server;

	public static void Main()
	{
		PublisherServer s = new PublisherServer();
		s.Start(5080);
		Console.WriteLine("publisher server on " + s.server + " from " + s.folder + " (Ctrl+C ends it)");
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start(int port)
	{
		server = "http://127.0.0.1:" + port;
		rewardsFile ??= Path.Combine(folder, "rewards.txt");
		listener = new HttpListener();
		listener.Prefixes.Add(server + "/");
		listener.Start();
		Task.Run(Serve);
	}

	public void Stop() => listener.Close();

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
			Answer(context);
		}
	}

	void Answer(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath;
		byte[] body = null;
		if (path == "/moregame" || path == "/crosspromotion")
			body = Encoding.UTF8.GetBytes(File.ReadAllText(Path.Combine(folder, path.Substring(1) + ".json")).Replace("{server}", server));
		else if (path.StartsWith("/img/") && File.Exists(Path.Combine(folder, "img", Path.GetFileName(path))))
			body = File.ReadAllBytes(Path.Combine(folder, "img", Path.GetFileName(path)));
		else if (path == "/reward")
			body = Encoding.UTF8.GetBytes(Reward(new StreamReader(context.Request.InputStream).ReadToEnd()).ToString());
		context.Response.StatusCode = body == null ? 404 : 200;
		if (body != null) context.Response.OutputStream.Write(body);
		context.Response.Close();
	}

	// the posted form's idx: its waiting cash, then 0
	int Reward(string form)
	{
		string user = "";
		foreach (string field in form.Split('&'))
			if (field.StartsWith("idx=")) user = WebUtility.UrlDecode(field.Substring(4));
		lock (this)
		{
			if (!File.Exists(rewardsFile)) return 0;
			string[] lines = File.ReadAllLines(rewardsFile);
			for (int i = 0; i < lines.Length; i++)
			{
				string[] words = lines[i].Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length < 2 || words[0] != user) continue;
				lines[i] = user + " 0";
				File.WriteAllLines(rewardsFile, lines);
				return int.Parse(words[1]);
			}
			return 0;
		}
	}
}
