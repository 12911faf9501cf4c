/*
 * Keeps the attached game object alive across scene loads by marking it in Awake.
 */
using UnityEngine;

public class DoNotDestroyOnLoad : MonoBehaviour
{
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
