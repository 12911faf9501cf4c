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
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if (p != null) return p;
			}
			return null;
		}
	}
}
