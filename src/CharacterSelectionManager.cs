/*
 * Switches the player's look and character-specific sounds between entries of the characters
 * array. Awake gathers the tagged AudioSources once. ChooseCharacter then starts a coroutine that
 * copies the chosen Character's meshes, death effect and audio sources onto the scene components,
 * and sets its water-lily clip and pitch on the gathered sources. It also loads the character's
 * two textures from Resources and, one frame later, unloads assets that are no longer referenced.
 * Start selects index 0.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds data for one character. phoneSprite and summarySprite are Resources paths loaded on
/// selection, and pitchFactor is applied to every CharacterAudio source.
/// </summary>
[Serializable]
public class Character
{
	public Mesh characterMesh;
	public Mesh bridgeCharacterMesh;
	public GameObject deathEffect;
	public string phoneSprite;
	public string summarySprite;
	public AudioSource phoneAudio;
	public AudioSource superJumpAudio;
	public AudioClip waterLilyJumpAudio;
	
	public float pitchFactor = 1;
}

public class CharacterSelectionManager : MonoBehaviour {
	public SkinnedMeshRenderer characterRenderer;
	public MeshFilter personOnBridgeMeshFilter;
	public PlayerParticleHandler particleHandler;
	public LevelBuilder levelBuilder;
	public UITexture phoneSprite;
	public UITexture summarySprite;
	public PlayerJumping playerJumping;
	
	public Character[] characters;
	
	/// <summary>
	/// Filled only in Awake, so sources tagged after that are not touched by later character
	/// changes.
	/// </summary>
	private AudioSource[] characterAudio;
	private AudioSource[] waterLilyJumpAudio;
	
	private void Awake()
	{
		var lst = new List<AudioSource>();
		foreach(var obj in GameObject.FindGameObjectsWithTag("CharacterAudio"))
		{
			if (obj.audio != null)
			{
				lst.Add(obj.audio);
			}
			else
			{
				Debug.LogError("OBJECT IS TAGGED CHARACTERAUDIO BUT IS MISSING AN AUDIOSOURCE!");	
			}
		}
		
		characterAudio = lst.ToArray();
		
		// ToArray has already copied the items, so clearing the list leaves characterAudio intact.
		lst.Clear();
		
		foreach(var obj in GameObject.FindGameObjectsWithTag("WaterLilyJumpAudio"))
		{
			if (obj.audio != null)
			{
				lst.Add(obj.audio);
			}
			else
			{
				Debug.LogError("OBJECT IS TAGGED WaterLilyJumpAudio BUT IS MISSING AN AUDIOSOURCE!");	
			}
		}
		
		waterLilyJumpAudio = lst.ToArray();

	}
	
	void Start () {
		ChooseCharacter(0);		
	}
	
	void ChooseMan()
	{
		ChooseCharacter(0);
	}
	void ChooseWoman()
	{
		ChooseCharacter(1);
	}
	public void ChooseCharacter(int characterIndex)
	{
		StartCoroutine(CharacterRoutine(characterIndex));	
	}
	
	/// <summary>
	/// characterIndex must be a valid index into characters. ChooseMan passes 0 and ChooseWoman
	/// passes 1.
	/// </summary>
	IEnumerator CharacterRoutine(int characterIndex)
	{
		characterRenderer.sharedMesh = characters[characterIndex].characterMesh;
		
		personOnBridgeMeshFilter.mesh = characters[characterIndex].bridgeCharacterMesh;
		particleHandler.deathEffect = characters[characterIndex].deathEffect;
		levelBuilder.ladyFromThreeSound = characters[characterIndex].phoneAudio;
		foreach(var audioSource in waterLilyJumpAudio)
		{
			audioSource.clip = characters[characterIndex].waterLilyJumpAudio;	
		}
		playerJumping.bigJumpAudioSource = characters[characterIndex].superJumpAudio;
		
		foreach(var audioSource in characterAudio)
		{
			audioSource.pitch = characters[characterIndex].pitchFactor;	
		}
		
		// The as-cast gives null when the path is missing or is not a texture, and that null is
		// what gets assigned.
		summarySprite.mainTexture = Resources.Load(characters[characterIndex].summarySprite) as Texture2D;
		phoneSprite.mainTexture = Resources.Load(characters[characterIndex].phoneSprite) as Texture2D;
		
		// Waiting one frame means the unload runs after the new meshes and textures are in place,
		// when the previous character's assets are no longer referenced.
		yield return null;
		
		Resources.UnloadUnusedAssets();
	}
}
