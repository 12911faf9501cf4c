/*
 * Holds the scene's sound sources and plays them through static calls that go through the static
 * Instance. Instance must already be set by Awake, OnEnable or Start before any static call.
 * Delayed sounds run as coroutines on that Instance, so its GameObject must be active. The jump
 * calls pick one source at random from their arrays. The intro plays Jaktstart at once and
 * DomAndra_Entre after DomAndra_Entre_Delay seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AudioControl : MonoBehaviour {
	
	/// <summary>
	/// Awake, OnEnable and Start all reassign this, so when there are several copies, the one most
	/// recently enabled or started is used.
	/// </summary>
	public static AudioControl Instance;
	
	public AudioSource DomAndra_Entre;
	public AudioSource Jaktstart;
	public AudioSource[] HopLitet;
	public AudioSource[] HopMedel;
	public AudioSource LaneChange;
	public AudioSource CoinPickup;
	public AudioSource PhonePickup;
	public AudioSource TakeDamage;
	public AudioSource Turn;
	public AudioSource Crash;
	public AudioSource Explode;
	public AudioSource TrickMode;
	public AudioSource TrickDone;
	public AudioSource BikeLoop;
	public AudioSource WomanBike;
	
	public float DomAndra_Entre_Delay = 1;
	public float BikeLoopDelay = 1;
	public float WomanBikeDelay = 0.5f;
	
	
	private void Awake()
	{
		Instance = this;
	}
	
	private void OnEnable()
	{
		Instance = this;
	}
	
	private void Start()
	{
		Instance = this;
	}
	
	public static void PlayWomanBike()
	{
		Instance.StartCoroutine(WomanBikePlay());
	}
	
	public static void StartBikeLoop()
	{
		Instance.StartCoroutine(BikeLoopStart());
	}
	
	public static void StopBikeLoop()
	{
		Instance.BikeLoop.Stop();
	}
	
	public static void PlaySmallJump()
	{
		// Integer Random.Range leaves out the upper bound, so the index runs from 0 to Length-1.
		// An empty array still gives index 0 and throws.
		Instance.HopLitet[UnityEngine.Random.Range(0, Instance.HopLitet.Length)].Play();
	}
	
	public static void PlayMediumJump()
	{
		Instance.HopMedel[UnityEngine.Random.Range(0, Instance.HopMedel.Length)].Play();
	}
	
	public static void PlayIntroSequence()
	{
		Instance.StartCoroutine(IntroSequence());
	}
	
	private static IEnumerator WomanBikePlay()
	{
		yield return new WaitForSeconds(Instance.WomanBikeDelay);
		Instance.WomanBike.Play();
	}
	
	private static IEnumerator BikeLoopStart()
	{
		yield return new WaitForSeconds(Instance.BikeLoopDelay);
		Instance.BikeLoop.Play();
	}
		
	private static IEnumerator IntroSequence()
	{
		Instance.Jaktstart.Play();
		
		yield return new WaitForSeconds(Instance.DomAndra_Entre_Delay);
		
		Instance.DomAndra_Entre.Play();
	}
}
