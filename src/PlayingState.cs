/*
 * Drives the in-game screen. StartSlow starts the game, waits until loading is done, then shows
 * the HUD, resets the jump tutorial animation and marks the state ready. Each frame, Update
 * handles Escape, plays the tutorial once trick mode begins, moves to game over or end of level
 * when the game stops, and appends a stats snapshot to LevelSession.Secret every five seconds. GUI
 * callbacks drive pause, resume, quit and restart; restart reruns StartSlow inside a coroutine
 * behind an opaque pause background. While this state is active the camera clears only depth, and
 * End sets it back to clearing colour.
 */
using UnityEngine;
using System.Collections;

public class PlayingState : AGameState
{
	private enum State {PAUSE_SCREEN, RUNNING};
	private State state;
	
	UILabel scoreLabel;
	UILabel levelLabel;
	
	/// <summary>
	/// The field is static, so once the tutorial has played it stays off for later levels and for
	/// later instances of this state in the same run.
	/// </summary>
	private static bool _hasShownJumpingTutorial = false;

	private Animation jumpTutorialAnimation;

	private bool isInited = false;


	public override void Begin()
	{
		StartCoroutine(StartSlow());
	}

	private IEnumerator StartSlow()
	{
		transform.GetComponentInChildren<Camera>().clearFlags = CameraClearFlags.Depth;

		LevelSession.ClearGameData();

		if (GameInterface.Instance != null)
		{
			GameInterface.Instance.StartGame();
			
			// Everything below needs the loaded level, so setup waits here one frame at a time.
			while (!GameInterface.Instance.LoadingDone)
			{
				yield return null;
			}
		}
		
		state = State.RUNNING;
		BringInPanel("IngameScreen");
		BringInBackground("None");
		BringInPopup("None");
		musicHandler.PlayMusic("Forrest_hunt_loop_1_3");
		
		scoreLabel = this.SearchElement<UILabel>("IngameScoreLabel");
		levelLabel = this.SearchElement<UILabel>("IngameLevelLabel");
		
		
		UpdateLabels();
		UpdateBlob();

		//Google analytics start
		GoogleAnalyticsTre.LevelStart(LevelSession.ModeString, LevelSession.Level);

		isInited = true;

		jumpTutorialAnimation = SearchElement<Animation>("JumpingTutorialRoot");
		// Time 0 and speed 0 hold the tutorial on its first frame; Update later sets speed to 1 to
		// play it.
		jumpTutorialAnimation["TrickTutorialPopup"].enabled = true;
		jumpTutorialAnimation["TrickTutorialPopup"].time = 0f;
		jumpTutorialAnimation["TrickTutorialPopup"].speed = 0f;
		jumpTutorialAnimation.Play();

	}
	
	private float blobTime = 0.0f;
	private float blobInterval = 5.0f;
	
	private void UpdateLabels()
	{
		levelLabel.text = Globalizer.GetLocalizedPhrase("6.1level").Replace("#", LevelSession.Level.ToString());
		scoreLabel.text = Globalizer.GetLocalizedPhrase("6.1score").Replace("#", FormatScore(LevelSession.Score, 4));
	}
	
	public override void Update()
	{
		// Dont do anything in first frame to avoid going to pause
		// straight away, because escape is key binded to pause.
		if (!isInited)
		{
			return;
		}

		// Escape on the pause screen quits to the main menu; otherwise it opens the pause screen.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (state == State.PAUSE_SCREEN)
			{
				ChangeState<MainMenuState>();
			}
			else
			{
				GUIPause();
			}
		}

		//Turning off jumping tutorial.
		if (!_hasShownJumpingTutorial && PlayerMovement.InTrickMode)
		{
			jumpTutorialAnimation["TrickTutorialPopup"].time = 0f;
			jumpTutorialAnimation["TrickTutorialPopup"].speed = 1f;
			_hasShownJumpingTutorial = true;
		}
		
		
		if (GameInterface.Instance != null)
		{
			if (GameInterface.Instance.GameState == GameInterface.State.Stopped)
			{
				// Failure is checked before level completion, and a final snapshot is appended
				// before leaving the state.
				if (GameInterface.Instance.TurnFailed || GameInterface.Instance.Lives <= 0)
				{
					UpdateBlob();
					ChangeState<GameOverState>();
				}
				else if (GameInterface.Instance.LevelDone)
				{
					UpdateBlob();
					ChangeState<EndOfLevelState>();
				}
			}
			else
			{
				//Blobbing.
				blobTime += Time.deltaTime;
				
				// blobTime adds up scaled frame time; after 5 seconds it resets to zero and one
				// snapshot is appended.
				if (blobTime >= blobInterval)
				{
					blobTime = 0.0f;
					UpdateBlob();
				}
			}
		}
		
		UpdateLabels();
	}
	
	private void UpdateBlob()
	{
		// Appends one group in the form {time|score|distance|gold|multiplier|magnet|health}, with
		// time and distance rounded; for example Time 12.6, Score 340 and Distance 99.4 start the
		// group as {13|340|99|. Each call makes the string longer; it is never replaced.
		string temp = LevelSession.Secret;
		temp += "{";
		temp += Mathf.RoundToInt(LevelSession.Time);
		temp += "|";
		
		temp += LevelSession.Score;
		temp += "|";
		
		temp += Mathf.RoundToInt(LevelSession.Distance);
		temp += "|";
		
		temp += LevelSession.Gold;
		temp += "|";
				
		temp += LevelSession.Multiplier;
		temp += "|";
				
		temp += LevelSession.Magnet;
		temp += "|";
				
		temp += LevelSession.Health;
		temp += "}";
		
		LevelSession.Secret = temp;
	}	

	/// <summary>
	/// This runs whether pPause is true or false, so returning to the app also lands on the pause
	/// screen.
	/// </summary>
	public void OnApplicationPause(bool pPause)
	{
		// This also catches the "in-game-home-button" case
		GUIPause();	
	}
	
	/// <summary>
	/// Pauses the game replaces the ingame GUI with the pausescreen.
	/// </summary>
	public void GUIPause()
	{
		// The guard makes repeated calls harmless, so the Escape key and OnApplicationPause don't
		// reopen the panel or pause twice.
		if (state != State.PAUSE_SCREEN)
		{
			BringInPanel("PauseScreen");
		
			state = State.PAUSE_SCREEN;

			SearchElement<UIToggleButton>("AudioButton")._doneAutomaticChange = false;
			SearchElement<UIToggleButton>("AudioButton").changeTo = AudioToggle.toggle;

			if (GameInterface.Instance != null)
			{
				GameInterface.Instance.PauseGame();
			}
		}
	}
	
	/// <summary>
	/// Called from the pausescreen's quit button, or from aaaany other that wants to quit the game prematurely.
	/// </summary>
	public void GUIQuit()
	{
		if (GameInterface.Instance != null)
		{
			GameInterface.Instance.StopGame();
		}
		
		ChangeState<MainMenuState>();
	}
	
	/// <summary>
	/// When in ingamescreen, not endofgamescreen or in extended pausescreen view.
	/// If restart is misused, it will destroy all coins and the player, but not the scores.
	/// </summary>
	public void GUIRestartLevel()
	{
		// A restart can only begin from a paused game whose level has finished loading.
		if (GameInterface.Instance != null && GameInterface.Instance.LoadingDone && GameInterface.Instance.Paused)
		{	
			StartCoroutine(RestartSlowFromPause());
		}
	}
	
	private IEnumerator RestartSlowFromPause()
	{
		UISprite bg = SearchElement<UISprite>("PAUSE_BG");
		
		float oldAlpha = bg.alpha;
		// An opaque background hides the level while it is stopped and reloaded; the earlier alpha
		// comes back once StartSlow has run.
		bg.alpha = 1.0f;
		
		GameInterface.Instance.StopGame(0.0f);
		
		while (!GameInterface.Instance.LoadingDone)
		{
			yield return null;
		}
		// One more frame passes after loading finishes, before scores are cleared and setup runs
		// again.
		yield return null;
		
		ClearScoreForRestart();
		// Stepping StartSlow by hand keeps it inside this coroutine, so the background alpha is
		// restored only after it completes; each step yields null, which matches what StartSlow
		// yields.
		IEnumerator startRoutine = StartSlow();
		while (startRoutine.MoveNext()) yield return null;	
		
		bg.alpha = oldAlpha;
	}
	
	/// <summary>
	/// Resumes the game. It will put back the ingamescreen replacing the pausesceen, and unpauses the game.
	/// </summary>
	public void GUIResumeGame()
	{
		BringInPanel("IngameScreen");
		BringInBackground("None");
		BringInPopup("None");
		
		if (GameInterface.Instance != null)
		{
			GameInterface.Instance.ResumeGame();
		}
		
		state = State.RUNNING;
	}

	public override void End ()
	{
		base.End ();
		transform.GetComponentInChildren<Camera>().clearFlags = CameraClearFlags.Color;
	}
	
	/// <summary>
	/// Maps tweener object names to tweeners; SetActive plays the named one with true and every
	/// other active one with false.
	/// </summary>
	public class PowerupHandler
	{
		public string active = "";
		public System.Collections.Generic.Dictionary<string, UITweener> _powerups = new System.Collections.Generic.Dictionary<string, UITweener>();
		public PowerupHandler(UITweener[] pPowerups)
		{
			foreach (UITweener tween in pPowerups)
			{
				UITweener t = tween.GetComponent<UITweener>();
				// Keys are object names, so two tweeners with the same name make Add throw.
				_powerups.Add(t.name, t);
			}
		}
		
		public void SetActive(string pName)
		{
			foreach (UITweener tween in _powerups.Values)
			{
				// Names are compared without regard to case, while active keeps pName as it was
				// passed.
				if (tween.name.ToLower() == pName.ToLower())
				{
					tween.Play(true);
				}
				else if (tween.gameObject.active)
				{
					tween.Play(false);
				}			
			}
			active = pName;
		}
	}
}
