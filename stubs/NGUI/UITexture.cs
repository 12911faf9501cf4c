// Stand-in for NGUI (the menu toolkit): a widget showing one texture.
using UnityEngine;

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;

	// The UIPanel on this object or the nearest parent.
	public UIPanel panel
	{
		get
		{
			for (Transform node = transform; node != null; node = node.parent)
			{
				UIPanel found = node.GetComponent<UIPanel>();
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
