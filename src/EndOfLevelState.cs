/*
 * Level-complete screen. On the first entry after a level is finished (IsSaved false), it reports
 * the completion and saves highscores locally and, when logged in, to the backend. It then
 * advances LevelSession.Level and the stored best level, and keeps the old best score in a static
 * field so GUIRestartLevel can undo the advance. Labels are filled from values taken before the
 * advance. The hand and bar animations start frozen, and Update releases them once panels are
 * ready.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndOfLevelState : AGameState
{
    // Members
    UILabel totalScoreLabel;
    UILabel levelScoreLabel;
    UILabel levelLabel;
    UILabel levelUnlocked;

    Animation animatedBar;
    Animation animatedHand;

    /// <summary>
    /// Lets GUIRestartLevel act only once per instance of this state.
    /// </summary>
    bool pressOnce = true;

    static int oldBestScore = 0;        // Used if the player goes back to PlayingState after winning a game, see GUIRestartLevel

    #region Methods
    /// <summary>
    /// Returns the stored total score for the current mode; no Facebook call is made.
    /// </summary>
    private int GetFacebookScore()
    {
        return PlayerPrefsProxy.GetTotalScore(LevelSession.Mode);
    }

    /// <summary>
    /// Replaces the best-level score inside the total with this run's score. Example: after level
    /// 3, Begin set best level 4 and its best score to 0. Completing level 4 with 80 points and a
    /// total of 500 passes the check (4 &gt;= 4, 80 &gt;= 0) and saves a total of 500 - 0 + 80 =
    /// 580.
    /// </summary>
    void SaveHighscore()
    {
        int high = Mathf.RoundToInt(LevelSession.Score);
        int highOld = PlayerPrefsProxy.GetBestScoreForHighestLevel(LevelSession.Mode);
        int bestLevel = PlayerPrefsProxy.GetBestLevel(LevelSession.Mode);
        int inGameScore = PlayerPrefsProxy.GetTotalScore(LevelSession.Mode);
        int completeScore = inGameScore - highOld + high;

        if(LevelSession.Level >= bestLevel && high >= highOld)
        {
            Debug.Log("Saving score EndOfLevelState");
            PlayerPrefsProxy.SetBestLevel(LevelSession.Mode, LevelSession.Level);
            PlayerPrefsProxy.SetBestScoreForHighestLevel(LevelSession.Mode, high);
            PlayerPrefsProxy.SetTotalScore(LevelSession.Mode, completeScore);

            // No success callback is passed; only a failed upload shows the no-internet alert.
            ErrorDelegate<bool> scoreSaveCallback = (errorId, errorMessage, query) =>
            {
                DisplayNoInternetAlertMessage();
            };

            if(facebookLoginManger.isLoggedIn)
            {
                // The upload happens only when logged in; the local save above happens either way.
                Backend.Instance.Request(new BackendHighscoreSave(FacebookLoginManager._user.sessionUID, Mathf.RoundToInt(LevelSession.Score), null, LevelSession.Secret, LevelSession.Level, Application.platform.ToString(), Mathf.RoundToInt(LevelSession.Time), Mathf.RoundToInt(LevelSession.Distance), PlayerPrefsProxy.GetTotalScore(LevelSession.Mode), LevelSession.Gold, LevelSession.Multiplier, LevelSession.Magnet, LevelSession.Health, LevelSession.Mode, 11), null, scoreSaveCallback, false);
            }
        }
    }
    #endregion
    #region Runtime
    public override void Begin()
    {
        // Resets the history to just the main menu, so back navigation from here goes to the main
        // menu, not into gameplay.
        gameData.stateHistory.Clear();
        gameData.stateHistory.Add(typeof(MainMenuState).Name);
        // IsSaved stops a second save and a second level advance if this state is entered again
        // for the same session.
        bool saveScore = !LevelSession.IsSaved;

        if(saveScore)
        {
            GoogleAnalyticsTre.LevelComplete(LevelSession.ModeString, LevelSession.Level);
            SaveHighscore();
            LevelSession.IsSaved = true;
        }

        int levelNext = LevelSession.Level + 1;
        int levelNum = LevelSession.Level;
        float totalScoreNum = PlayerPrefsProxy.GetTotalScore(LevelSession.Mode);
        int levelScoreNum = Mathf.RoundToInt(LevelSession.Score);

        BringInPanel("LevelScreen");
        BringInBackground("BGLevelComplete");

        totalScoreLabel = SearchElement<UILabel>("TotalScoreLabel");
        levelScoreLabel = SearchElement<UILabel>("LevelScoreLabel");
        levelLabel = SearchElement<UILabel>("LevelLabel");
        levelUnlocked = SearchElement<UILabel>("LevelUnlockedLabel");

        levelUnlocked.text = Globalizer.GetLocalizedPhrase("9.3unlocked").Replace("#", FormatLevel(levelNext));
        levelLabel.text = Globalizer.GetLocalizedPhrase("9.1level").Replace("#", FormatLevel(levelNum));
        totalScoreLabel.text = FormatScore(totalScoreNum, 4);
        levelScoreLabel.text = levelScoreNum.ToString();


        animatedBar = SearchElement<Animation>("AnimatedBar_Root");
        animatedHand = SearchElement<Animation>("Animated_HandTexture");
        // Speed 0 freezes the clip on its first frame until Update speeds it up.
        animatedHand["HandTurn"].enabled = true;
        animatedHand["HandTurn"].time = 0;
        animatedHand["HandTurn"].speed = 0; // this is in sync with visible panel
        animatedHand.Play();

        animatedBar["FillBar"].enabled = true;
        animatedBar["FillBar"].time = 0;
        animatedBar["FillBar"].speed = 0; // this is in sync with visible panel
        animatedBar.Play();


        // Runs after the labels were filled, so they show the completed level. The best score for
        // the new level starts at 0, and the previous value is kept for an undo.
        if(saveScore)
        {
            LevelSession.Level = LevelSession.Level + 1;
            PlayerPrefsProxy.SetBestLevel(LevelSession.Mode, LevelSession.Level);
            oldBestScore = PlayerPrefsProxy.GetBestScoreForHighestLevel(LevelSession.Mode);
            PlayerPrefsProxy.SetBestScoreForHighestLevel(LevelSession.Mode, 0);
        }
    }
    #region GUI
    public void GUIRestartLevel()
    {
        // Only acts once the game interface has finished loading. It reverts Begin's advance.
        // Example: finishing level 5 moved to 6; restart sets 5 back and restores that level's old
        // best score.
        if( pressOnce == true && GameInterface.Instance != null && GameInterface.Instance.LoadingDone )
        {
            LevelSession.Level = LevelSession.Level - 1;
            PlayerPrefsProxy.SetBestLevel(LevelSession.Mode, LevelSession.Level);
            PlayerPrefsProxy.SetBestScoreForHighestLevel(LevelSession.Mode, oldBestScore);
            oldBestScore = 0;

            ClearScoreForRestart();
            ChangeState<PlayingState>();
            pressOnce = false;
        }
    }

    /// <summary>
    /// When not logged in, logs in first and shares only if login succeeds; a failed login does
    /// nothing.
    /// </summary>
    public void GUIFacebookShareButton()
    {
        if(facebookLoginManger.isLoggedIn)
        {
            ShareScore();
        }
        else
        {
            facebookLoginManger.LoginLogoutFacebook((pSuccess, pFunctionName) =>
                {
                    if(pSuccess)
                    {
                        ShareScore();
                    }
                });
        }


    }

    void ShareScore()
    {
        Debug.Log("Share facebook score");
        GoogleAnalyticsTre.FacebookShare();
        Debug.Log("FACEBOOK: "+Mathf.RoundToInt(GetFacebookScore()));

        // Shares only while the Android Facebook session is valid. "XXX" in the caption and
        // description is replaced with the rounded total score.
        if(FacebookAndroid.isSessionValid())
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();

            properties.Add("link", Globalizer.GetLocalizedPhrase("13.5link"));
            properties.Add("picture", Globalizer.GetLocalizedPhrase("13.1picture"));
            properties.Add("name", Globalizer.GetLocalizedPhrase("13.2name"));
            properties.Add("caption", Globalizer.GetLocalizedPhrase("13.3caption").Replace("XXX",Mathf.RoundToInt(GetFacebookScore()).ToString()));
            properties.Add("description", Globalizer.GetLocalizedPhrase("13.4description").Replace("XXX",Mathf.RoundToInt(GetFacebookScore()).ToString()));

            FacebookAndroid.showDialog("feed", properties);
        }
    }

    public void GUIPause()
    {
        BringInPanel("PauseScreen");
        // Sets the pause screen's audio toggle to the current audio state.
        transform.GetComponentInChildren<UIToggleButton>().toggleOn = AudioToggle.toggle;
    }

    public void GUIQuitButton()
    {
        ChangeState<MainMenuState>();
    }

    /// <summary>
    /// Once PanelManager is ready, releases the frozen animations; the bar fills at three times
    /// normal speed.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if(panelManager.IsReady())
		{
            animatedHand["HandTurn"].speed = 1;
            animatedBar["FillBar"].speed = 3;
		}
    }

    public void GUIResumeGame()
    {
        BringInPanel("IngameScreen");
        BringInBackground("None");
        BringInPopup("None");
    }

    /// <summary>
    /// Clearing IsSaved lets the next level's completion be saved. The level number was already
    /// advanced in Begin.
    /// </summary>
    public void GUINextLevel()
    {
        LevelSession.IsSaved = false;
        ChangeState<PlayingState>();
    }
    #endregion
    #endregion
}
