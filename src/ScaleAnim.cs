/*
 * Tweens an object in from five units oversized and then pulses its scale with a slow spin, or
 * tweens it back out and hides its renderer.
 */
using UnityEngine;
using System.Collections;

public class ScaleAnim : MonoBehaviour {
	
	[SerializeField]
	private float amp = 1f;
	[SerializeField]
	private float freq = 1f;
	
	private bool pulse;
	private float acc;
	
	private Vector3 hideScale = new Vector3(5,5,5);
	private float tweenTime = 0.5f;
	private Vector3 baseScale;
	
	// Use this for initialization
	void Start () {
		baseScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		if (pulse && Time.timeScale > 0) {
			
			// Dividing by timeScale turns deltaTime back into real time; with amp 1 and freq 1,
			// val moves between 0 and 1 once a second.
			acc += Time.deltaTime * (1f/Time.timeScale);
			float val = (0.5f + Mathf.Sin(acc*freq*Mathf.PI*2f)*0.5f) * amp;
			transform.localScale = baseScale + new Vector3(val, val, val);
			transform.localRotation = Quaternion.Euler(0,0,acc*0.1f);
		}	
	}
	
	internal void StartEffect(){
		StartCoroutine(TweenRoutine(baseScale+hideScale, baseScale, 0.4f, false));
	}
	
	internal void StopEffect(){
		StartCoroutine(TweenRoutine(transform.localScale, baseScale+hideScale, 0.2f, true));
	}

	private IEnumerator TweenRoutine(Vector3 from, Vector3 to, float time, bool doPulse)
	{
		renderer.enabled = true;
		pulse = doPulse;
		float start = Time.realtimeSinceStartup;
		transform.localScale = from;
		while(start+time > Time.realtimeSinceStartup)
		{
			transform.localScale = Vector3.Lerp(from, to, (Time.realtimeSinceStartup - start)/time);
			yield return null;
		}
		// pulse takes the opposite of doPulse afterwards, so StartEffect ends pulsing and visible,
		// and StopEffect ends still with the renderer off.
		pulse = !doPulse;
		acc = 0;
		renderer.enabled = !doPulse;
	}
}
