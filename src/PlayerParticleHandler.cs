using UnityEngine;

public class PlayerParticleHandler : MonoBehaviour
{
	/// <summary>
	/// The selected character's death effect, set by CharacterSelectionManager.
	/// </summary>
	public GameObject deathEffect;
}
