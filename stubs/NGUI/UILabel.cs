// Stand-in for NGUI (the menu toolkit): a text label; nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}
