/*
 * Keeps the listed renderers hidden for the first frame after each enable and shows them one frame
 * later. They are also hidden in Awake and OnDisable, so every re-enable starts hidden.
 */
using UnityEngine;
using System.Collections;

public class DelayRendererOnEnable : MonoBehaviour {
	public Renderer[] renderers;
	
	void Awake()
	{
		foreach(Renderer renderer in renderers)
		{
			renderer.enabled = false;
		}
	}
	
	void OnEnable()
	{
		foreach(Renderer renderer in renderers)
		{
			renderer.enabled = false;
		}
		StartCoroutine(DelayActivateRenderer());
	}
	
	void OnDisable()
	{
		foreach(Renderer renderer in renderers)
		{
			renderer.enabled = false;
		}
	}
	
	IEnumerator DelayActivateRenderer()
	{
		yield return null;
		foreach(Renderer renderer in renderers)
		{
			renderer.enabled = true;
		}
	}
}
