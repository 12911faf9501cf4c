/*
 * Builds the GUI scene's hierarchy with GameScene.Make: a GUI root carrying BootState and
 * AudioPlayerPrefsHandler, a camera, a network spinner, a viewport camera, then every screen,
 * background and popup root under the camera in a fixed order. Roots come from Root, labels from
 * Labels, audio toggles from Toggle and single-clip animations from Anim. Sibling order matters
 * where two objects share a name, as the two AudioButtons do.
 */
using UnityEngine;

/// <summary>Builds "GUIAssemblyScene": the GUI object and every object the states look up, no art.</summary>
public static class GuiScene
{
	public static void Build()
	{
		GameObject gui = GameScene.Make("GUI", null, typeof(BootState), typeof(AudioPlayerPrefsHandler));
		Add<HelloEncryptionTest>("HelloEncryptionTest", gui.transform);
		Transform camera = Add<Camera>("Camera", gui.transform).transform;
		// Nested as _NetworkLoading, Animate, _NetworkActivity; the command runner prints "spinner
		// on" while this object is active.
		Add<UISprite>("_NetworkActivity", GameScene.Make("Animate", GameScene.Make("_NetworkLoading", camera).transform).transform);

		// A small second camera whose viewport follows two corner objects.
		UIViewport viewport = Add<UIViewport>("ViewportCamera", camera);
		viewport.sourceCamera = camera.camera;
		viewport.topLeft = GameScene.Make("ViewportTopLeft", viewport.transform).transform;
		// These are world positions set after parenting, so they do not depend on where the
		// viewport object sits.
		viewport.topLeft.position = new Vector3(-2, 1, 10);
		viewport.bottomRight = GameScene.Make("ViewportBottomRight", viewport.transform).transform;
		viewport.bottomRight.position = new Vector3(2, -1, 10);

		// MainMenuScreen comes before PauseScreen: both hold an AudioButton, and while the pause
		// screen leaves, the menu's must be found first. EndOfLevelState.GUIPause takes the
		// first active toggle, the one of PauseScreen (LevelScreen comes later).
		Transform menu = Root("MainMenuScreen", camera);
		Transform login = GameScene.Make("FacebookLoginButton", GameScene.Make("MainMenu", GameScene.Make("TopRightAnchor", menu).transform).transform, typeof(BoxCollider)).transform;
		Add<UITexture>("Texture", login);
		Toggle("AudioButton", menu);
		Add<DynamicContentManager>("DynamicContentButton", menu).link = "https://example.com/news";
		DisableGameObjectOnLoggedOut badge = Add<DisableGameObjectOnLoggedOut>("LoggedInBadge", menu);
		// The badge lists a UISprite on its own object as the behaviour it disables.
		badge.behavioursToDisable = new Behaviour[] { badge.gameObject.AddComponent<UISprite>() };

		Root("BetterWithFacebook", camera);
		// Four labels sit directly under GameModeSelect.
		Labels(Root("GameModeSelect", camera), "PracticeLevelLabel", "PracticeScoreLabel", "CompeteLevelLabel", "CompeteScoreLabel");
		Root("FacebookRequired", camera);
		Root("RulesScreen", camera);
		Root("HowToPlayScreen", camera);

		Transform ingame = Root("IngameScreen", camera);
		Labels(ingame, "IngameLevelLabel", "IngameScoreLabel");
		Anim("JumpingTutorialRoot", ingame, "TrickTutorialPopup");

		Transform pause = Root("PauseScreen", camera);
		// The pause background is drawn at 0.6 alpha.
		Add<UISprite>("PAUSE_BG", pause).alpha = 0.6f;
		Toggle("AudioButton", pause);

		Transform level = Root("LevelScreen", camera);
		Labels(level, "TotalScoreLabel", "LevelScoreLabel", "LevelLabel", "LevelUnlockedLabel");
		Anim("AnimatedBar_Root", level, "FillBar");
		Anim("Animated_HandTexture", level, "HandTurn");

		Labels(Root("GameOverScreen", camera), "GameOverLevelLabel");

		Transform board = Root("LeaderboardScreen", camera);
		Add<UISlicedSprite>("_topBarWhite", board);
		Add<UISlicedSprite>("_bottomBarWhite", board);
		Transform ribbon = GameScene.Make("MeRibbon", board).transform;
		Labels(ribbon, "MyName", "MyScore");
		Add<UITexture>("MyTexture", ribbon);
		Add<UISlicedSprite>("_ribbonWhite", ribbon);
		Add<UISlicedSprite>("_ribbonOverlayWhite", ribbon);
		Labels(board, "InformationLabel");
		GameScene.Make("FacebookBtn", board, typeof(BoxCollider));
		// Ten entries, each with children named after it, such as Entry3Name, Entry3Score and
		// Entry3Picture.
		for (int i = 1; i <= 10; i++)
		{
			HighscoreEntry entry = Add<HighscoreEntry>("Entry" + i, board);
			entry.nameLabel = Add<UILabel>(entry.name + "Name", entry.transform);
			entry.scoreLabel = Add<UILabel>(entry.name + "Score", entry.transform);
			entry.picture = Add<UITexture>(entry.name + "Picture", entry.transform);
		}

		// Its name starts with "BG", so the command runner's show lists it as a background, like
		// the six roots below.
		GUIBackgroundSwitcher switcher = Root("BGMainMenu", camera).gameObject.AddComponent<GUIBackgroundSwitcher>();
		switcher.defaultBackground = Add<UISprite>("BGMainMenuDefault", switcher.transform);
		switcher.otherBackground = Add<UISprite>("BGMainMenuOther", switcher.transform);
		foreach (string background in new[] { "BGGamemodeSelect", "BGHowToPlayA", "BGHowToPlayB", "BGGameOver", "BGLevelComplete", "BGLeaderboard" })
			Root(background, camera);

		// AlertMessage, ConfirmQuit and ConfirmEraseTrainingScore are the popup names the command
		// runner lists; renaming one here needs the same change there.
		Labels(Root("AlertMessage", camera), "AlertHead", "AlertBody", "AlertOk");
		Root("ConfirmQuit", camera);
		Root("ConfirmEraseTrainingScore", camera);
	}

	static T Add<T>(string pName, Transform pParent) where T : Component
	{
		// Makes an object holding only T and returns that component.
		return (T)GameScene.Make(pName, pParent, typeof(T)).GetComponent(typeof(T));
	}

	/// <summary>A panel, background or popup root: the Panel marker and its UIPanel.</summary>
	static Transform Root(string pName, Transform pParent)
	{
		// Every root carries Panel, the marker that the command runner's show filters on.
		return GameScene.Make(pName, pParent, typeof(Panel), typeof(UIPanel)).transform;
	}

	static void Labels(Transform pParent, params string[] pNames)
	{
		foreach (string name in pNames)
			Add<UILabel>(name, pParent);
	}

	static void Toggle(string pName, Transform pParent)
	{
		// The BoxCollider sits beside the toggle, and the On and Off sprites are its children.
		UIToggleButton toggle = GameScene.Make(pName, pParent, typeof(UIToggleButton), typeof(BoxCollider)).GetComponent<UIToggleButton>();
		toggle.onSprite = Add<UISprite>("On", toggle.transform);
		toggle.offSprite = Add<UISprite>("Off", toggle.transform);
	}

	/// <summary>An object whose Animation holds one clip, also its default clip.</summary>
	static void Anim(string pName, Transform pParent, string pClip)
	{
		Animation animation = Add<Animation>(pName, pParent);
		// The clip is named before AddClip, so it is stored under pClip and is also the default
		// clip.
		animation.clip = new AnimationClip();
		animation.clip.name = pClip;
		animation.AddClip(animation.clip, pClip);
	}
}
