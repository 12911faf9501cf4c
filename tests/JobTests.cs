using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Harness;

/// <summary>One test for each job of ../shared/JOBS.md, through the example's typed commands.</summary>
public class JobTests
{
	// Menu → mode select (skipping the Facebook offer when it shows) → practice → both tutorial pages.
	public const string PRACTICE = "send GUIPlayButton\nsend GUIBetterWithFacebookSkip\nsend GUIPractice\nsend GUITutorialButton\nsend GUITutorialButton\n";

	/// <summary>
	/// Boots with the sound saved as off. The Facebook and Google objects are created in that
	/// order, the boot event reaches the analytics log, and the music clip still reports playing
	/// while the button shows off.
	/// </summary>
	[Fact]
	public void Job01_BootReachesTheMenu()
	{
		using Harness h = new Harness();
		h.Seed("AudioToggle=0");
		string o = h.Run("show\ninspect GUI\ninspect AudioButton");
		Assert.Contains("Create Facebook\nCreate Google\n", o);
		Assert.Contains("State Changed to MainMenuState", o);
		Assert.Contains("analytics hit: v=1&t=event&ec=App&ea=Boot", h.ServerLog);
		Assert.Contains("panel: MainMenuScreen  background: BGMainMenu  popup: None", After(o, "show")[0]);
		// Without RegexOptions.Singleline the ".*" cannot cross a newline, so isPlaying must come
		// exactly two lines below the clip line.
		Assert.Matches("clip = Jazzy_3_loop\n.*\n    isPlaying = True", After(o, "inspect GUI")[0]);
		Assert.Contains("toggleOn = False", After(o, "inspect AudioButton")[0]);
	}

	/// <summary>
	/// With no server, the login from the Facebook offer ends in an alert over the main menu. After
	/// OK, Play goes straight to mode select, so the offer is not shown a second time.
	/// </summary>
	[Fact]
	public void Job02_PlayOffersFacebookOnceAndLoginFailureAlerts()
	{
		using Harness h = new Harness(false); // the backend login fails
		string o = h.Run("send GUIPlayButton\nshow\nsend GUIBetterWithFacebookLogin\nshow\nsend GUIAlertOk\nsend GUIPlayButton\nshow");
		string[] s = After(o, "show");
		Assert.Contains("panel: BetterWithFacebook ", s[0]);
		Assert.Contains("panel: MainMenuScreen  background: BGMainMenu  popup: AlertMessage", s[1]);
		Assert.Contains("AlertHead: Ingen anslutning", s[1]);
		Assert.Contains("panel: GameModeSelect  background: BGGamemodeSelect  popup: None", s[2]);
	}

	[Fact]
	public void Job03_Rules()
	{
		using Harness h = new Harness();
		string[] s = After(h.Run("send GUIRules\nshow\nsend GUIBackButton\nshow"), "show");
		Assert.Contains("panel: RulesScreen  background: BGMainMenu", s[0]);
		Assert.Contains("panel: MainMenuScreen  background: BGMainMenu", s[1]);
	}

	[Fact]
	public void Job04_DynamicContentOpensItsLink()
	{
		using Harness h = new Harness();
		Assert.Contains("OpenURL: https://example.com/news", After(h.Run("send GUIDynamicContent"), "send GUIDynamicContent")[0]);
	}

	/// <summary>
	/// The two clicks are the [0] and [1] blocks of "click AudioButton", and the two camera
	/// inspections line up with them. Off means volume 0 with the Off child active; On means volume
	/// 1 with the On child active.
	/// </summary>
	[Fact]
	public void Job05_AudioButtonTogglesTheVolume()
	{
		using Harness h = new Harness();
		string o = h.Run("click AudioButton\ninspect AudioButton\ninspect Off\ninspect Main Camera\nclick AudioButton\ninspect On\ninspect Main Camera");
		Assert.Contains("Audio Off", After(o, "click AudioButton")[0]);
		Assert.Contains("toggleOn = False", After(o, "inspect AudioButton")[0]);
		Assert.DoesNotContain("(disabled)", After(o, "inspect Off")[0]);
		Assert.Contains("AudioListener\n    volume = 0\n", After(o, "inspect Main Camera")[0]);
		Assert.Contains("Audio On", After(o, "click AudioButton")[1]);
		Assert.DoesNotContain("(disabled)", After(o, "inspect On")[0]);
		Assert.Contains("AudioListener\n    volume = 1\n", After(o, "inspect Main Camera")[1]);
	}

	/// <summary>
	/// Escape on the main menu has no screen to go back to, so it raises ConfirmQuit. Yes ends the
	/// process; later input goes to a closed pipe, and Run ignores the IOException that can raise.
	/// </summary>
	[Fact]
	public void Job06_EscapeWithoutHistoryAsksToQuit()
	{
		using Harness h = new Harness();
		string o = h.Run("key Escape\nshow\nsend GUIConfirmQuitNo\nshow\nkey Escape\nsend GUIConfirmQuitYes\nshow");
		string[] s = After(o, "show");
		Assert.Contains("popup: ConfirmQuit", s[0]);
		Assert.Contains("panel: MainMenuScreen  background: BGMainMenu  popup: None", s[1]);
		Assert.Equal(2, s.Length); // Yes quit the game: the last show never ran
	}

	/// <summary>
	/// The first press logs in with the default stub account, so Play skips the offer. The second
	/// press logs out, which is why OnLogout is in the [1] block. The last Run is a new process on
	/// the same prefs with the server stopped.
	/// </summary>
	[Fact]
	public void Job07_FacebookLoginAndLogout()
	{
		using Harness h = new Harness();
		string o = h.Run("send GUIFacebook\nsend GUIPlayButton\nshow\nkey Escape\nsend GUIFacebook\nsend GUIPlayButton\nshow");
		Assert.Contains("UserCreateOrLogin -> ok: Anna Andersson (1001)", h.ServerLog);
		Assert.Contains("UserUpdateFriendList -> ok: 2 friends of 1001", h.ServerLog);
		Assert.Contains("ec=Facebook&ea=Login", h.ServerLog);
		string[] s = After(o, "show");
		Assert.Contains("panel: GameModeSelect ", s[0]); // logged in: no Facebook offer
		Assert.Contains("OnLogout", After(o, "send GUIFacebook")[1]);
		Assert.Contains("panel: BetterWithFacebook ", s[1]);
		h.Stop();
		Assert.Contains("AlertHead: Ingen anslutning", After(h.Run("send GUIFacebook\nshow"), "show")[0]);
	}

	/// <summary>
	/// The seeded keys map mode 1 to the practice labels and mode 0 to the compete labels. Totals
	/// are zero-padded to four digits, so 321 prints as 0321. Answering Yes resets only practice
	/// and sends ClearUserScores for the logged-in user; this is why the test logs in first.
	/// </summary>
	[Fact]
	public void Job08_ModeSelectAndErasingPractice()
	{
		using Harness h = new Harness();
		h.Seed("HasShownBetterWithFacebook=1", "BestLevel1=4", "TotalScore1=321", "BestScore1=9", "BestLevel0=2", "TotalScore0=55");
		string o = h.Run("send GUIFacebook\nsend GUIPlayButton\nshow\nsend GUITrashbin\nshow\nsend GUIConfirmEraseTrainingScoreNo\nshow\nsend GUITrashbin\nsend GUIConfirmEraseTrainingScoreYes\nshow");
		string[] s = After(o, "show");
		Assert.Contains("PracticeLevelLabel: Nivå 4\n  PracticeScoreLabel: 0321\n  CompeteLevelLabel: Nivå 2\n  CompeteScoreLabel: 0055", s[0]);
		Assert.Contains("popup: ConfirmEraseTrainingScore", s[1]);
		Assert.Contains("popup: None", s[2]);
		Assert.Contains("PracticeScoreLabel: 0321", s[2]);
		Assert.Contains("PracticeLevelLabel: Nivå 1\n  PracticeScoreLabel: 0000\n  CompeteLevelLabel: Nivå 2\n  CompeteScoreLabel: 0055", s[3]);
		Assert.Contains("ClearUserScores -> ok: 1001 mode 1 cleared", h.ServerLog);
	}

	/// <summary>
	/// BestLevel1=3 makes the practice ride start at level 3, after tutorial page A and then page
	/// B.
	/// </summary>
	[Fact]
	public void Job09_PracticeTutorialThenRideAtTheBestLevel()
	{
		using Harness h = new Harness();
		h.Seed("HasShownBetterWithFacebook=1", "BestLevel1=3");
		string[] s = After(h.Run("send GUIPlayButton\nsend GUIPractice\nshow\nsend GUITutorialButton\nshow\nsend GUITutorialButton\nshow"), "show");
		Assert.Contains("panel: HowToPlayScreen  background: BGHowToPlayA", s[0]);
		Assert.Contains("panel: HowToPlayScreen  background: BGHowToPlayB", s[1]);
		Assert.Contains("panel: IngameScreen  background: None", s[2]);
		Assert.Contains("IngameLevelLabel: Nivå 3", s[2]);
		Assert.Contains("ec=Game&ea=Start&el=practice", h.ServerLog);
	}

	/// <summary>
	/// Skip on FacebookRequired returns to mode select. Logging in there with no contest saved in
	/// prefs raises the new-contest alert, and its OK opens tutorial page A. "!stop" waits until
	/// Escape has been handled, so the Compete after it finds the server gone.
	/// </summary>
	[Fact]
	public void Job10_CompeteNeedsFacebookThenTheContest()
	{
		using Harness h = new Harness();
		string o = h.Run("send GUIPlayButton\nsend GUIBetterWithFacebookSkip\nsend GUICompete\nshow\nsend GUIBetterWithFacebookSkip\nshow\n"
			+ "send GUICompete\nsend GUIBetterWithFacebookLogin\nshow\nsend GUIAlertOk\nshow\nkey Escape\n!stop\nsend GUICompete\nshow");
		string[] s = After(o, "show");
		Assert.Contains("panel: FacebookRequired ", s[0]);
		Assert.Contains("panel: GameModeSelect ", s[1]);
		Assert.Contains("popup: AlertMessage", s[2]);
		Assert.Contains("AlertHead: Ny tävling!", s[2]);
		Assert.Contains("background: BGHowToPlayA  popup: None", s[3]);
		Assert.Contains("AlertHead: Ingen anslutning", s[4]);
	}

	/// <summary>
	/// Times count from the last tutorial press. The trick swipe comes at 5.05 + 3.9 = 8.95 s, and
	/// the multiplier is checked 3 s later. The camera, the pursuers and the pickups are checked at
	/// 15.95 s.
	/// </summary>
	[Fact]
	public void Job11_TheRide()
	{
		using Harness h = new Harness();
		string o = h.Run(PRACTICE + "show\nswipe up\ninspect JumpTarget\nwait 5.05\ninspect Player\ninspect GameInterface\nwait 3.9\nswipe right\ninspect JumpingTutorialRoot\n"
			+ "wait 3\ninspect Multiplier\ninspect GameInterface\nwait 4\ninspect TheWoman\ninspect ChunkPickup(Clone)\ninspect Others\ninspect PlayerCamera\ninspect Player\nshow", null, "--autoturn");
		string[] s = After(o, "show");
		Assert.Contains("IngameLevelLabel: Nivå 1", s[0]);
		Assert.InRange(Num(After(o, "inspect JumpTarget")[0], @"local \(0, ([\d.]+), 0\)"), 1, 5); // the jump
		// Assert.Equal(double, double, int) rounds both values to one decimal place. So x must
		// round to -40.0, which is about 0.05 of tolerance, not 1.
		Assert.Equal(-40, Num(After(o, "inspect Player")[0], @"position \(([-\d.]+),"), 1); // a left, then a right turn
		Assert.Contains("Lives = 1", After(o, "inspect GameInterface")[0]); // the obstacle
		Assert.Matches(@"TrickTutorialPopup: enabled True time [\d.]+ speed 1\n", After(o, "inspect JumpingTutorialRoot")[0]);
		Assert.Contains("active True", After(o, "inspect Multiplier")[0]); // the trick's reward
		Assert.Contains("ScoreMultiplier = 0.1\n", After(o, "inspect GameInterface")[1]);
		Assert.Contains("playingClip = DriveBy", After(o, "inspect TheWoman")[0]);
		Assert.Contains("ChunkPickup(Clone): position", After(o, "inspect ChunkPickup(Clone)")[0]);
		// Reads the third coordinate from the last block of a name, so Player's value comes from
		// its second inspection, made together with the camera and the pursuers.
		Func<string, float> z = name => Num(After(o, "inspect " + name).Last(), @"position \([^,]+, [^,]+, ([-\d.]+)\)");
		Assert.InRange(z("Player") - z("PlayerCamera"), 5, 40); // the camera and the pursuers follow
		Assert.InRange(z("Player") - z("Others"), 5, 40);
		Assert.InRange(Num(s[1], @"Poäng (\d+)"), 10, 30);
	}

	/// <summary>
	/// Element 0 of each Player block is the echoed command, so p holds the first printed line of
	/// each block. The shows in s are, in order: pause, resume, Escape, app pause, restart and
	/// quit.
	/// </summary>
	[Fact]
	public void Job12_Pause()
	{
		using Harness h = new Harness();
		string o = h.Run(PRACTICE + "wait 4\nsend GUIPause\nshow\ninspect Player\nwait 1\ninspect Player\nsend GUIResumeGame\nshow\ninspect Player\n"
			+ "key Escape\nshow\nsend GUIResumeGame\npause\nshow\nsend GUIRestartLevel\nshow\ninspect Player\n"
			+ "wait 9.5\nsend GUIPause\nsend GUIRestartLevel\nwait 1\nswipe right\nwait 1\ninspect SideMove\nsend GUIPause\nsend GUIQuit\nshow", null, "--autoturn");
		string[] s = After(o, "show"), p = After(o, "inspect Player").Select(b => b.Split('\n')[1]).ToArray();
		Assert.Contains("panel: PauseScreen", s[0]);
		Assert.Equal(p[0], p[1]); // time stands still
		Assert.Contains("panel: IngameScreen", s[1]);
		Assert.NotEqual(p[1], p[2]);
		Assert.Contains("panel: PauseScreen", s[2]); // Escape
		Assert.Contains("panel: PauseScreen", s[3]); // the app pausing
		Assert.Contains("panel: IngameScreen", s[4]);
		Assert.StartsWith("Player: position (0, 0, ", p[3]); // back at the start
		Assert.Contains("local (2.75, 0, 0)", After(o, "inspect SideMove")[0]); // a restart in the trick window leaves swipes working
		Assert.Contains("panel: MainMenuScreen", s[5]);
	}

	/// <summary>
	/// By 21 s, level 1 has ended with 17 points. Level numbers pad to three digits and the total
	/// to four. The fill bar's time must be at least 1, and the hand's must lie in [0.1, 1). The
	/// offer was already shown inside PRACTICE, so Play after quitting goes to mode select.
	/// </summary>
	[Fact]
	public void Job13_LevelComplete()
	{
		using Harness h = new Harness();
		string o = h.Run(PRACTICE + "wait 21\nshow\ninspect AnimatedBar_Root\ninspect Animated_HandTexture\nsend GUIFacebookShareButton\n"
			+ "send GUINextLevel\nshow\nsend GUIPause\nsend GUIQuit\nsend GUIPlayButton\nshow", null, "--autoturn");
		string[] s = After(o, "show");
		Assert.Contains("panel: LevelScreen  background: BGLevelComplete", s[0]);
		Assert.Contains("  LevelScoreLabel: 17\n  LevelLabel: Nivå 001 klar!\n  LevelUnlockedLabel: Nivå 002 upplåst", s[0]);
		Assert.Contains("TotalScoreLabel: 0017", s[0]);
		Assert.Matches(@"FillBar: enabled True time [1-9][\d.]* speed 3", After(o, "inspect AnimatedBar_Root")[0]);
		Assert.Matches(@"HandTurn: enabled True time 0\.[1-9]\d* speed 1", After(o, "inspect Animated_HandTexture")[0]);
		Assert.Contains("Facebook dialog feed: caption=Jag har 17 poäng!, description=Jag har samlat 17 poäng. Kan du slå det?, link=https://example.com/, name=Mitt nya rekord, picture=https://example.com/share.png", o);
		Assert.Contains("IngameLevelLabel: Nivå 2", s[1]);
		Assert.Contains("PracticeLevelLabel: Nivå 2\n  PracticeScoreLabel: 0017", s[2]); // saved
	}

	/// <summary>
	/// Without --autoturn, the ride has reached game over by 6 s. The fail label practice%3A1 is
	/// "practice:1" in URL encoding.
	/// </summary>
	[Fact]
	public void Job14_GameOver()
	{
		using Harness h = new Harness();
		string o = h.Run(PRACTICE + "wait 6\nshow\nsend GUIRestartLevel\nshow\nwait 6\nsend GUIQuitButton\nshow");
		string[] s = After(o, "show");
		Assert.Contains("panel: GameOverScreen  background: BGGameOver", s[0]);
		Assert.Contains("GameOverLevelLabel: Slut på nivå 1", s[0]);
		Assert.Contains("ec=Level&ea=Fail&el=practice%3A1", h.ServerLog);
		Assert.Contains("panel: IngameScreen", s[1]);
		Assert.Contains("panel: MainMenuScreen", s[2]);
	}

	/// <summary>
	/// Logged out, the screen shows a login prompt, the Facebook button and the contest tab's tint.
	/// Logging in from there hides both, switches to the friends tab and lists the player by first
	/// name only.
	/// </summary>
	[Fact]
	public void Job15_Leaderboard()
	{
		using Harness h = new Harness();
		string o = h.Run("send GUILeaderboard\nshow\ninspect FacebookBtn\ninspect _topBarWhite\nsend GUIFacebookLogin\nshow\ninspect FacebookBtn\ninspect _topBarWhite\nsend GUIBackButton\nshow");
		string[] s = After(o, "show");
		Assert.Contains("panel: LeaderboardScreen  background: BGLeaderboard", s[0]);
		Assert.Contains("InformationLabel: Logga in med Facebook för att se topplistan.", s[0]);
		Assert.Contains("FacebookBtn: position (0, 0, 0) local (0, 0, 0) rotation (0, 0, 0) active True", After(o, "inspect FacebookBtn")[0]);
		Assert.Contains("color = (0, 0.667, 0.941, 1)", After(o, "inspect _topBarWhite")[0]); // the contest tab's tint
		Assert.Contains("MyName: Anna\n  MyScore: 0\n", s[1]);
		Assert.DoesNotContain("InformationLabel", s[1]);
		Assert.Contains("active False", After(o, "inspect FacebookBtn")[1]);
		Assert.Contains("color = (0.937, 0.514, 0, 1)", After(o, "inspect _topBarWhite")[1]); // the friends tab's
		Assert.Contains("HighscoreGetTopFriendList -> ok", h.ServerLog);
		Assert.Contains("panel: MainMenuScreen", s[2]);
	}

	/// <summary>
	/// Each "GA: start:" URL must later print "GA: ok:", and the server must log its query, which
	/// is the part after '?'. The last Run boots with the server stopped and no commands, and its
	/// failed line must carry some text after the URL.
	/// </summary>
	[Fact]
	public void Job16_AnalyticsHitsTheCollector()
	{
		using Harness h = new Harness();
		string o = h.Run("send GUIPlayButton\nsend GUIBetterWithFacebookSkip\nsend GUIPractice");
		string[] started = Regex.Matches(o, @"GA: start: (\S+)").Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal(2, started.Length); // boot, game start
		foreach (string url in started)
		{
			Assert.Contains("GA: ok: " + url + "\n", o);
			Assert.Contains("analytics hit: " + url.Split('?')[1] + "\n", h.ServerLog);
		}
		h.Stop();
		Assert.Matches(@"GA: failed: http://127.0.0.1:5391/collect\?v=1&t=event&ec=App&ea=Boot&el=&ev=0 \S", h.Run(""));
	}

	/// <summary>
	/// The [1] blocks are read after ChooseMan, which restores pitch 1 and the Man texture. The
	/// trailing "\n" pins the mesh name to exactly Woman.
	/// </summary>
	[Fact]
	public void Job17_CharacterSelection()
	{
		using Harness h = new Harness();
		string o = h.Run("send ChooseWoman\ninspect RiderMesh\ninspect PersonOnBridge\ninspect PhoneSprite\ninspect SummarySprite\ninspect HopMedel2\n"
			+ "inspect WaterLilyJump\ninspect LevelBuilder\ninspect Player\nsend ChooseMan\ninspect HopMedel2\ninspect PhoneSprite");
		Assert.Contains("sharedMesh = Woman\n", After(o, "inspect RiderMesh")[0]);
		Assert.Contains("sharedMesh = WomanOnBridge", After(o, "inspect PersonOnBridge")[0]);
		Assert.Contains("mainTexture = WomanPhone", After(o, "inspect PhoneSprite")[0]);
		Assert.Contains("mainTexture = WomanSummary", After(o, "inspect SummarySprite")[0]);
		Assert.Contains("pitch = 1.3\n", After(o, "inspect HopMedel2")[0]);
		Assert.Contains("clip = WomanWaterLilyJump", After(o, "inspect WaterLilyJump")[0]);
		Assert.Contains("ladyFromThreeSound = WomanPhoneCall", After(o, "inspect LevelBuilder")[0]);
		Assert.Contains("deathEffect = WomanDeathEffect", After(o, "inspect Player")[0]);
		Assert.Contains("bigJumpAudioSource = WomanSuperJump", After(o, "inspect Player")[0]);
		Assert.Contains("pitch = 1\n", After(o, "inspect HopMedel2")[1]);
		Assert.Contains("mainTexture = ManPhone", After(o, "inspect PhoneSprite")[1]);
	}

	/// <summary>
	/// Each scene script is checked through a trace it leaves on its object. BikeLoop is inspected
	/// at 0 s, at 0.4 s, and 2.7 s into the ride.
	/// </summary>
	[Fact]
	public void Job18_SceneScripts()
	{
		using Harness h = new Harness();
		string o = h.Run("inspect ViewportCamera\ninspect BGMainMenuDefault\ninspect BGMainMenuOther\ninspect Water\ninspect BikeLoop\nwait 0.4\ninspect BikeLoop\n"
			+ "inspect LoggedInBadge\nsend GUIFacebook\nsend GUIRules\nsend GUIBackButton\ninspect LoggedInBadge\n"
			+ PRACTICE + "wait 2.7\ninspect TurnLeftEffect\ninspect AudioControl\ninspect BikeLoop\nwait 7\ninspect TrickReadyEffect", null, "--autoturn");
		Assert.Contains("rect = (0.396, 0.413, 0.208, 0.173)\n", After(o, "inspect ViewportCamera")[0]); // UIViewport
		Assert.Contains("orthographicSize = 0.173\n", After(o, "inspect ViewportCamera")[0]);
		Assert.Contains("  UISprite\n", After(o, "inspect BGMainMenuDefault")[0]); // GUIBackgroundSwitcher
		Assert.Contains("  UISprite (disabled)\n", After(o, "inspect BGMainMenuOther")[0]);
		Assert.Contains("  Twirly\n", After(o, "inspect Water")[0]); // RuntimeTwirlyfier
		float[] pitch = After(o, "inspect BikeLoop").Select(b => Num(b, @"pitch = ([\d.]+)")).ToArray(); // PitchAnimator
		Assert.NotEqual(pitch[0], pitch[1]);
		Assert.All(pitch, f => Assert.InRange(f, 1, 1.2f));
		Assert.Contains("active False", After(o, "inspect LoggedInBadge")[0]); // DisableGameObjectOnLoggedOut
		Assert.Contains("active True\n  Transform\n  DisableGameObjectOnLoggedOut\n  UISprite\n", After(o, "inspect LoggedInBadge")[1]);
		Assert.Contains("active True\n  Transform\n  DelayRendererOnEnable\n  MeshRenderer\n    enabled = True", After(o, "inspect TurnLeftEffect")[0]);
		Assert.Contains("Instance = AudioControl", After(o, "inspect AudioControl")[0]);
		Assert.Contains("isPlaying = True", After(o, "inspect BikeLoop")[2]); // AudioControl.StartBikeLoop
		Assert.Contains("ScaleAnim\n  MeshRenderer\n    enabled = True", After(o, "inspect TrickReadyEffect")[0]);
	}

	/// <summary>
	/// Needs no server and no commands. At boot the game prints the Base64 text between two lines
	/// of the plain string, and it must decode to 32 bytes that do not contain that string.
	/// </summary>
	[Fact]
	public void Job19_HelloEncryption()
	{
		using Harness h = new Harness(false);
		Match m = Regex.Match(h.Run(""), "\noriginalstring\n(\\S+)\noriginalstring\n");
		Assert.True(m.Success);
		byte[] cipher = Convert.FromBase64String(m.Groups[1].Value);
		Assert.Equal(32, cipher.Length); // one 32-byte Rijndael block
		Assert.DoesNotContain("originalstring", System.Text.Encoding.UTF8.GetString(cipher));
	}
}
