// Stand-in for NGUI (the menu toolkit): a nine-sliced sprite with a tint.
using UnityEngine;

public class UISlicedSprite : UISprite
{
	public Color color = Color.white;
}
