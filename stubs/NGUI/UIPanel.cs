// Stand-in for NGUI (the menu toolkit): the panel that draws the widgets below it.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public bool depthPass;
}
