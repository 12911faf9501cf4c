/*
 * Shows the leaderboard screen with two tabs, a contest list and a friends list, each filled from
 * a backend request. Begin looks up the labels and buttons, orders the row widgets by the number
 * in their names, clears them and opens the tab that matches LevelSession.Mode. Each tab switch
 * fades the bar tint, clears the rows and, when the user is logged in to Facebook, requests
 * scores. The success callback fills the rows one per frame, and the failure callback shows a
 * message. The mode field records the open tab, so repeated clicks on that tab do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

public class LeaderboardState : AGameState
{
	/// <summary>
	/// -1 means no tab is open yet, 0 the contest tab and 1 the friends tab; it also selects which
	/// total score PlayerPrefsProxy returns for the ribbon.
	/// </summary>
	private int mode = -1;
	

	private UILabel myName;
	private UILabel myScore;
	private UILabel informationLabel;

	private Transform facebookButton;
	private Transform bottomRibbon;

	private HighscoreEntry[] entries;

	/// <summary>
	/// Gui elements that needs manual colorizing.
	/// </summary>
	String[] manualTintGui = { "_topBarWhite", "_bottomBarWhite", "_ribbonOverlayWhite", "_ribbonWhite", };



	public override void Begin()
	{
		BringInPanel("LeaderboardScreen");
		BringInBackground("BGLeaderboard");

		myName = SearchElement<UILabel>("MyName");
		myScore = SearchElement<UILabel>("MyScore");

		bottomRibbon = SearchElement<Transform>("MeRibbon");
		informationLabel = SearchElement<UILabel>("InformationLabel");
		facebookButton = SearchElement<Transform>("FacebookBtn");

		//Sorting of the highscoreentries. No way to sort them visually in the editor.
		List<HighscoreEntry> unorderedList = new List<HighscoreEntry>(GetComponentsInChildren<HighscoreEntry>());
		// Everything after the first five characters of each object name is parsed as an integer,
		// so a row named like Entry12 sorts as 12; a shorter name or a non-numeric suffix throws.
		unorderedList.Sort(delegate(HighscoreEntry x, HighscoreEntry y) 
		{
			int a = Convert.ToInt32(x.name.Substring(5));
			int b = Convert.ToInt32(y.name.Substring(5));
			
			return (a - b);
		});
		
		// entries must be assigned before ClearLeaderboard runs below, because it iterates this
		// array.
		entries = unorderedList.ToArray();

		informationLabel.text = string.Empty;
	
		ClearLeaderboard();
	
		if (LevelSession.Mode == 0)
		{
			GUICompetitionTab();
		}
		else
		{	
			GUIFriendsTab();
		}
	}
	
	public void GUICompetitionTab() 
	{	
		// Skipping when the tab is already open avoids a second request and a second fade for the
		// same list.
		if (mode != 0)
		{
			StartCoroutine(TintFade(blue));
			ShowLeaderboardCompeteMode();
		}
	}
	
	public void GUIFriendsTab()
	{
		if (mode != 1)
		{
			StartCoroutine(TintFade(orange));
			ShowLeaderboardFreeMode();
		}
	}

	private void SetRibbonAndFacebookButton(bool pCanShowFacebookLoginButton)
	{
		// The ribbon mirrors the login state and is only toggled when the two differ.
		if (bottomRibbon.gameObject.active != facebookLoginManger.isLoggedIn)
		{
			bottomRibbon.gameObject.SetActiveRecursively(facebookLoginManger.isLoggedIn);
		}

		if (pCanShowFacebookLoginButton)
		{
			facebookButton.gameObject.SetActiveRecursively(true);
			informationLabel.text = Globalizer.GetLocalizedPhrase("10.13.A");
		}
		else
		{
			facebookButton.gameObject.SetActiveRecursively(false);
			informationLabel.text = string.Empty;
		}

		// The ribbon shows the user's name and the stored total for the current mode only when the
		// user is logged in and the login prompt is hidden, so mode must be set before this call.
		if (!pCanShowFacebookLoginButton && facebookLoginManger.isLoggedIn) 
		{
			myName.text =  FacebookLoginManager._user.firstname;
			myScore.text = FormatScore(PlayerPrefsProxy.GetTotalScore(mode), 1);
			informationLabel.text = string.Empty;
		
		}
	}
	
	public void GUIBackButton()
	{
		ChangeStatePrevious();
	}
	
	private void ClearLeaderboard()
	{
		foreach (HighscoreEntry entry in entries)
		{
			entry.Deactivate(null);
		}
	}
	
	private void ShowLeaderboardCompeteMode ()
	{
		ClearLeaderboard();
		mode = 0;
		
		if (facebookLoginManger.isLoggedIn)
		{
			SetRibbonAndFacebookButton(false);
			
			Backend.Instance.Request(
				new BackendHighscoreContestList(),
				OnBackendLeaderboardSuccess,
				OnBackendLeaderboardFailed,
				false // Do not retry.
				);
		}
		else
		{
			// Inside this branch the user is not logged in, so the argument is true and the login
			// button is shown with its prompt.
			SetRibbonAndFacebookButton(!facebookLoginManger.isLoggedIn);
		}
	}

	private void ShowLeaderboardFreeMode()
	{
		mode = 1;
		ClearLeaderboard();
		
		
		if (facebookLoginManger.isLoggedIn)
		{
			SetRibbonAndFacebookButton(false);
			
			Backend.Instance.Request(
				new BackendHighscoreTopFriendList(FacebookLoginManager._user.sessionUID),
				OnBackendLeaderboardSuccess,
				OnBackendLeaderboardFailed,
				false // Do not retry.
				);
		}
		else
		{
			SetRibbonAndFacebookButton(!facebookLoginManger.isLoggedIn);
		}
	}
	
	/// <summary>
	/// Called when fetching leaderboard was successful.
	/// </summary>
	/// <param name="highscore">Highscore.</param>
	private void OnBackendLeaderboardSuccess(List<BackendHighscoreVO> highscore)
	{
		StartCoroutine(OnBackendLeaderboardSuccessRoutine(highscore));
	}

	/// <summary>
	/// Ensure the name of a user fits.
	/// </summary>
	/// <returns>The string truncation.</returns>
	private string MaxLen(string pInput)
	{
		// Example: "12. Firstname Lastname" has 22 characters and becomes "12. Firstname Last".
		if (pInput.Length > 18)
		{
			return pInput.Substring(0, 18);
		}
		return pInput;
	}

	/// <summary>
	/// Handles the routine that is shown when leaderboard was retrieved.
	/// </summary>
	/// <returns>The leaderboard success routine.</returns>
	/// <param name="highscore">Highscore.</param>
	private IEnumerator OnBackendLeaderboardSuccessRoutine(List<BackendHighscoreVO> highscore)
	{	
		int i = 0;
		
		// Row i of the sorted entries gets item i of the response, and one row is written per
		// frame; the label joins position and names and is cut to 18 characters.
		while (i < highscore.Count)
		{
			entries[i].UpdateEntry(MaxLen(highscore[i].position + ". " + highscore[i].firstname + " " + highscore[i].lastname), highscore[i].value3.ToString(), "http://graph.facebook.com/" + highscore[i].facebookID + "/picture");
			yield return null;	
			i++;
		}
	}

	/// <summary>
	/// Called when fetching leaderboard failed.
	/// </summary>
	private void OnBackendLeaderboardFailed(ErrorId error, string errorMsg, IQuery<List<BackendHighscoreVO>> result)
	{
		// Only this exact server message counts as having no running contest; every other failure,
		// a timeout included, shows the no-internet alert.
		if (errorMsg == "HighscoreGetContestlist::No Contest Active")
		{
			//Display message
			informationLabel.text = Globalizer.GetLocalizedPhrase("NoActiveContest");
			informationLabel.gameObject.SetActiveRecursively(true);
		}
		else
		{
			DisplayNoInternetAlertMessage();
		}
	}
	
	/// <summary>
	/// Tints the gui elements listed in manualTintGui.
	/// </summary>
	private void TintGUI(Color pColor)
	{
		foreach (string e in manualTintGui)
		{
			UISlicedSprite tint = SearchElement<UISlicedSprite>(e, true);
			
			if (tint != null)
				tint.color = pColor;
		}

		UISlicedSprite ribbon = SearchElement<UISlicedSprite>("_ribbonOverlayWhite", true);
		if (ribbon != null)
		{
			// Multiplying a Color by 0.7 scales all four channels, alpha included, so the overlay
			// ends darker and more transparent than the other bars.
			ribbon.color = pColor * 0.7f;
		}

	}
	private IEnumerator TintFade(Color pToColor)
	{
		// The fade starts from the current colour of the first listed element.
		Color startColor = SearchElement<UISlicedSprite>(manualTintGui[0]).color;
		
		//Fade out
		float startTime = Time.realtimeSinceStartup;
		float endTime = startTime + 0.4f;
		
		// The loop uses real time rather than scaled time, so the 0.4 second fade still runs when
		// time scale is zero; at 0.2 s quota is 0.5, halfway between the two colours.
		while (Time.realtimeSinceStartup < endTime)
		{
			float quota = (Time.realtimeSinceStartup - startTime) / (endTime - startTime);
			TintGUI(Color.Lerp(startColor, pToColor, quota));
			yield return null;
		}
		
		// The loop can exit before quota reaches 1, so the target colour is applied once more to
		// land exactly on it.
		TintGUI(pToColor);
	}

	private void GUIFacebookLogin()
	{
		FacebookLogin(delegate{
			// Resetting mode to -1 makes GUIFriendsTab reload even if the friends tab was already
			// open, this time with the logged-in state.
			mode = -1;
			GUIFriendsTab();
			StartCoroutine(UpdateFacebookTexture(facebookLoginManger.profilePictureUrl, SearchElement<UITexture>("MyTexture")));
		}, delegate {
			DisplayNoInternetAlertMessage();
		});
	}
}
