/*
 * Shows the how-to-play screen, moving to the next listed background on each tutorial button press
 * and starting play after the last one.
 */
using UnityEngine;

public class TutorialState : AGameState
{
	private string[] backgrounds = new string[] {"BGHowToPlayA", "BGHowToPlayB"};
	private int bgIterator = 0;

	public override void Begin()
	{
		BringInBackground(backgrounds[this.bgIterator]);
		BringInPanel("HowToPlayScreen");
	}
	
	public void GUITutorialButton()
	{
		bgIterator++;
		
		if (bgIterator < backgrounds.Length)
		{
			BringInBackground(backgrounds[this.bgIterator]);
		}
		else
		{
			ChangeState<PlayingState>();
		}
	}
}
