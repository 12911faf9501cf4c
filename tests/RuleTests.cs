/*
 * Checks the rules beneath the jobs, using JobTests' commands and the same Harness. Several tests
 * run the example more than once in one Harness, so prefs, the contests file and server data carry
 * from one run to the next. The blob test puts an HttpListener on the server's port to read the
 * request bodies.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using static Harness;

/// <summary>The rules the jobs rest on, related cases grouped where they share a path.</summary>
public class RuleTests
{
	const string PRACTICE = JobTests.PRACTICE;

	/// <summary>
	/// Trace: the total of 500 includes the best score of 20. Restarting on the level screen
	/// restores that best, so the second ride's 23 replaces it: 500 - 20 + 23 = 503.
	/// </summary>
	[Fact]
	public void SaveHighscore_OnlyABetterScoreIsSavedAndRestartUndoesTheAdvance()
	{
		using Harness h = new Harness();
		h.Seed("HasShownBetterWithFacebook=1", "BestLevel1=1", "BestScore1=20", "TotalScore1=500");
		string o = h.Run(PRACTICE + "wait 21\nshow\nsend GUIRestartLevel\nshow\nwait 9.6\nswipe right\nwait 12\nshow\nsend GUIQuitButton\nsend GUIPlayButton\nshow", null, "--autoturn");
		string[] s = After(o, "show");
		// 17 < 20: not saved, yet the next level opens.
		Assert.Contains("TotalScoreLabel: 0500\n  LevelScoreLabel: 17\n  LevelLabel: Nivå 001 klar!\n  LevelUnlockedLabel: Nivå 002 upplåst", s[0]);
		Assert.Contains("IngameLevelLabel: Nivå 1", s[1]); // the restart went back to level 1 ...
		// ... and put back the best score 20: the double score trick's 23 is saved, total 500 - 20 + 23.
		Assert.Contains("TotalScoreLabel: 0503\n  LevelScoreLabel: 23\n  LevelLabel: Nivå 001 klar!", s[2]);
		Assert.Contains("PracticeLevelLabel: Nivå 2\n  PracticeScoreLabel: 0503", s[3]);
	}

	/// <summary>
	/// Escape from mode select goes to the menu, not to the skipped Facebook offer.
	/// </summary>
	[Fact]
	public void BackKey_GoesBackThroughTheHistoryThenAsksToQuit()
	{
		using Harness h = new Harness();
		string[] s = After(h.Run("send GUIPlayButton\nsend GUIBetterWithFacebookSkip\nsend GUIPractice\nkey Escape\nshow\nkey Escape\nshow\nkey Escape\nshow"), "show");
		Assert.Contains("panel: GameModeSelect  background: BGGamemodeSelect  popup: None", s[0]);
		Assert.Contains("panel: MainMenuScreen  background: BGMainMenu  popup: None", s[1]);
		Assert.Contains("panel: MainMenuScreen  background: BGMainMenu  popup: ConfirmQuit", s[2]);
	}

	/// <summary>
	/// All three runs share one prefs file. The saved title matches the one the Harness wrote, so
	/// there is no alert and the ride is at compete level 3. A new title resets the ride to level
	/// 1. An empty file saves NONE, stored as key and value separated by a tab.
	/// </summary>
	[Fact]
	public void Contest_SameTitleRidesNewTitleResetsNoContestAlerts()
	{
		using Harness h = new Harness();
		const string COMPETE = "send GUIFacebook\nsend GUIPlayButton\nsend GUICompete\nshow\n";
		h.Seed("HasShownBetterWithFacebook=1", "ActiveContest=Vintertävlingen", "BestLevel0=3", "TotalScore0=40");
		string[] s = After(h.Run(COMPETE + "send GUITutorialButton\nsend GUITutorialButton\nshow"), "show");
		Assert.Contains("background: BGHowToPlayA  popup: None", s[0]);
		Assert.Contains("IngameLevelLabel: Nivå 3", s[1]);

		File.WriteAllText(h.Contests, "Vårtävlingen|2000-01-01|2999-12-31\n");
		s = After(h.Run(COMPETE + "send GUIAlertOk\nsend GUITutorialButton\nsend GUITutorialButton\nshow"), "show");
		Assert.Contains("AlertHead: Ny tävling!\n  AlertBody: En ny tävling har börjat. Dina tävlingspoäng nollställs.\n  AlertOk: Kör!", s[0]);
		Assert.Contains("IngameLevelLabel: Nivå 1", s[1]); // compete progress reset

		File.WriteAllText(h.Contests, "");
		s = After(h.Run(COMPETE), "show");
		Assert.Contains("AlertHead: Ingen tävling", s[0]);
		Assert.Contains("ActiveContest\tNONE", File.ReadAllText(h.Prefs));
	}

	/// <summary>
	/// "!stop\n!start" restarts the server between commands, so the friends tab's query carries a
	/// session the new server never issued.
	/// </summary>
	[Fact]
	public void Server_ErrorMessagesReachTheScreens()
	{
		using Harness h = new Harness();
		File.WriteAllText(h.Contests, "");
		string[] s = After(h.Run("send GUIFacebook\nsend GUILeaderboard\nshow\n!stop\n!start\nsend GUIFriendsTab\nshow"), "show");
		Assert.Contains("HighscoreGetContestlist -> error: HighscoreGetContestlist::No Contest Active", h.ServerLog);
		Assert.Contains("InformationLabel: Ingen tävling pågår just nu.", s[0]);
		// The restarted server forgot the session.
		Assert.Contains("HighscoreGetTopFriendList -> error: HighscoreGetTopFriendList::Unknown session", h.ServerLog);
		Assert.Contains("AlertHead: Ingen anslutning", s[1]);
	}

	/// <summary>
	/// Each extra account rides level 1 for 17 points on top of its seeded total, giving 317 and
	/// 217. Seed() with no pairs empties the prefs. Rows are cut to 18 characters: "1. " plus a
	/// 16-letter name makes 19, so the last letter is dropped.
	/// </summary>
	[Fact]
	public void Leaderboard_NamesCutAt18AndRowsInPositionOrder()
	{
		using Harness h = new Harness();
		foreach (string[] user in new[] { new[] { "1003", "Cecilia", "Carlsson", "300" }, new[] { "1002", "Bertil-Maximilian", "Berg", "200" } })
		{
			string account = Path.Combine(h.Dir, user[0] + ".txt");
			File.WriteAllText(account, "id=" + user[0] + "\nfirst_name=" + user[1] + "\nlast_name=" + user[2] + "\nemail=x@example.com\n");
			h.Seed("HasShownBetterWithFacebook=1", "TotalScore1=" + user[3]);
			h.Run("send GUIFacebook\n" + PRACTICE + "wait 21", account, "--autoturn");
		}
		h.Seed();
		string s = After(h.Run("send GUIFacebook\nsend GUILeaderboard\nsend GUIFriendsTab\nshow"), "show")[0]; // Anna, friend of both
		Assert.Contains("  Entry1Name: 1. Cecilia Carlsso\n  Entry1Score: 317\n  Entry2Name: 2. Bertil-Maximili\n  Entry2Score: 217\n", s);
		Assert.DoesNotContain("Entry3", s);
	}

	/// <summary>
	/// Without --autoturn, the lean comes from tilt. One lane is 2.75, so the second left swipe
	/// stays at -2.75. After the restart the right tilt still holds, which fails the left turn.
	/// </summary>
	[Fact]
	public void Lanes_ClampAtTheEdgeAndTurnsNeedTheirLean()
	{
		using Harness h = new Harness();
		h.Seed("HasShownBetterWithFacebook=1");
		string o = h.Run("send GUIPlayButton\nsend GUIPractice\nsend GUITutorialButton\ntilt left\nsend GUITutorialButton\nswipe left\nswipe left\ninspect SideMove\n"
			+ "wait 2.6\ntilt right\nwait 1.5\ninspect Player\nsend GUIPause\nsend GUIRestartLevel\nwait 6\nshow");
		Assert.Contains("local (-2.75, 0, 0)", After(o, "inspect SideMove")[0]);
		string player = After(o, "inspect Player")[0]; // a left turn leaning left, a right one leaning right
		Assert.Contains("Player: position (-40, 0, ", player);
		Assert.Contains("TurnFailed = False", player);
		Assert.Contains("panel: GameOverScreen", After(o, "show")[0]); // leaning right into the left turn
	}

	/// <summary>
	/// Harness(false) leaves port 5391 for this listener. Each record is
	/// {time|score|distance|gold|multiplier|magnet|health}. The Equal on the concatenation allows
	/// nothing but records, and the Skip/SkipLast check allows exactly three between the start and
	/// the finish.
	/// </summary>
	[Fact]
	public void Blob_RecordsEveryFiveSecondsReachHighscoreSave()
	{
		using Harness h = new Harness(false);
		using HttpListener server = new HttpListener();
		server.Prefixes.Add("http://127.0.0.1:5391/");
		server.Start();
		ConcurrentQueue<string> bodies = new ConcurrentQueue<string>();
		// Every request gets the login's answer: the other queries only need "ok".
		byte[] answer = Encoding.UTF8.GetBytes("{\"status\":\"ok\",\"data\":{\"sessionUID\":\"s1\",\"facebookId\":\"1001\",\"firstname\":\"Anna\",\"lastname\":\"Andersson\"}}");
		Task.Run(() =>
		{
			while (server.IsListening)
			{
				HttpListenerContext c = server.GetContext();
				bodies.Enqueue(new StreamReader(c.Request.InputStream).ReadToEnd());
				c.Response.OutputStream.Write(answer);
				c.Response.Close();
			}
		});
		h.Run("send GUIFacebook\n" + PRACTICE + "wait 9.6\nswipe right\nwait 12", null, "--autoturn");
		JsonElement save = JsonDocument.Parse(bodies.Single(b => b.Contains("\"HighscoreSave\""))).RootElement.GetProperty("params");
		string secret = save.GetProperty("secret").GetString();
		MatchCollection records = Regex.Matches(secret, @"\{(\d+)\|([\d.]+)\|(\d+)\|(\d+)\|(\d+)\|(\d+)\|(\d+)\}");
		Assert.Equal(secret, string.Concat(records.Select(m => m.Value)));
		Assert.Equal("{0|0|0|0|0|0|0}", records[0].Value); // at the start
		Assert.Equal(new[] { "5", "10", "15" }, records.Skip(1).SkipLast(1).Select(m => m.Groups[1].Value));
		string[] last = records.Last().Groups.Values.Skip(1).Select(g => g.Value).ToArray(); // at the finish
		Assert.Equal(save.GetProperty("time").GetInt32(), int.Parse(last[0]));
		Assert.Equal(23, Math.Round(float.Parse(last[1], System.Globalization.CultureInfo.InvariantCulture)));
		Assert.Equal(23, save.GetProperty("score").GetInt32());
		Assert.Equal(save.GetProperty("distance").GetInt32(), int.Parse(last[2]));
		Assert.Equal(new[] { "0", "1", "0", "0" }, last.Skip(3)); // gold, multiplier (the trick), magnet, health
		server.Stop();
	}

	/// <summary>
	/// Each probe block is 15 s plus 600 × 0.016 = 9.6 s of single frames, and a show follows every
	/// frame. "!stop" comes before the restart, so the first save succeeds and the second one
	/// fails.
	/// </summary>
	[Fact]
	public void Spinner_OnWhileTheSaveRunsOffAfterDoneAndAfterError()
	{
		using Harness h = new Harness();
		string probes = "wait 15\n" + string.Concat(Enumerable.Repeat("wait 0.016\nshow\n", 600)); // frame by frame
		string[] s = After(h.Run("send GUIFacebook\n" + PRACTICE + probes + "!stop\nsend GUIRestartLevel\n" + probes, null, "--autoturn"), "show");
		int[] on = Enumerable.Range(0, s.Length).Where(i => s[i].Contains("spinner on")).ToArray();
		Assert.Equal(2, on.Length); // one frame each: the level's save, done, then failed
		Assert.All(on, i => Assert.Contains("LevelScreen", s[i]));
		Assert.Contains("HighscoreSave -> ok", h.ServerLog);
		Assert.DoesNotContain("popup: AlertMessage", s[on[0] + 1]);
		Assert.Contains("popup: AlertMessage", s[on[1] + 1]);
	}
}
