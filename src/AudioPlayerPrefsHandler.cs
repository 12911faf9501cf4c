/*
 * Sets the global volume from the saved AudioToggle preference when loading. A missing key counts
 * as on.
 */
using UnityEngine;

public class AudioPlayerPrefsHandler : MonoBehaviour
{
	void Awake()
	{
		bool toggle = PlayerPrefs.GetInt("AudioToggle", 1) == 1;
		if (toggle)
		{
			AudioListener.volume = 1;
		}
		else
		{
			AudioListener.volume = 0;	
		}
		
	}
	
	
}
