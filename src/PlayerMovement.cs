/*
 * Moves the player along a path of spline nodes that chunks push in and pop out, and turns touch
 * swipes, device tilt (or keys in the editor) into lane changes, jumps, leans and tricks. Each
 * frame Update reads input and sets the lane and lean state, then MoveAlongPath moves the rider
 * between nodes, runs the curve of a turn, and adds the height of a jump. At a turn node the rider
 * must lean the right way unless AutoTurn is on; otherwise it runs into the fail point and the
 * game ends. A high jump opens a slow-motion trick window in which a swipe grants a power-up.
 * Public static flags expose the run state, and StartGame resets all of it before each run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
	/// <summary>
	/// Searches the scene on every access and yields null when no PowerUpIndicator exists, because
	/// of the as-cast.
	/// </summary>
	private PowerUpIndicator powerUpIndicator
	{
		get
		{
			return FindObjectOfType(typeof(PowerUpIndicator)) as PowerUpIndicator;
		}
	}

	public void StartGame()
	{
		InTrickMode = (SlowdownOthers = false);
		// Stops coroutines from the previous run first, so a pending slow-motion or
		// score-multiplier routine cannot overwrite the values reset below.
		base.StopAllCoroutines();
		if (!levelBuilder)
		{
			levelBuilder = (FindObjectOfType(typeof(LevelBuilder)) as LevelBuilder);
		}
		if (_lastTrick)
		{
			UnityEngine.Object.Destroy(_lastTrick);
			_lastTrick = null;
		}
		powerupHidden = false;
		turnLeftEffect.SetActiveRecursively(false);
		turnRightEffect.SetActiveRecursively(false);
		transform = base.transform;
		rotPitch = 0f;
		rotStart = 0f;
		TurnInProgress = (JumpInProgress = (TurnFailed = (GameFailed = false)));
		// A run that ended in the trick window leaves its ready effect showing and its flags set.
		if (jump2InProgress)
		{
			trickReadyEffect.StopEffect();
		}
		jump2InProgress = (doingJump2 = false);
		// Sets the magnet expiry to a time already past, since Time.time is never negative.
		MagnetTimeout = -10f;
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		sideMoveTransform.localPosition = Vector3.zero;
		jumpTarget.localPosition = Vector3.zero;
		theWoman.localPosition = new Vector3(theWomanDriveByX, -3.25f, -12f);
		sideMoveStart = 0f;
		sideMoveVector = Vector3.zero;
		nodeActive = null;
		nodeList.Clear();
		nodeVector = Vector3.zero;
		animSequence = false;
		inputAccelerationFactor = 0f;
		// Speed rises with level and is clamped between baseSpeed and speedCap. With the default
		// values, level 10 gives 20 + 10 × 0.05 = 20.5, and the cap of 50 is only reached at level
		// 600.
		currentSpeed = Mathf.Clamp(baseSpeed + LevelSession.Level * speedLevelMultiplier, baseSpeed, speedCap);
		turnTime = 0f;
		turnSpeed = 0f;
		turnStart = default(Vector3);
		turnControl = default(Vector3);
		turnEnd = default(Vector3);
		jumpTime = 0f;
		jumpStart = 0f;
		jumpForce = 0f;
		jumpOffset = 0f;
		touchInProgress = (touchMoved = false);
		touchStart = Vector2.zero;
		leanLeft = (leanRight = false);
		OthersControl.OverrideFollowPower = 0f;
		OthersControl.OverrideFollowDistance = 0f;
		PlayerCamera.FollowPowerOverride = 0f;
		PlayerCamera.FollowHeightOverride = 0f;
		PlayerCamera.FollowYOffsetOverride = 0f;
		PlayerCamera.FollowXOffsetOverride = 0f;
		PlayerCamera.SideOffset = 0f;
		GameInterface.Instance.others.gameObject.SetActiveRecursively(true);
		// The base score multiplier is proportional to level. With the default 0.05, level 20
		// gives 1 and level 0 gives 0.
		GameInterface.Instance.ScoreMultiplier = LevelSession.Level * scoreLevelMultiplier;
		inputAccelerationFactor = iPhoneInputAccelerationFactor;
	}

	private void Start()
	{
		inputAccelerationFactor = iPhoneInputAccelerationFactor;
		transform = base.transform;
	}

	private void OnEnable()
	{
		transform = base.transform;
	}

	public void ResetTouch()
	{
		touchInProgress = (touchMoved = false);
		touchStart = Vector2.zero;
		leanLeft = (leanRight = false);
	}

	/// <summary>
	/// Places a pickup chunk, plays the coin feedback, and starts theWoman's drive-by from the side
	/// opposite the player's current lane target.
	/// </summary>
	private void DoSpawnPickups()
	{
		levelBuilder.PlacePickupChunk();
		DisplayCoinPickupEffect();
		// _newPos holds the last lane target computed in Update. A player in the left lane (x =
		// -2.75) makes the drive-by start at +theWomanDriveByX.
		if (_newPos.x < 0f)
		{
			theWoman.localPosition = new Vector3(theWomanDriveByX, -3.25f, -12f);
		}
		else
		{
			theWoman.localPosition = new Vector3(-theWomanDriveByX, -3.25f, -12f);
		}
		// Rewinds the clip so the drive-by replays from its start even if it is still playing.
		theWoman.animation["DriveBy"].time = 0f;
		theWoman.animation.Play("DriveBy");
		AudioControl.Instance.PhonePickup.Play();
		AudioControl.PlayWomanBike();
	}

	private void SlowDownOthers()
	{
		SlowdownOthers = true;
		// A follow power near zero makes the others fall back. Jump and MoveAlongPath set the same
		// override during jumps and turns.
		OthersControl.OverrideFollowPower = 0.01f;
	}

	private void LevelDone()
	{
		GameInterface.Instance.LevelDone = true;
	}

	private void LevelEnd()
	{
		PowerUpIndicator powerUpIndicator = FindObjectOfType(typeof(PowerUpIndicator)) as PowerUpIndicator;
		if (powerUpIndicator != null)
		{
			powerUpIndicator.Reset();
		}
		// Stops the game with no outro delay, unlike the failure path, which passes
		// gameFailedOutroTime.
		GameInterface.Instance.StopGame(0f);
	}

	private void DoJump1()
	{
		Jump(jumpForceTime, jump1Force);
	}

	private void DoJump2()
	{
		// Uses the strongest default jump force and opens the trick window alongside it.
		Jump(jumpForceTime, jump2Force);
		StartCoroutine("DoJump2Slowdown");
	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so slow motion stretches the boost in real time. At level
	/// 20 with the default values the multiplier is 20 × 0.05 × 2 = 2 for 20 seconds, then drops
	/// back to 1.
	/// </summary>
	private IEnumerator DoScoreMultiplier()
	{
		GameInterface.Instance.ScoreMultiplier = LevelSession.Level * scoreLevelMultiplier * scoreMultiplier;
		yield return new WaitForSeconds(scoreMultiplierTime);
		GameInterface.Instance.ScoreMultiplier = LevelSession.Level * scoreLevelMultiplier;
		PowerUp_DoubleScore = false;
		powerUpIndicator.HidePowerup();
	}

	/// <summary>
	/// Chooses the reward by the ending of the effect prefab's name. Any name not ending in
	/// "Magnet" or "Multiplier" grants health.
	/// </summary>
	private void ApplyTrickAbility(string effectName)
	{
		if (effectName.EndsWith("Magnet"))
		{
			LevelSession.Magnet++;
			PowerUp_Magnet = true;
			MagnetTimeout = Time.time + magnetActiveTime;
			powerUpIndicator.SetPowerup(magnetTexture);
		}
		else if (effectName.EndsWith("Multiplier"))
		{
			PowerUp_DoubleScore = true;
			LevelSession.Multiplier++;
			powerUpIndicator.SetPowerup(multiplierTexture);
			StartCoroutine(DoScoreMultiplier());
		}
		else
		{
			LevelSession.Health++;
			// Lives are raised to a floor of 2, not increased: 0 or 1 becomes 2, and 3 stays 3.
			if (GameInterface.Instance.Lives < 2)
			{
				GameInterface.Instance.Lives = 2;
			}
		}
		AudioControl.Instance.TrickDone.Play();
	}

	/// <summary>
	/// -1 is left, 0 is up and 1 is right. Any other value matches no case but still plays
	/// trickEffect and closes the trick input.
	/// </summary>
	public void DoTrick(int trick)
	{
		switch (trick)
		{
		case -1:
			// The delegate runs only after the in blend, display and out blend have elapsed. With
			// the defaults that is 0.1 + 0.5 + 0.1 = 0.7 seconds of scaled time, so the reward
			// arrives late in real time while slow motion is active.
			StartCoroutine(AnimSequencePaused(leftTrickAnim, trickAnimInBlend, idleClip, trickAnimOutBlend, trickAnimDisplay, delegate
			{
				// A trick cuts the slow window short if it is still open. The slowdown is stopped by
				// name, which only works because it was started with the string overload.
				StopCoroutine("DoJump2Slowdown");
				StartCoroutine("DoJump2Speedup");
				GameObject effect = UnityEngine.Object.Instantiate(leftTrickEffect, Vector3.zero, Quaternion.identity) as GameObject;
				effect.transform.parent = trickEffectDisplayTarget;
				effect.transform.localPosition = Vector3.zero;
				_lastTrick = effect;
				ApplyTrickAbility(leftTrickEffect.name);
			}));
			break;
		case 0:
			StartCoroutine(AnimSequencePaused(upTrickAnim, trickAnimInBlend, idleClip, trickAnimOutBlend, trickAnimDisplay, delegate
			{
				StopCoroutine("DoJump2Slowdown");
				StartCoroutine("DoJump2Speedup");
				GameObject effect = UnityEngine.Object.Instantiate(upTrickEffect, Vector3.zero, Quaternion.identity) as GameObject;
				effect.transform.parent = trickEffectDisplayTarget;
				effect.transform.localPosition = Vector3.zero;
				_lastTrick = effect;
				ApplyTrickAbility(upTrickEffect.name);
			}));
			break;
		case 1:
			StartCoroutine(AnimSequencePaused(rightTrickAnim, trickAnimInBlend, idleClip, trickAnimOutBlend, trickAnimDisplay, delegate
			{
				StopCoroutine("DoJump2Slowdown");
				StartCoroutine("DoJump2Speedup");
				GameObject effect = UnityEngine.Object.Instantiate(rightTrickEffect, Vector3.zero, Quaternion.identity) as GameObject;
				effect.transform.parent = trickEffectDisplayTarget;
				effect.transform.localPosition = Vector3.zero;
				_lastTrick = effect;
				ApplyTrickAbility(rightTrickEffect.name);
			}));
			break;
		}
		trickEffect.Play();
		// Clearing this straight away makes Update ignore further swipes in the same window, so
		// each window yields at most one trick.
		doingJump2 = false;
	}

	/// <summary>
	/// Eases timeScale from trickSlowTimeScale back to 1 over trickSpeedupTime real seconds. It
	/// uses realtimeSinceStartup, so the ramp runs at wall-clock pace no matter how slow the game
	/// is.
	/// </summary>
	private IEnumerator DoJump2Speedup()
	{
		// A trick that lands after the window has ended finds nothing left to speed up.
		if (!InTrickMode)
		{
			yield break;
		}
		trickReadyEffect.StopEffect();
		bool paused = false;
		float timeScaleStore = 1f;
		float speedupStart = Time.realtimeSinceStartup;
		while (speedupStart + trickSpeedupTime > Time.realtimeSinceStartup)
		{
			// While the game is paused, remembers the timeScale it had when the pause began and
			// holds time frozen at 0.
			if (GameInterface.Instance.Paused)
			{
				if (!paused)
				{
					timeScaleStore = Time.timeScale;
				}
				paused = true;
				Time.timeScale = 0f;
				yield return null;
				continue;
			}
			if (paused)
			{
				Time.timeScale = timeScaleStore;
				// After a pause the ramp resumes halfway through, not where it stopped. At resume
				// t becomes 0.5, so the default timeScale jumps to Lerp(0.1, 1, 0.5) = 0.55.
				speedupStart = Time.realtimeSinceStartup - trickSpeedupTime * 0.5f;
				paused = false;
			}
			float t = (Time.realtimeSinceStartup - speedupStart) / trickSpeedupTime;
			AudioControl.Instance.BikeLoop.pitch = Mathf.Lerp(engineSlowdownPitch, speedupPitch, t);
			Time.timeScale = Mathf.Lerp(trickSlowTimeScale, 1f, Mathf.Clamp01(t));
			yield return null;
		}
		// Waits out any pause that started on the last step, so forcing timeScale to 1 does not
		// unfreeze a paused game.
		while (GameInterface.Instance.Paused)
		{
			yield return null;
		}
		AudioControl.Instance.BikeLoop.pitch = 1f;
		Time.timeScale = 1f;
		PlayerCamera.FollowPowerOverride = 0f;
		PlayerCamera.FollowHeightOverride = 0f;
		PlayerCamera.FollowYOffsetOverride = 0f;
		PlayerCamera.FollowXOffsetOverride = 0f;
		jump2InProgress = false;
		InTrickMode = false;
	}

	/// <summary>
	/// Opens the trick window. It sets the flags that redirect swipes to tricks and moves the
	/// camera to the trick view. It then eases timeScale from 1 to trickSlowTimeScale over
	/// trickSlowdownTime real seconds, holds there, and finally hands over to DoJump2Speedup.
	/// </summary>
	private IEnumerator DoJump2Slowdown()
	{
		AudioControl.Instance.TrickMode.Play();
		InTrickMode = true;
		jump2InProgress = true;
		trickReadyEffect.StartEffect();
		doingJump2 = true;
		bool paused = false;
		PlayerCamera.FollowPowerOverride = trickCameraFollowPowerOverride;
		PlayerCamera.FollowHeightOverride = trickCameraHeightOverride;
		PlayerCamera.FollowYOffsetOverride = trickCameraYOffsetOverride;
		PlayerCamera.FollowXOffsetOverride = trickCameraXOffsetOverride;
		float timeScaleStore = 1f;
		float slowdownStart = Time.realtimeSinceStartup;
		while (slowdownStart + trickSlowdownTime > Time.realtimeSinceStartup)
		{
			if (GameInterface.Instance.Paused)
			{
				if (!paused)
				{
					timeScaleStore = Time.timeScale;
				}
				paused = true;
				yield return null;
				continue;
			}
			if (paused)
			{
				Time.timeScale = timeScaleStore;
				// As in the speedup, resuming after a pause restarts the ramp at its midpoint.
				slowdownStart = Time.realtimeSinceStartup - trickSlowdownTime * 0.5f;
				paused = false;
			}
			float t = (Time.realtimeSinceStartup - slowdownStart) / trickSlowdownTime;
			Time.timeScale = Mathf.Lerp(1f, trickSlowTimeScale, Mathf.Clamp01(t));
			AudioControl.Instance.BikeLoop.pitch = Mathf.Lerp(1f, engineSlowdownPitch, t);
			yield return null;
		}
		while (GameInterface.Instance.Paused)
		{
			yield return null;
		}
		// Pins the end values exactly, because the last loop step can stop short of t = 1.
		Time.timeScale = trickSlowTimeScale;
		AudioControl.Instance.BikeLoop.pitch = engineSlowdownPitch;
		// WaitForSeconds runs on scaled time, so multiplying by timeScale makes the hold last
		// about trickSlowTime real seconds. With the defaults, 2 × 0.1 = 0.2 scaled seconds at
		// timeScale 0.1.
		yield return new WaitForSeconds(trickSlowTime * Time.timeScale);
		doingJump2 = false;
		StartCoroutine("DoJump2Speedup");
	}

	/// <summary>
	/// Ignored during a turn. The jump itself is integrated frame by frame in MoveAlongPath from
	/// jumpStart, jumpTime and jumpForce.
	/// </summary>
	private void Jump(float time, float force)
	{
		if (!TurnInProgress)
		{
			// The forces are compared by exact value to pick the sound, so the sound choice
			// depends on jump0Force and jump1Force being different. Every jump other than the
			// small one also slows the others.
			if (force != jump0Force)
			{
				OthersControl.OverrideFollowPower = 0.01f;
			}
			if (force == jump0Force)
			{
				AudioControl.PlaySmallJump();
			}
			if (force == jump1Force)
			{
				AudioControl.PlayMediumJump();
			}
			jumpStart = Time.time;
			jumpTime = time;
			jumpForce = force;
			jumpOffset = 0f;
			JumpInProgress = true;
			// Gravel stays off while airborne. MoveAlongPath turns it back on once JumpInProgress
			// is false.
			GravelOff();
			XFade(jumpClip, jumpAnimFadeTime);
		}
	}

	/// <summary>
	/// Each call takes a new ticket. An older sequence that wakes after a newer one has started
	/// skips its return crossfade and leaves animSequence to the newer one.
	/// </summary>
	private IEnumerator AnimSequence(AnimationClip startAnim, float startTime, AnimationClip endAnim, float endTime)
	{
		int ticket = ++animSequenceTicket;
		animSequence = true;
		XFade(startAnim, startTime);
		yield return new WaitForSeconds(startTime);
		if (animSequenceTicket == ticket)
		{
			XFade(endAnim, endTime);
			yield return new WaitForSeconds(endTime);
			animSequence = false;
		}
	}

	/// <summary>
	/// Unlike AnimSequence it takes no ticket, so it always finishes. atEnd runs after start time,
	/// pause and end time have all elapsed in scaled time.
	/// </summary>
	private IEnumerator AnimSequencePaused(AnimationClip startAnim, float startTime, AnimationClip endAnim, float endTime, float pause, Action atEnd)
	{
		animSequence = true;
		XFade(startAnim, startTime);
		yield return new WaitForSeconds(startTime);
		yield return new WaitForSeconds(pause);
		XFade(endAnim, endTime);
		yield return new WaitForSeconds(endTime);
		animSequence = false;
		atEnd();
	}

	public void DisplayDamageEffect()
	{
		damageEffect.Play();
	}

	internal void DisplayCoinPickupEffect()
	{
		AudioControl.Instance.CoinPickup.Play();
		coinEffect.Play();
	}

	public float getSpeed()
	{
		return currentSpeed;
	}

	public void SetScoreMultiplier(float multiplier, float time)
	{
		StartCoroutine(SetScoreMultiplierRoutine(multiplier, time));
	}

	private IEnumerator SetScoreMultiplierRoutine(float mul, float time)
	{
		GameInterface.Instance.ScoreMultiplier = mul;
		yield return new WaitForSeconds(time);
		// Resets to exactly 1, not to the level-based value that StartGame and DoScoreMultiplier
		// use.
		GameInterface.Instance.ScoreMultiplier = 1f;
	}

	private void Update()
	{
		// Resets the indicator once per run, on the first frame its Instance exists. StartGame
		// clears powerupHidden to arm this again.
		if (!powerupHidden && PowerUpIndicator.Instance != null)
		{
			PowerUpIndicator.Instance.Reset();
			powerupHidden = true;
		}
		// While a turn is running, input is not read, so lanes, jumps, leans and tricks keep their
		// previous state.
		if (!TurnInProgress)
		{
			Vector3 newSideVector = sideMoveVector;
			bool raiseUp = false;
			bool raiseDown = false;
			bool raiseLeft = false;
			bool raiseRight = false;
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.touches[i];
				if (touch.phase == TouchPhase.Began)
				{
					touchInProgress = true;
					touchStart = touch.position;
				}
				// One touch gives at most one swipe: it fires when the finger has moved more than
				// swipeDistance pixels from where it began, and touchInProgress is then cleared.
				// Example: a touch from (100,100) to (130,110) has length about 31.6 > 20, and
				// |30| > |10|, so it is a right swipe.
				if (touchInProgress && (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Ended) && (touch.position - touchStart).magnitude > swipeDistance)
				{
					Vector2 touchEnd = touch.position;
					float distX = touchEnd.x - touchStart.x;
					float distY = touchEnd.y - touchStart.y;
					if (Mathf.Abs(distX) > Mathf.Abs(distY))
					{
						if (distX < 0f)
						{
							raiseLeft = true;
						}
						if (distX > 0f)
						{
							raiseRight = true;
						}
					}
					else
					{
						if (distY < 0f)
						{
							raiseDown = true;
						}
						if (distY > 0f)
						{
							raiseUp = true;
						}
					}
					touchInProgress = false;
				}
			}
			if (!Application.isEditor)
			{
				Vector3 acceleration = Vector3.zero;
				if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.Portrait)
				{
					// Tilt is read from the acceleration y axis, with its sign flipped for the
					// opposite orientations. It is scaled and clamped to ±1. With a factor of 3
					// and a threshold of 0.3, a raw reading of magnitude 0.1 is enough to lean.
					acceleration = new Vector3(Mathf.Clamp(-Input.acceleration.y * inputAccelerationFactor, -1f, 1f), 0f, 0f);
				}
				if (Screen.orientation == ScreenOrientation.LandscapeRight || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
				{
					acceleration = new Vector3(Mathf.Clamp(Input.acceleration.y * inputAccelerationFactor, -1f, 1f), 0f, 0f);
				}
				leanLeft = acceleration.x <= -leanThreshold;
				leanRight = acceleration.x >= leanThreshold;
			}
			if (Application.isEditor)
			{
				// In the editor, keys replace the touch and tilt results entirely: Space jumps,
				// the arrow keys switch lanes, and A or D hold a lean.
				raiseUp = Input.GetKeyDown(KeyCode.Space);
				raiseLeft = Input.GetKeyDown(KeyCode.LeftArrow);
				raiseRight = Input.GetKeyDown(KeyCode.RightArrow);
				leanLeft = Input.GetKey(KeyCode.A);
				leanRight = Input.GetKey(KeyCode.D);
			}
			// Swipes are dropped after the level is done, after failure or while paused. Leans are
			// not gated.
			raiseUp = raiseUp && !GameInterface.Instance.LevelDone && !GameFailed && !GameInterface.Instance.Paused;
			raiseLeft = raiseLeft && !GameInterface.Instance.LevelDone && !GameFailed && !GameInterface.Instance.Paused;
			raiseRight = raiseRight && !GameInterface.Instance.LevelDone && !GameFailed && !GameInterface.Instance.Paused;
			// During the trick window, lanes and jumps are frozen, and swipes are used only as
			// trick input further down.
			if (!jump2InProgress)
			{
				if (raiseLeft)
				{
					newSideVector.x -= sideMoveAmount;
				}
				if (raiseRight)
				{
					newSideVector.x += sideMoveAmount;
				}
				if (raiseUp && !JumpInProgress)
				{
					Jump(jumpForceTime, jump0Force);
				}
				// Each swipe moves one sideMoveAmount step, clamped to the outer lanes. With the
				// default 2.75 the lanes are -2.75, 0 and 2.75.
				newSideVector.x = Mathf.Clamp(newSideVector.x, -sideMoveAmount, sideMoveAmount);
				_newPos = newSideVector;
			}
			// One lane step changes x by 2.75, a squared length of about 7.56, so every real lane
			// change passes this test. Restarting sideMoveStart restarts the slide toward the new
			// lane.
			if ((sideMoveVector - newSideVector).sqrMagnitude > 1f)
			{
				if (newSideVector.x < sideMoveVector.x)
				{
					StartCoroutine(AnimSequence(laneSwitchLeft, 0.2f, idleClip, 0.15f));
				}
				if (newSideVector.x > sideMoveVector.x)
				{
					StartCoroutine(AnimSequence(laneSwitchRight, 0.2f, idleClip, 0.15f));
				}
				sideMoveVector = newSideVector;
				sideMoveStart = Time.time;
				AudioControl.Instance.LaneChange.Play();
			}
			if (doingJump2)
			{
				if (raiseLeft)
				{
					DoTrick(-1);
				}
				else if (raiseRight)
				{
					DoTrick(1);
				}
				else if (raiseUp)
				{
					DoTrick(0);
				}
			}
		}
		if (leanLeftTransform != null && leanLeftTransform.gameObject.active != leanLeft)
		{
			leanLeftTransform.gameObject.active = leanLeft;
		}
		if (leanRightTransform != null && leanRightTransform.gameObject.active != leanRight)
		{
			leanRightTransform.gameObject.active = leanRight;
		}
		// The lerp fraction grows from 0 and clamps at 1, so the rider reaches the lane
		// sideMoveTime (0.25 s) after the change.
		sideMoveTransform.localPosition = Vector3.Lerp(sideMoveTransform.localPosition, sideMoveVector, (Time.time - sideMoveStart) / sideMoveTime);
		PlayerCamera.SideOffset = sideMoveVector.x;
		MoveAlongPath();
	}

	private void MoveAlongPath()
	{
		// After a failed turn, InterpolateIntoWall controls the position, so path following stops.
		if (TurnFailed)
		{
			return;
		}
		if (nodeList.Count == 0)
		{
			return;
		}
		if (nodeActive == null)
		{
			// Following starts at the second node. If the list holds one node, nodeActive stays
			// null and nothing moves.
			nodeActive = nodeList.First.Next;
		}
		if (nodeActive == null)
		{
			return;
		}
		if (TurnInProgress)
		{
			Turn();
		}
		else
		{
			// Advances past every node closer than twice this frame's travel, so several short
			// segments can be passed in one frame. At speed 20 and 60 fps the reach is about 0.67
			// units.
			while (true)
			{
				nodeVector = nodeActive.Value.Position - transform.position;
				if (nodeVector.magnitude > Time.deltaTime * currentSpeed * 2f)
				{
					break;
				}
				if (nodeActive.Value.Path.isTurn)
				{
					turnSpeed = currentSpeed;
					turnStart = nodeActive.Value.Path.transform.position;
					turnControl = nodeActive.Value.Path.turnControl.position;
					turnEnd = nodeActive.Next.Value.Position;
					// A negative signed angle means the turn bends to the left. That case needs
					// leanLeft, the other needs leanRight, unless AutoTurn is on.
					float angle = MathUtils.SignedAngle(transform.forward, (turnEnd - transform.position).normalized, Vector3.up);
					if (angle < 0f)
					{
						if (!leanLeft && !GameInterface.Instance.AutoTurn)
						{
							StartCoroutine(InterpolateIntoWall(nodeActive.Value.Path.turnFail));
							return;
						}
					}
					else if (!leanRight && !GameInterface.Instance.AutoTurn)
					{
						StartCoroutine(InterpolateIntoWall(nodeActive.Value.Path.turnFail));
						return;
					}
					// Backdating by one frame gives the immediate Turn call below a nonzero t.
					turnTime = Time.time - Time.deltaTime;
					TurnInProgress = true;
					rotStart = Time.time;
					// Pitch accumulates across turns. The final line of MoveAlongPath eases the
					// rotation toward it over one second from rotStart.
					rotPitch += nodeActive.Value.Path.Pitch;
					if (angle < 0f)
					{
						turnLeftEffect.SetActiveRecursively(true);
						XFade(leftTurnClip, turnAnimFadeInTime);
					}
					else
					{
						turnRightEffect.SetActiveRecursively(true);
						XFade(rightTurnClip, turnAnimFadeInTime);
					}
					OthersControl.OverrideFollowPower = 0.01f;
					AudioControl.Instance.Turn.Play();
					Turn();
					return;
				}
				nodeActive = nodeActive.Next;
				// Reaching a node flagged PlaceChunkNode asks the level builder for the next
				// chunk, which arrives back through Chunk_PushChunk.
				if (nodeActive.Value.Path.PlaceChunkNode)
				{
					Place();
				}
			}
			transform.position += nodeVector.normalized * currentSpeed * Time.deltaTime;
			if (!JumpInProgress && !animSequence && !TurnInProgress && !GameFailed)
			{
				if (leanLeft)
				{
					XFade(leanLeftClip, 0.2f);
				}
				else if (leanRight)
				{
					XFade(leanRightClip, 0.2f);
				}
				else if (!GameFailed && !TurnFailed)
				{
					XFade(idleClip, 0.2f);
				}
			}
		}
		if (JumpInProgress)
		{
			// Height integration: a force that fades linearly over jumpTime, plus constant
			// gravity. For the small jump (20, 0.75 s, gravity -10) the upward speed starts at 10
			// and reaches zero at 0.375 s, a peak of about 1.9 units, then falls. A force at or
			// below -jumpGravity gives no lift and ends on the first frame.
			float t = Mathf.Clamp01((Time.time - jumpStart) / jumpTime);
			jumpOffset += jumpForce * (1f - t) * Time.deltaTime;
			jumpOffset += jumpGravity * Time.deltaTime;
			if (jumpOffset < 0f)
			{
				jumpOffset = 0f;
			}
			JumpInProgress = jumpOffset > 0f;
			Vector3 localPosition = jumpTarget.localPosition;
			jumpTarget.localPosition = new Vector3(localPosition.x, jumpOffset, localPosition.z);
			if (!JumpInProgress)
			{
				if (!GameFailed)
				{
					XFade(idleClip, jumpAnimFadeTime);
				}
				OthersControl.OverrideFollowPower = 0f;
			}
		}
		else
		{
			GravelOn();
		}
		// The rider never sits below 0.2. The jump height itself still returns to 0, and the floor
		// is applied only to the transform.
		if (jumpTarget.localPosition.y < 0.2f)
		{
			jumpTarget.localPosition = new Vector3(jumpTarget.localPosition.x, 0.2f, jumpTarget.localPosition.z);
		}
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, rotPitch, 0f), (Time.time - rotStart) / 1f);
	}

	private void Place()
	{
		levelBuilder.PlaceNewChunk();
	}

	/// <summary>
	/// The crossfade only runs when the requested clip differs from the last one requested. This
	/// lets callers repeat the same request every frame without restarting the blend.
	/// </summary>
	private void XFade(AnimationClip clip, float time)
	{
		if (clip.name != currentAnim)
		{
			animation.CrossFade(clip.name, time);
		}
		currentAnim = clip.name;
	}

	private void GravelOn()
	{
		if (!gravel.active)
		{
			gravel.SetActiveRecursively(true);
		}
	}

	private void GravelOff()
	{
		gravel.SetActiveRecursively(false);
	}

	/// <summary>
	/// Moves in a straight line to the fail point at the speed the turn would have had. For
	/// example, 10 units at speed 20 takes 0.5 seconds. The two fail flags stop both the path
	/// following and the turn input.
	/// </summary>
	private IEnumerator InterpolateIntoWall(Transform target)
	{
		TurnFailed = true;
		GameFailed = true;
		PlayerCamera.FollowPowerOverride = 0.02f;
		OthersControl.OverrideFollowDistance = 10f;
		OthersControl.OverrideFollowPower = 0.01f;
		Vector3 startPos = transform.position;
		Vector3 dir = target.position - startPos;
		float dist = dir.magnitude;
		float totalTime = dist / turnSpeed;
		float start = Time.time;
		float t;
		do
		{
			t = (Time.time - start) / totalTime;
			transform.position = startPos + Vector3.Lerp(Vector3.zero, dir, t);
			yield return null;
		}
		while (t < 1f);
		GameInterface.Instance.others.gameObject.SetActiveRecursively(false);
		DisplayGameFailed();
	}

	public void StartZeroLivesOutro()
	{
		StartCoroutine(ZeroLivesOutroRoutine());
	}

	public void DisplayGameFailed()
	{
		// Stops every coroutine on this object, including any slow-motion routine. That routine
		// restores timeScale only at its own end, so the speedup is started again to end it; outside
		// a trick window it does nothing.
		base.StopAllCoroutines();
		StartCoroutine("DoJump2Speedup");
		XFade(flyAwayAnim, 0.1f);
		AudioControl.Instance.Explode.Play();
		UnityEngine.Object.Instantiate(explodeEffect, sideMoveTransform.position, Quaternion.identity);
		GameInterface.Instance.StopGame(gameFailedOutroTime);
	}

	/// <summary>
	/// Slows linearly to zero over zeroLivesOutroTime, stepping on each fixed update. It also
	/// updates turnSpeed so that a turn in progress slows down too.
	/// </summary>
	private IEnumerator ZeroLivesOutroRoutine()
	{
		GameFailed = true;
		float speed = currentSpeed;
		float start = Time.time;
		while (Time.time - start <= zeroLivesOutroTime)
		{
			currentSpeed = (turnSpeed = Mathf.Lerp(speed, 0f, Mathf.Clamp01((Time.time - start) / zeroLivesOutroTime)));
			yield return new WaitForFixedUpdate();
		}
		DisplayGameFailed();
	}

	/// <summary>
	/// Turn length in seconds is curveLength divided by turnSpeed. t runs from 0 to 1 along the
	/// curve defined by the start, control and end points.
	/// </summary>
	private void Turn()
	{
		PlayerCamera.FollowPowerOverride = turnCameraPowerOverride;
		float turnTimeS = nodeActive.Value.Path.curveLength / turnSpeed;
		float t = (Time.time - turnTime) / turnTimeS;
		transform.position = MathUtils.Bezier2(turnStart, turnControl, turnEnd, t);
		// Within turnAnimFadeOutTime of the end, blends toward the lean or idle pose that will
		// follow the turn.
		if (turnTimeS - (Time.time - turnTime) <= turnAnimFadeOutTime)
		{
			AnimationClip animationClip = idleClip;
			if (leanLeft)
			{
				animationClip = leanLeftClip;
			}
			if (leanRight)
			{
				animationClip = leanRightClip;
			}
			XFade(animationClip, turnAnimFadeOutTime);
			OthersControl.OverrideFollowPower = 0f;
		}
		if (t >= 1f)
		{
			TurnInProgress = false;
			// Skips two nodes: the turn node and the next node, whose position was turnEnd.
			nodeActive = nodeActive.Next.Next;
			if (nodeActive.Value.Path.PlaceChunkNode)
			{
				Place();
			}
			PlayerCamera.FollowPowerOverride = 0f;
			if (turnLeftEffect.active)
			{
				turnLeftEffect.SetActiveRecursively(false);
			}
			if (turnRightEffect.active)
			{
				turnRightEffect.SetActiveRecursively(false);
			}
		}
	}

	/// <summary>
	/// Editor gizmos: the node path as a polyline, and in yellow the vector to the active node,
	/// drawn from one unit above the rider.
	/// </summary>
	private void OnDrawGizmos()
	{
		for (LinkedListNode<Node> linkedListNode = nodeList.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			if (linkedListNode.Previous != null)
			{
				Gizmos.DrawLine(linkedListNode.Previous.Value.Position, linkedListNode.Value.Position);
			}
		}
		Vector3 origin = transform.position + Vector3.up;
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(origin, origin + nodeVector);
	}

	/// <summary>
	/// Appends one node for each spline node, copying its world position at push time.
	/// </summary>
	public void Chunk_PushChunk(Chunk chunk)
	{
		for (int i = 0; i < chunk.SplineNodes.Length; i++)
		{
			Node node = new Node();
			node.Path = chunk.SplineNodes[i];
			node.Position = node.Path.transform.position;
			nodeList.AddLast(node);
		}
	}

	/// <summary>
	/// Removes nodes from the front by count alone, so chunks must be popped in the order they were
	/// pushed.
	/// </summary>
	public void Chunk_PopChunk(Chunk chunk)
	{
		if (nodeList.Count > 0)
		{
			for (int i = 0; i < chunk.SplineNodes.Length; i++)
			{
				nodeList.RemoveFirst();
			}
		}
	}

	/// <summary>
	/// These three times add up to the delay before a trick's reward and effect appear.
	/// </summary>
	[SerializeField]
	private float trickAnimInBlend = 0.1f;

	[SerializeField]
	private float trickAnimDisplay = 0.5f;

	[SerializeField]
	private float trickAnimOutBlend = 0.1f;

	[SerializeField]
	private float baseSpeed = 20f;

	[SerializeField]
	private float speedLevelMultiplier = 0.05f;

	[SerializeField]
	private float accelerationPerSecond = 0.1f;

	/// <summary>
	/// Serves as both the lane step and the outer clamp, so it fixes three lanes.
	/// </summary>
	[SerializeField]
	private float sideMoveAmount = 2.75f;

	[SerializeField]
	private float sideMoveTime = 0.25f;

	[SerializeField]
	private float turnAnimFadeInTime = 0.4f;

	[SerializeField]
	private float turnAnimFadeOutTime = 0.2f;

	[SerializeField]
	private float turnCameraPowerOverride = 0.1f;

	[SerializeField]
	private float jumpAnimFadeTime = 0.1f;

	/// <summary>
	/// A height change per second, added every frame of a jump. It is negative so that jumps come
	/// back down.
	/// </summary>
	[SerializeField]
	private float jumpGravity = -10f;

	[SerializeField]
	private float jumpForceTime = 0.75f;

	[SerializeField]
	private float jump0Force = 20f;

	[SerializeField]
	private float jump1Force = 25f;

	[SerializeField]
	private float jump2Force = 40f;

	[SerializeField]
	private float iPhoneInputAccelerationFactor = 3f;

	[SerializeField]
	private float iPadInputAccelerationFactor = 3f;

	/// <summary>
	/// Compared after the raw tilt has been scaled and clamped.
	/// </summary>
	[SerializeField]
	private float leanThreshold = 0.3f;

	[SerializeField]
	private Transform sideMoveTransform;

	[SerializeField]
	private Transform jumpTarget;

	[SerializeField]
	private float zeroLivesOutroTime = 0.5f;

	[SerializeField]
	private Animation animation;

	[SerializeField]
	private AnimationClip idleClip;

	[SerializeField]
	private AnimationClip jumpClip;

	[SerializeField]
	private AnimationClip leftTurnClip;

	[SerializeField]
	private AnimationClip rightTurnClip;

	[SerializeField]
	private AnimationClip leanLeftClip;

	[SerializeField]
	private AnimationClip leanRightClip;

	[SerializeField]
	private AnimationClip laneSwitchLeft;

	[SerializeField]
	private AnimationClip laneSwitchRight;

	[SerializeField]
	private Transform leanLeftTransform;

	[SerializeField]
	private Transform leanRightTransform;

	[SerializeField]
	private GameObject explodeEffect;

	[SerializeField]
	private AnimationClip flyAwayAnim;

	[SerializeField]
	private GameObject gravel;

	[SerializeField]
	private ParticleSystem damageEffect;

	[SerializeField]
	private ParticleSystem coinEffect;

	[SerializeField]
	private GameObject turnLeftEffect;

	[SerializeField]
	private GameObject turnRightEffect;

	[SerializeField]
	private AnimationClip leftTrickAnim;

	[SerializeField]
	private GameObject leftTrickEffect;

	[SerializeField]
	private AnimationClip rightTrickAnim;

	[SerializeField]
	private GameObject rightTrickEffect;

	[SerializeField]
	private AnimationClip upTrickAnim;

	[SerializeField]
	private GameObject upTrickEffect;

	[SerializeField]
	private Transform trickEffectDisplayTarget;

	[SerializeField]
	private Texture2D magnetTexture;

	[SerializeField]
	private Texture2D multiplierTexture;

	[SerializeField]
	private ScaleAnim trickReadyEffect;

	[SerializeField]
	private float trickCameraFollowPowerOverride = 0.1f;

	[SerializeField]
	private float trickCameraHeightOverride = 4f;

	[SerializeField]
	private float trickCameraYOffsetOverride = 4f;

	[SerializeField]
	private float trickCameraXOffsetOverride = 4f;

	[SerializeField]
	private float trickSlowdownTime = 0.5f;

	[SerializeField]
	private float trickSlowTime = 2f;

	[SerializeField]
	private float trickSpeedupTime = 0.1f;

	/// <summary>
	/// The timeScale reached during the trick window. It is also the scale the speedup starts from.
	/// </summary>
	[SerializeField]
	private float trickSlowTimeScale = 0.1f;

	[SerializeField]
	private float trickEffectDisplayTime = 5f;

	[SerializeField]
	private float engineSlowdownPitch;

	[SerializeField]
	private float magnetActiveTime = 20f;

	[SerializeField]
	private float scoreMultiplier = 2f;

	[SerializeField]
	private float scoreMultiplierTime = 20f;

	[SerializeField]
	private float scoreLevelMultiplier = 0.05f;

	[SerializeField]
	private float gameFailedOutroTime = 1.5f;

	[SerializeField]
	private Transform theWoman;

	private float theWomanDriveByX = 2.75f;

	[SerializeField]
	private ParticleSystem trickEffect;

	/// <summary>
	/// Cached in Start, OnEnable and StartGame, so path code does not call base.transform each
	/// time.
	/// </summary>
	private Transform transform;

	private float rotPitch;

	private float rotStart;

	private float sideMoveStart;

	private Vector3 sideMoveVector;

	private Vector3 nodeVector;

	private LinkedListNode<Node> nodeActive;

	private LinkedList<Node> nodeList = new LinkedList<Node>();

	/// <summary>
	/// The static flags are shared by every instance and every reader, and StartGame resets them.
	/// </summary>
	public static bool TurnInProgress = false;

	private float turnTime;

	private float turnSpeed;

	private Vector3 turnStart;

	private Vector3 turnControl;

	private Vector3 turnEnd;

	[SerializeField]
	private float swipeDistance = 20f;

	public static bool JumpInProgress = false;

	private float jumpTime;

	private float jumpStart;

	private float jumpForce;

	private float jumpOffset;

	private bool jump2InProgress;

	private bool touchInProgress;

	private bool touchMoved;

	private bool doingJump2;

	private Vector2 touchStart;

	private bool leanLeft;

	private bool leanRight;

	private bool animSequence;

	private float inputAccelerationFactor;

	private float currentSpeed = 20f;

	[SerializeField]
	private LevelBuilder levelBuilder;

	private bool powerupHidden;

	private GameObject _lastTrick;

	public static bool SlowdownOthers;

	[SerializeField]
	private float speedCap = 50f;

	private string currentAnim = string.Empty;

	public static bool TurnFailed;

	public static bool GameFailed;

	public static float MagnetTimeout;

	public static bool InTrickMode;

	private float speedupPitch = 1f;

	public static bool PowerUp_Magnet;

	public static bool PowerUp_DoubleScore;

	/// <summary>
	/// Incremented by each AnimSequence call. A sequence whose ticket is no longer current skips
	/// its ending.
	/// </summary>
	private int animSequenceTicket;

	/// <summary>
	/// The lane target from the last frame in which lanes were not frozen.
	/// </summary>
	private Vector3 _newPos;

	private class Node
	{
		public Vector3 Position;

		public Vector3 Tangent;

		public PathNode Path;
	}
}
