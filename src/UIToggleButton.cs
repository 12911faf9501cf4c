using UnityEngine;

/// <summary>
/// The audio toggle: shows onSprite or offSprite and tells the current state when clicked.
/// </summary>
public class UIToggleButton : MonoBehaviour
{
	public bool toggleOn = true;
	public bool changeTo = true;
	/// <summary>
	/// A state clears this after setting changeTo; the next Update applies changeTo once, sending no message.
	/// </summary>
	public bool _doneAutomaticChange = true;
	public UISprite onSprite;
	public UISprite offSprite;

	void Update()
	{
		if (!_doneAutomaticChange)
		{
			toggleOn = changeTo;
			_doneAutomaticChange = true;
		}
		Show();
	}

	void Show()
	{
		onSprite.enabled = toggleOn;
		offSprite.enabled = !toggleOn;
	}

	void OnClick()
	{
		toggleOn = !toggleOn;
		Show();
		SendMessageUpwards(toggleOn ? "GUIAudioOn" : "GUIAudioOff");
	}
}
