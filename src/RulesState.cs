/*
 * Shows the rules screen over the menu background; the back button returns to the main menu.
 */
using UnityEngine;

public class RulesState : AGameState
{

	public override void Begin()
	{
		BringInBackground("BGMainMenu");
		BringInPanel("RulesScreen");
	}

	public void GUIBackButton()
	{
		ChangeState<MainMenuState>();
	}
}
