/*
 * Assembles the game scene in code, each object through Make, which names it, adds its components
 * and sets it at its parent's local origin. Build runs top to bottom: a template holder, audio
 * sources, the rider's nested transforms and effects, three pursuers, the camera rig, the level
 * builder with chunk templates from MakeChunk and MakeTurn, the power-up indicator, character
 * selection and the world's objects. Private fields are filled through Set by name, so each string
 * must match a field exactly. Character, MakeChunk, MakeTurn and some effects parent to _prefabs,
 * so it is created first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds "GameScene": rider, pursuers, camera, level builder and chunk prefabs, audio, power-up
/// indicator, character selection, the world's scene scripts and LoadScene (brings in the GUI).
/// Names and components only, no art; private fields are set with Host.SetField.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Null until Build assigns it; a helper called before that would leave its templates at the
	/// scene root.
	/// </summary>
	static Transform _prefabs;

	public static void Build()
	{
		// Templates live under an inactive holder: Instantiate makes live copies of them.
		_prefabs = Make("Prefabs", null).transform;
		// Switched off before any template is parented to it.
		_prefabs.gameObject.SetActive(false);

		AudioControl audio = Make("AudioControl", null, typeof(AudioControl), typeof(DoNotDestroyOnLoad)).GetComponent<AudioControl>();
		// Each name is both the child's name and the AudioControl field that Set fills, so "Crash"
		// makes an object Crash whose AudioSource lands in the field Crash.
		foreach (string name in new[] { "DomAndra_Entre", "Jaktstart", "LaneChange", "CoinPickup", "PhonePickup", "TakeDamage", "Turn", "Crash", "Explode", "TrickMode", "TrickDone", "BikeLoop", "WomanBike" })
			Set(audio, name, Source(name, audio.transform));
		audio.HopLitet = new[] { Source("HopLitet1", audio.transform), Source("HopLitet2", audio.transform) };
		audio.HopMedel = new[] { Source("HopMedel1", audio.transform), Source("HopMedel2", audio.transform) };
		// The rider's voice: CharacterSelectionManager sets its pitch per character.
		foreach (AudioSource source in audio.HopLitet.Concat(audio.HopMedel).Append(audio.TakeDamage))
			source.gameObject.tag = "CharacterAudio";
		// Reads BikeLoop back from the field filled by the loop above, so it must come after that
		// loop.
		audio.BikeLoop.loop = true;
		Set(audio.BikeLoop.gameObject.AddComponent<PitchAnimator>(), "source", audio.BikeLoop, "amp", 0.2f, "freq", 2f);
		// No field holds this source; its tag is the only handle on it.
		Source("WaterLilyJump", audio.transform).gameObject.tag = "WaterLilyJumpAudio";

		// The rider: the root follows the track, SideMove holds the lane, JumpTarget the height
		// and the collider that chunk triggers react to.
		GameObject player = Make("Player", null, typeof(PlayerMovement), typeof(HurtReceiver), typeof(PlayerParticleHandler), typeof(PlayerJumping));
		// With the nesting player, SideMove, JumpTarget, Bike, RiderMesh, a lane shift on SideMove
		// also carries the jump height and the bike.
		Transform side = Make("SideMove", player.transform).transform;
		Transform jump = Make("JumpTarget", side, typeof(BoxCollider)).transform; // a unit box
		Animation bike = Make("Bike", jump, typeof(Animation)).GetComponent<Animation>();
		// This must stay a SkinnedMeshRenderer: character selection casts it to that type further
		// down.
		Renderer riderMesh = Draw(Make("RiderMesh", bike.transform), typeof(SkinnedMeshRenderer));
		PlayerMovement movement = player.GetComponent<PlayerMovement>();
		Set(movement, "sideMoveTransform", side, "jumpTarget", jump, "animation", bike, "engineSlowdownPitch", 0.5f);
		// Each entry is "field:clip", so "jumpClip:Jump" adds a clip Jump to the bike's Animation
		// and stores it in jumpClip.
		foreach (string pair in new[] { "idleClip:Idle", "jumpClip:Jump", "leftTurnClip:TurnLeft", "rightTurnClip:TurnRight", "leanLeftClip:LeanLeft", "leanRightClip:LeanRight", "laneSwitchLeft:LaneSwitchLeft", "laneSwitchRight:LaneSwitchRight", "flyAwayAnim:FlyAway", "leftTrickAnim:TrickLeft", "rightTrickAnim:TrickRight", "upTrickAnim:TrickUp" })
			Set(movement, pair.Split(':')[0], Clip(bike, pair.Split(':')[1]));
		Set(movement, "leanLeftTransform", Off(Make("LeanLeft", jump)).transform, "leanRightTransform", Off(Make("LeanRight", jump)).transform);
		Set(movement, "gravel", Make("Gravel", jump, typeof(ParticleSystem)), "trickEffectDisplayTarget", Make("TrickEffectTarget", jump).transform);
		foreach (string pair in new[] { "damageEffect:DamageEffect", "coinEffect:CoinEffect", "trickEffect:TrickEffect" })
			Set(movement, pair.Split(':')[0], Make(pair.Split(':')[1], jump, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
		foreach (string pair in new[] { "turnLeftEffect:TurnLeftEffect", "turnRightEffect:TurnRightEffect" })
		{
			GameObject effect = Make(pair.Split(':')[1], jump, typeof(DelayRendererOnEnable));
			effect.GetComponent<DelayRendererOnEnable>().renderers = new[] { Draw(effect, typeof(MeshRenderer)) };
			Set(movement, pair.Split(':')[0], Off(effect));
		}
		GameObject ready = Make("TrickReadyEffect", jump, typeof(ScaleAnim));
		Draw(ready, typeof(MeshRenderer)).enabled = false;
		Set(movement, "trickReadyEffect", ready.GetComponent<ScaleAnim>(), "explodeEffect", Make("ExplodeEffect", _prefabs, typeof(ParticleSystem)));
		Set(movement, "leftTrickEffect", Make("TrickEffectMagnet", _prefabs), "upTrickEffect", Make("TrickEffectLife", _prefabs), "rightTrickEffect", Make("TrickEffectMultiplier", _prefabs));
		// The names Magnet and Multiplier equal the indicator children made further down, so
		// change both together.
		Set(movement, "magnetTexture", new Texture2D(1, 1) { name = "Magnet" }, "multiplierTexture", new Texture2D(1, 1) { name = "Multiplier" });
		// It sits under the player root, not SideMove, so lane changes and jumps leave it in
		// place.
		GameObject woman = Make("TheWoman", player.transform, typeof(Animation));
		Clip(woman.animation, "DriveBy");
		Set(movement, "theWoman", woman.transform);

		GameObject others = Make("Others", null, typeof(OthersControl));
		At(others, new Vector3(0, 0, -8));
		for (int i = 1; i <= 3; i++)
		{
			// x is (i - 2) * 2.75 and z is -i: Pursuer1 at (-2.75, 0, -1), Pursuer2 at (0, 0, -2),
			// Pursuer3 at (2.75, 0, -3), local to Others.
			Animation pursuer = At(Make("Pursuer" + i, others.transform, typeof(Animation)), new Vector3((i - 2) * 2.75f, 0, -i)).animation;
			// Field names anim1 to anim3 and anim1Clip to anim3Clip are built from i, so the loop
			// bound must match OthersControl.
			Set(others.GetComponent<OthersControl>(), "anim" + i, pursuer, "anim" + i + "Clip", Clip(pursuer, "Chase"));
		}

		GameObject rig = Make("PlayerCamera", null, typeof(PlayerCamera));
		Transform shake = Make("ShakeTarget", rig.transform).transform;
		GameObject camera = Make("Main Camera", shake, typeof(Camera), typeof(AudioListener), typeof(RuntimeTwirlyfier));
		camera.tag = "MainCamera";
		camera.GetComponent<RuntimeTwirlyfier>().material = new Material("Twirly");
		Set(rig.GetComponent<PlayerCamera>(), "shakeTarget", shake);

		Make("GameInterface", null, typeof(GameInterface)).GetComponent<GameInterface>().others = others.GetComponent<OthersControl>();

		LevelBuilder builder = Make("LevelBuilder", null, typeof(LevelBuilder)).GetComponent<LevelBuilder>();
		// The same LevelBuilder also goes to character selection further down.
		Set(movement, "levelBuilder", builder);
		builder.straight = MakeChunk("ChunkStraight", 40);
		builder.ramp = MakeChunk("ChunkRamp", 40, "Ramp:DoJump1:20");
		// Two lane boxes: one at z 12 on the centre lane, one at z 28 at x 2.75.
		builder.obstacle = MakeChunk("ChunkObstacle", 40, "Obstacle:DoHurt:12:0", "Obstacle:DoHurt:28:2.75");
		builder.bigJump = MakeChunk("ChunkBigJump", 60, "BigJump:DoJump2:10");
		builder.phone = MakeChunk("ChunkPhone", 40, "Phone:DoSpawnPickups:20");
		builder.pickup = MakeChunk("ChunkPickup", 40, "Pickups:SlowDownOthers:10");
		// Length 80 gives nodes at 0, 20, 40, 60 and 80; the finish line triggers at z 10 and the
		// level end at z 40.
		builder.finish = MakeChunk("ChunkFinish", 80, "FinishLine:LevelDone:10", "LevelEnd:LevelEnd:40");
		builder.turnLeft = MakeTurn("ChunkTurnLeft", -1);
		builder.turnRight = MakeTurn("ChunkTurnRight", 1);

		// Tweeners named like the power-up textures, hidden until shown.
		GameObject power = Make("PowerUpIndicator", null, typeof(PowerUpIndicator));
		foreach (string name in new[] { "Magnet", "Multiplier" })
			Off(Make(name, power.transform, typeof(UITweener), typeof(UITexture)));

		CharacterSelectionManager selection = Make("CharacterSelection", null, typeof(CharacterSelectionManager)).GetComponent<CharacterSelectionManager>();
		selection.characterRenderer = (SkinnedMeshRenderer)riderMesh;
		selection.personOnBridgeMeshFilter = Draw(Make("PersonOnBridge", null, typeof(MeshFilter)), typeof(MeshRenderer)).GetComponent<MeshFilter>();
		selection.particleHandler = player.GetComponent<PlayerParticleHandler>();
		selection.playerJumping = player.GetComponent<PlayerJumping>();
		selection.levelBuilder = builder;
		selection.phoneSprite = Make("PhoneSprite", null, typeof(UITexture)).GetComponent<UITexture>();
		selection.summarySprite = Make("SummarySprite", null, typeof(UITexture)).GetComponent<UITexture>();
		// Man keeps pitch factor 1, and Woman gets 1.3.
		selection.characters = new[] { Character("Man", 1f, audio.transform), Character("Woman", 1.3f, audio.transform) };

		// The world's scene scripts.
		Draw(Make("Water", null, typeof(AnimateUVOffset), typeof(DisableGameObjectOnWebPlayer)), typeof(MeshRenderer));
		Make("LoadScene", null, typeof(LoadScene));
	}

	/// <summary>
	/// Fills a Character from pName: meshes pName and pName + "OnBridge", a death-effect template
	/// under _prefabs, sprite paths such as "Characters/WomanPhone", two AudioSources under pAudio,
	/// and a bare AudioClip for the water-lily jump.
	/// </summary>
	static Character Character(string pName, float pPitch, Transform pAudio)
	{
		Character character = new Character();
		character.characterMesh = new Mesh { name = pName };
		character.bridgeCharacterMesh = new Mesh { name = pName + "OnBridge" };
		character.deathEffect = Make(pName + "DeathEffect", _prefabs, typeof(ParticleSystem));
		character.phoneSprite = "Characters/" + pName + "Phone";
		character.summarySprite = "Characters/" + pName + "Summary";
		character.phoneAudio = Source(pName + "PhoneCall", pAudio);
		character.superJumpAudio = Source(pName + "SuperJump", pAudio);
		character.waterLilyJumpAudio = new AudioClip { name = pName + "WaterLilyJump" };
		character.pitchFactor = pPitch;
		return character;
	}

	/// <summary>
	/// A straight chunk prefab pLength long, nodes every 20 units along z; each trigger is
	/// "Name:Message:z" (across the road) or "Name:Message:z:x" (a low box on one lane).
	/// </summary>
	static Chunk MakeChunk(string pName, float pLength, params string[] pTriggers)
	{
		GameObject chunk = Off(Make(pName, _prefabs, typeof(Chunk)));
		List<PathNode> nodes = new List<PathNode>();
		// Nodes every 20 units from 0 to pLength inclusive: 40 gives 0, 20, 40, and 50 would also
		// stop at 40.
		for (float z = 0; z <= pLength; z += 20)
			nodes.Add(Node(chunk.transform, new Vector3(0, 0, z), 0));
		Set(nodes[0], "PlaceChunkNode", true);
		chunk.GetComponent<Chunk>().SplineNodes = nodes.ToArray();
		foreach (string trigger in pTriggers)
		{
			string[] parts = trigger.Split(':');
			// Four parts mean a lane box and three a full-width box; fewer than three make
			// parts[2] throw.
			bool lane = parts.Length > 3;
			GameObject box = Make(parts[0], chunk.transform, typeof(BoxCollider), typeof(ChunkTrigger));
			// A lane box sits at y 0.5 with height 1, spanning 0 to 1; a full-width box is centred
			// at x 0, y 0.
			At(box, new Vector3(lane ? Num(parts[3]) : 0, lane ? 0.5f : 0, Num(parts[2])));
			box.GetComponent<ChunkTrigger>().message = parts[1];
			BoxCollider collider = box.GetComponent<BoxCollider>();
			collider.isTrigger = true;
			// Square footprints: the stand-in's boxes ignore rotation, and chunks turn.
			collider.size = lane ? new Vector3(2, 1, 2) : new Vector3(8, 40, 8);
		}
		return chunk.GetComponent<Chunk>();
	}

	/// <summary>
	/// A 90 degree turn (pSide -1 left, 1 right): entry, the turn node with its control and wall
	/// points, and the curve's end facing the new way, where the next chunk is attached.
	/// </summary>
	static Chunk MakeTurn(string pName, int pSide)
	{
		GameObject chunk = Off(Make(pName, _prefabs, typeof(Chunk)));
		// For a left turn (pSide -1) the end sits at (-10, 0, 30), turned -90 degrees; the turn
		// node is at z 20.
		PathNode entry = Node(chunk.transform, Vector3.zero, 0);
		PathNode turn = Node(chunk.transform, new Vector3(0, 0, 20), 0);
		PathNode end = Node(chunk.transform, new Vector3(pSide * 10, 0, 30), pSide * 90);
		// The control point is at z 30 on the entry line, and the fail wall is at z 40, straight
		// ahead past the curve.
		Transform control = At(Make("TurnControl", chunk.transform), new Vector3(0, 0, 30));
		Transform wall = At(Make("TurnFail", chunk.transform), new Vector3(0, 0, 40));
		Set(entry, "PlaceChunkNode", true);
		// turnNext is the end node's transform, and the field Pitch receives -90 or 90.
		Set(turn, "isTurn", true, "turnControl", control, "turnNext", end.transform, "turnFail", wall, "Pitch", pSide * 90f);
		chunk.GetComponent<Chunk>().SplineNodes = new[] { entry, turn, end };
		return chunk.GetComponent<Chunk>();
	}

	static PathNode Node(Transform pChunk, Vector3 pPosition, float pYaw)
	{
		GameObject nodeObject = Make("Node", pChunk, typeof(PathNode));
		At(nodeObject, pPosition).localRotation = Quaternion.Euler(0, pYaw, 0);
		PathNode node = nodeObject.GetComponent<PathNode>();
		// PathNode declares its own assignable transform member, filled here with the object's
		// Transform, which MakeTurn passes as turnNext.
		node.transform = nodeObject.transform;
		return node;
	}

	static Transform At(GameObject pObject, Vector3 pPosition)
	{
		pObject.transform.localPosition = pPosition;
		return pObject.transform;
	}

	internal static GameObject Make(string pName, Transform pParent, params Type[] pComponents)
	{
		GameObject gameObject = new GameObject(pName, pComponents);
		if (pParent != null)
			gameObject.transform.parent = pParent;
		// Reset after parenting, so the object lands at its parent's origin with its parent's
		// rotation.
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		return gameObject;
	}

	static GameObject Off(GameObject pObject)
	{
		pObject.SetActive(false);
		return pObject;
	}

	static AudioSource Source(string pName, Transform pParent)
	{
		AudioSource source = Make(pName, pParent, typeof(AudioSource)).GetComponent<AudioSource>();
		source.clip = new AudioClip { name = pName };
		return source;
	}

	// Every renderer has a material: RuntimeTwirlyfier reads each one's texture.
	static Renderer Draw(GameObject pObject, Type pType)
	{
		// pType must derive from Renderer, or this cast throws.
		Renderer renderer = (Renderer)pObject.AddComponent(pType);
		renderer.sharedMaterial = new Material(pObject.name);
		return renderer;
	}

	static AnimationClip Clip(Animation pAnimation, string pName)
	{
		AnimationClip clip = new AnimationClip { name = pName };
		// Added under its own name, so animation[clip.name] finds its state.
		pAnimation.AddClip(clip, pName);
		return clip;
	}

	static void Set(object pTarget, params object[] pPairs)
	{
		// Reads pairs as name, value: an odd count makes pPairs[i + 1] throw, and a non-string
		// name fails the cast.
		for (int i = 0; i < pPairs.Length; i += 2)
			Host.SetField(pTarget, (string)pPairs[i], pPairs[i + 1]);
	}

	static float Num(string pText)
	{
		// Invariant culture, so "2.75" parses with a dot in any locale.
		return float.Parse(pText, System.Globalization.CultureInfo.InvariantCulture);
	}
}
