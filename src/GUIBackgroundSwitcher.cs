/*
 * Swaps between two UI sprites. The incoming sprite is enabled first and the outgoing one is
 * disabled a frame later, so no frame shows neither. Enabling the object always brings back the
 * default.
 */
using UnityEngine;
using System.Collections;

public class GUIBackgroundSwitcher : MonoBehaviour {

	public UISprite defaultBackground;
	public UISprite otherBackground;

	void OnEnable () {
		ActivateDefaultBackground();
	}

	void ActivateDefaultBackground() {
		StartCoroutine(DefaultRoutine());
	}
	
	IEnumerator DefaultRoutine()
	{
		defaultBackground.enabled = true;
		yield return null;
		otherBackground.enabled = false;
	
	}
	
	void ActivateOtherBackground() {
		StartCoroutine(OtherRoutine());
	}
	
	IEnumerator OtherRoutine()
	{
		otherBackground.enabled = true;
		yield return null;
		defaultBackground.enabled = false;
	}
}
