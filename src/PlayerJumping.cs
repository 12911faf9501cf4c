using UnityEngine;

public class PlayerJumping : MonoBehaviour
{
	/// <summary>
	/// The selected character's big jump sound, set by CharacterSelectionManager.
	/// </summary>
	public AudioSource bigJumpAudioSource;

	/// <summary>
	/// The big jump's trigger message reaches every script on the rider, this one too.
	/// </summary>
	private void DoJump2()
	{
		if (bigJumpAudioSource != null)
		{
			bigJumpAudioSource.Play();
		}
	}
}
