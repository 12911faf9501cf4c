// Stand-in for NGUI (the menu toolkit): a sprite widget (shown while enabled).
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public float alpha = 1f;
}
