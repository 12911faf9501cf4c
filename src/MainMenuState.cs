/*
 * Runs the main menu. Begin clears the state history, starts the menu music and panel, syncs the
 * audio button, stops any game still running and loads the Facebook profile picture into the login
 * button. When the user is not yet logged in, a coroutine waits two seconds and then loads the
 * picture only if login and authentication have both completed. Button handlers move to mode
 * selection, the rules or dynamic content, or start a Facebook login whose success and failure
 * callbacks decide the next screen.
 */
using UnityEngine;
using System.Collections;

public class MainMenuState : AGameState
{
	
	private UITexture facebookIcon;

	public override void Begin()
	{
		gameData.stateHistory.Clear(); //Added to prevent back to end of level. Hack, really.

		AudioToggle.toggle = AudioToggle.toggle;

		musicHandler.PlayMusic("Jazzy_3_loop");
			
		Debug.Log("Main menu enable");
		
		BringInPanel("MainMenuScreen");
		BringInBackground("BGMainMenu");
	
		SearchElement<UIToggleButton>("AudioButton")._doneAutomaticChange = false;
		SearchElement<UIToggleButton>("AudioButton").changeTo = AudioToggle.toggle;


		facebookIcon = SelectElement<UITexture>("Camera/MainMenuScreen/TopRightAnchor/MainMenu/FacebookLoginButton/Texture");
		

		if (GameInterface.Instance != null && GameInterface.Instance.GameState == GameInterface.State.Running)
		{
			GameInterface.Instance.StopGame();
		}
		
		if (!facebookLoginManger.isLoggedIn)
		{
			// It is started by name, so StopAllCoroutines in UpdateFacebookButton also cancels it
			// if a manual login finishes first.
			StartCoroutine("CheckLoginRoutine");
		}
		else
		{
			StartCoroutine(UpdateFacebookTexture(facebookLoginManger.profilePictureUrl, this.facebookIcon));
		}
	}
	
	protected IEnumerator CheckLoginRoutine()
	{
		Debug.Log("CheckLoginRoutine: Start");
		float endTime = Time.realtimeSinceStartup + 2.0f;
		while (Time.realtimeSinceStartup < endTime)
		{
			yield return null;
		}
		
		Debug.Log("isLoggedIn: " + facebookLoginManger.isLoggedIn);
		Debug.Log("isAuthenticated: " + facebookLoginManger.isAuthenticated);
		
		if (facebookLoginManger.isLoggedIn && facebookLoginManger.isAuthenticated)
		{
			StartCoroutine(UpdateFacebookTexture(facebookLoginManger.profilePictureUrl, this.facebookIcon));
		}
		else
		{
			Debug.Log("Not even now!");
		}
		Debug.Log("CheckLoginRoutine: End");		
	}
	
	
	public void GUIPlayButton()
	{
		// The flag is stored before the panel opens, so the Facebook prompt appears once and later
		// presses go straight to mode selection.
		if (!PlayerPrefsProxy.HasShownBetterWithFacebook && !facebookLoginManger.isLoggedIn)
		{
			PlayerPrefsProxy.HasShownBetterWithFacebook = true;
			BringInPanel("BetterWithFacebook");
		}
		else
		{
			ChangeState<GameModeSelectState>();
		}
	}
	
	public void GUIDynamicContent()
	{
		this.SearchElement<DynamicContentManager>("DynamicContentButton").DoLink();
	}
	
	public void GUIRules()
	{
		ChangeState<RulesState>();
	}

	private void UpdateFacebookButton()
	{
		// This stops the pending login check and any earlier picture load, so only this load
		// writes to the icon.
		StopAllCoroutines();
		StartCoroutine(UpdateFacebookTexture(facebookLoginManger.profilePictureUrl, this.facebookIcon));
	}
	
	public void GUIFacebook()
	{
		FacebookLogin(delegate{
			UpdateFacebookButton();
		}, delegate {
			DisplayNoInternetAlertMessage();
		});
	}
	
	public void GUIBetterWithFacebookLogin()
	{
		FacebookLogin(delegate{
			ChangeState<GameModeSelectState>();
		}, delegate {
			// The main menu panel replaces the prompt before the error alert is shown.
			BringInPanel("MainMenuScreen");
			DisplayFacebookLoginError();
		});
	}

	private void DisplayFacebookLoginError()
	{
		
		DisplayAlertMessage(
			Globalizer.GetLocalizedPhrase("errorHead"),
			Globalizer.GetLocalizedPhrase("errorBody"),
			Globalizer.GetLocalizedPhrase("errorOk")
			);		
	}
	
	public void GUIBetterWithFacebookSkip()
	{
		ChangeState<GameModeSelectState>();
	}
	
	

	
	public override void Update()
	{
		base.Update();
	}
}
