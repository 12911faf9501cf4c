/*
 * Saves an on/off sound setting in PlayerPrefs and applies it to AudioListener.volume. When sound
 * is on, onActiveVolume is the level used.
 */
using UnityEngine;

public static class AudioToggle
{
	static float onActiveVolume = 1;
	public static bool toggle{
		get
		{
			// Reading the property also applies the stored setting to the listener volume again.
			int volume = PlayerPrefs.GetInt("AudioToggle", 1);
			UpdateVolume(volume);
			return volume == 1 ? true : false;
		}
		set
		{
			int volume = value == true ? 1 : 0;
			PlayerPrefs.SetInt("AudioToggle", volume);
			UpdateVolume(volume);
		}
	}
	
	static void UpdateVolume(int pValue)
	{
		AudioListener.volume = pValue == 0 ? 0 : onActiveVolume;
	}
	
	public static void SetStandardVolume(float volume)
	{
		// The new level is applied at once only while sound is on. Otherwise it takes effect when
		// sound is next switched on.
		onActiveVolume = volume;
		
		if (PlayerPrefs.GetInt("AudioToggle", 1) == 1)
		{
			AudioListener.volume = onActiveVolume;
		}
	}
	
	public static float GetStandardVolume()
	{
		return onActiveVolume;
	}
}
