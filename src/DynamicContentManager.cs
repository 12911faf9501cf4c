using UnityEngine;

/// <summary>
/// The dynamic content button: opens its link.
/// </summary>
public class DynamicContentManager : MonoBehaviour
{
	public string link;

	public void DoLink()
	{
		Application.OpenURL(link);
	}
}
