using UnityEngine;

/// <summary>
/// Plays the menu and ride music from Resources/Music, looping, on the GUI object's AudioSource.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicHandler : MonoBehaviour
{
	private string _track;

	public void PlayMusic(string pTrack)
	{
		AudioSource source = GetComponent<AudioSource>();
		// The same track keeps playing instead of starting over.
		if( _track == pTrack && source.isPlaying )
			return;

		AudioClip clip = Resources.Load( "Music/" + pTrack ) as AudioClip;
		if( clip == null )
		{
			Debug.LogError( "MusicHandler: no music track " + pTrack );
			return;
		}
		_track = pTrack;
		source.Stop();
		source.clip = clip;
		source.loop = true;
		source.Play();
	}
}
