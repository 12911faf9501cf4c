using System.Collections;
using UnityEngine;

/// <summary>
/// The game scene's front door for the menus: starts, stops, pauses the ride and keeps its lives
/// and level state; while running it adds time, distance and score to LevelSession.
/// </summary>
public class GameInterface : MonoBehaviour
{
	public enum State { Running, Stopped }

	public static GameInterface Instance;

	public OthersControl others;

	/// <summary>
	/// Turns are taken without the lean (a setting of the scene).
	/// </summary>
	public bool AutoTurn;

	public State GameState { get; private set; }
	public bool LoadingDone { get; private set; }
	public bool Paused { get; private set; }
	public bool LevelDone { get; set; }
	public int Lives { get; set; }
	public float ScoreMultiplier { get; set; }

	public bool TurnFailed
	{
		get { return PlayerMovement.TurnFailed; }
	}

	private PlayerMovement _player;
	private LevelBuilder _levelBuilder;
	private PlayerCamera _camera;
	private float _timeScale = 1f;

	private void Awake()
	{
		Instance = this;
		GameState = State.Stopped;
	}

	private void Update()
	{
		if (GameState != State.Running || LevelDone || PlayerMovement.GameFailed)
		{
			return;
		}
		float distance = _player.getSpeed() * Time.deltaTime;
		LevelSession.Time += Time.deltaTime;
		LevelSession.Distance += distance;
		LevelSession.Score += distance * ScoreMultiplier;
	}

	public void StartGame()
	{
		// A stop still waiting for its delay must not end the new run.
		StopAllCoroutines();
		LoadingDone = false;
		if (_player == null)
		{
			_player = FindObjectOfType(typeof(PlayerMovement)) as PlayerMovement;
			_levelBuilder = FindObjectOfType(typeof(LevelBuilder)) as LevelBuilder;
			_camera = FindObjectOfType(typeof(PlayerCamera)) as PlayerCamera;
		}
		Time.timeScale = 1f;
		Paused = false;
		LevelDone = false;
		Lives = 2;
		_player.enabled = true;
		// The rider clears its track, so it starts before the level is built on it.
		_player.StartGame();
		_levelBuilder.Build();
		others.StartGame();
		_camera.StartGame();
		AudioControl.PlayIntroSequence();
		AudioControl.StartBikeLoop();
		GameState = State.Running;
		LoadingDone = true;
	}

	public void StopGame(float pDelay = 0f)
	{
		StartCoroutine(StopRoutine(pDelay));
	}

	private IEnumerator StopRoutine(float pDelay)
	{
		// Without a delay the game stops at once: callers read the state right after.
		if (pDelay > 0f)
		{
			yield return new WaitForSeconds(pDelay);
		}
		GameState = State.Stopped;
		Paused = false;
		Time.timeScale = 1f;
		// The rider stands still behind the menus, so nothing hurts or scores there.
		if (_player != null)
		{
			_player.enabled = false;
		}
		AudioControl.StopBikeLoop();
	}

	public void PauseGame()
	{
		if (Paused)
		{
			return;
		}
		_timeScale = Time.timeScale;
		Time.timeScale = 0f;
		Paused = true;
	}

	public void ResumeGame()
	{
		if (!Paused)
		{
			return;
		}
		Time.timeScale = _timeScale;
		Paused = false;
	}

	public void ReduceLives()
	{
		if (Lives <= 0)
		{
			return;
		}
		Lives--;
		if (Lives > 0)
		{
			_player.DisplayDamageEffect();
		}
		else
		{
			_player.StartZeroLivesOutro();
		}
	}
}
