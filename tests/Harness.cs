using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// One backend port (5391) and Console.Out for the server's lines: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test's world: a temp folder (PlayerPrefs, contests, accounts), the server stand-in on
/// 127.0.0.1:5391 (the client's settings file points there) and runs of the example.
/// </summary>
public sealed class Harness : IDisposable
{
	public static readonly string Root = UnityEngine.Host.Root;
	public readonly string Dir = Directory.CreateTempSubdirectory("game-test").FullName;
	public string Prefs => Path.Combine(Dir, "prefs.txt");
	public string Contests => Path.Combine(Dir, "contests.txt");
	public string ServerLog => _log.ToString();
	readonly StringWriter _log = new StringWriter();
	BackendServer _server;
	int _marks;

	public Harness(bool pServer = true)
	{
		// A contest covering today, whatever the shipped contests file says.
		File.WriteAllText(Contests, "Vintertävlingen|" + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
			+ "|" + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "\n");
		Console.SetOut(TextWriter.Synchronized(_log));
		if (pServer) Start();
	}

	public void Start() { _server = new BackendServer(5391, Contests); _server.Start(); }
	public void Stop() { _server?.Stop(); _server = null; }
	public void Dispose() { Stop(); Directory.Delete(Dir, true); }

	/// <summary>Saved progress before a run, "Key=value" (ints as ints), in the engine stand-in's PlayerPrefs file.</summary>
	public void Seed(params string[] pPairs) => File.WriteAllLines(Prefs, pPairs.Select(p => p.Split('=', 2))
		.Select(p => (int.TryParse(p[1], out _) ? "i\t" : "s\t") + Uri.EscapeDataString(p[0]) + "\t" + Uri.EscapeDataString(p[1])));

	/// <summary>
	/// Runs the example (`dotnet Example.dll`, in the repo root) on these commands and returns what it
	/// printed; a line "!stop" or "!start" stops or starts the server once the commands before it are done.
	/// </summary>
	public string Run(string pCommands, string pAccount = null, string pArgs = "")
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\" " + pArgs)
			{ WorkingDirectory = Root, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		info.Environment["UNITY_PLAYERPREFS"] = Prefs;
		info.Environment["FACEBOOK_ACCOUNT"] = pAccount ?? Path.Combine(Root, "stubs/Facebook/account.txt");
		StringBuilder output = new StringBuilder();
		Func<string> text = () => { lock (output) return output.ToString(); };
		using Process p = Process.Start(info);
		DataReceivedEventHandler add = (s, e) => { if (e.Data != null) lock (output) output.Append(e.Data).Append('\n'); };
		p.OutputDataReceived += add;
		p.ErrorDataReceived += add;
		p.BeginOutputReadLine();
		p.BeginErrorReadLine();
		try
		{
			foreach (string line in pCommands.Split('\n').Append("quit"))
			{
				if (!line.StartsWith("!"))
				{
					p.StandardInput.WriteLine(line);
					continue;
				}
				// A wait of no frames: its echo comes once the commands before it are done.
				string mark = "wait 0.0000" + ++_marks;
				p.StandardInput.WriteLine(mark);
				Assert.True(SpinWait.SpinUntil(() => text().Contains("> " + mark), 60000), text());
				if (line == "!stop") Stop(); else Start();
			}
			p.StandardInput.Close();
		}
		catch (IOException) { } // the game quit by itself
		if (!p.WaitForExit(120000)) { p.Kill(true); Assert.Fail("the example hangs:\n" + text()); }
		p.WaitForExit();
		return text();
	}

	/// <summary>What each run of pCommand printed: the lines after its echo "> pCommand", up to the next echo.</summary>
	public static string[] After(string pOutput, string pCommand) =>
		("\n" + pOutput).Split("\n> ").Select(b => b + "\n").Where(b => b.StartsWith(pCommand + "\n")).ToArray();

	/// <summary>The number in the first group of pPattern.</summary>
	public static float Num(string pText, string pPattern) =>
		float.Parse(Regex.Match(pText, pPattern).Groups[1].Value, CultureInfo.InvariantCulture);
}
