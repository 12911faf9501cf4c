/*
 * On enable, deactivates this object and its children and turns off behavioursToDisable when
 * FacebookLoginManager has no user. Otherwise it turns those behaviours back on.
 */
using UnityEngine;

public class DisableGameObjectOnLoggedOut : MonoBehaviour {

	public Behaviour[] behavioursToDisable;
	
	void OnEnable()
	{
		if (FacebookLoginManager._user == null)
		{
			gameObject.SetActiveRecursively(false);
			foreach(Behaviour behaviour in behavioursToDisable)
			{
				behaviour.enabled = false;	
			}
		}
		else
		{
			foreach(Behaviour behaviour in behavioursToDisable)
			{
				behaviour.enabled = true;	
			}
		}
	}
}
