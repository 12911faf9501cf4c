using UnityEngine;

public class LoadScene : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Additive, so the GUI scene loads beside the current one without replacing it.
		Application.LoadLevelAdditive("GUIAssemblyScene");
	}
}
