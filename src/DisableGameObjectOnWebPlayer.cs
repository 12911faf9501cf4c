/*
 * Defines an empty OnEnable, so attaching this component changes nothing at runtime.
 */
using UnityEngine;

public class DisableGameObjectOnWebPlayer : MonoBehaviour {
	void OnEnable()
	{
	}
}
