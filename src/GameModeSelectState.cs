/*
 * Mode-select screen, where mode 1 is practice and mode 0 is compete. Practice starts at the
 * stored best level. Compete needs a Facebook login and an active contest from the backend. If the
 * contest title differs from the stored one, compete progress is reset before starting. Both modes
 * clear LevelSession and go through TutorialState.
 */
using UnityEngine;
using System;

public class GameModeSelectState : AGameState
{
    public override void Begin()
    {
        BringInPanel("GameModeSelect");
        BringInBackground("BGGamemodeSelect");
        UpdateLabels();
    }

    /// <summary>
    /// Shows the best level and total score for each mode; "#" in the level phrases is replaced
    /// with the level number.
    /// </summary>
    private void UpdateLabels()
    {
        UILabel treLabel = SearchElement<UILabel>("PracticeLevelLabel");
        treLabel.text = Globalizer.GetLocalizedPhrase("4.2level").Replace("#", PlayerPrefsProxy.GetBestLevel(1).ToString());

        UILabel trsLabel = SearchElement<UILabel>("PracticeScoreLabel");
        trsLabel.text = FormatScore(PlayerPrefsProxy.GetTotalScore(1), 4);

        UILabel cmLabel = SearchElement<UILabel>("CompeteLevelLabel");
        cmLabel.text = Globalizer.GetLocalizedPhrase("4.3level").Replace("#", PlayerPrefsProxy.GetBestLevel(0).ToString());

        UILabel cmsLabel = SearchElement<UILabel>("CompeteScoreLabel");
        cmsLabel.text = FormatScore(PlayerPrefsProxy.GetTotalScore(0), 4);
    }

    #region GUI
    public void GUITrashbin()
    {
        BringInPopup( "ConfirmEraseTrainingScore" );
    }

    public void GUIConfirmEraseTrainingScoreNo()
    {
        BringInPopup( "None" );
    }

    /// <summary>
    /// Resets local practice progress and refreshes the labels. When logged in, it also asks the
    /// backend to clear mode-1 scores; success is ignored and failure shows the no-internet alert.
    /// </summary>
    public void GUIConfirmEraseTrainingScoreYes()
    {
        BringInPopup( "None" );

        PlayerPrefsProxy.ResetFreeModeProgress();
        UpdateLabels();

        TemplateDelegate<bool> success_callback = delegate( bool result ) {};

        ErrorDelegate<bool> error_callback = delegate( ErrorId errorId, string errorMessage, IQuery<bool> query )
        {
            DisplayNoInternetAlertMessage();
        };

        if(facebookLoginManger.isLoggedIn)
        {
            Backend.Instance.Request( new BackendClearUserScores( FacebookLoginManager._user.facebookId, 1 ), success_callback, error_callback, false );
        }
        GoogleAnalyticsTre.ResetScore();
    }

    public void GUIPractice()
    {
        LevelSession.Clear();
        LevelSession.Mode = 1;
        LevelSession.Level = PlayerPrefsProxy.GetBestLevel(1);
        GoogleAnalyticsTre.GameStart(LevelSession.ModeString);
        ChangeState<TutorialState>();
    }

    /// <summary>
    /// Without a login, shows the FacebookRequired panel instead of checking the contest.
    /// </summary>
    public void GUICompete()
    {
        if( facebookLoginManger.isLoggedIn )
            CheckContest();
        else
            BringInPanel( "FacebookRequired" );
    }

    void StartCompete()
    {
        LevelSession.Clear();
        LevelSession.Mode = 0;
        LevelSession.Level = PlayerPrefsProxy.GetBestLevel(0);
        GoogleAnalyticsTre.GameStart(LevelSession.ModeString);
        ChangeState<TutorialState>();
    }

    /// <summary>
    /// On login success, hides the panel and checks the contest. On failure, reruns Begin to
    /// restore the screen and then shows the alert.
    /// </summary>
    public void GUIBetterWithFacebookLogin()
    {
        FacebookLogin(()=>
            {
                BringInPanel("None");
                CheckContest();
            }, ()=>
            {
                Begin();
                DisplayNoInternetAlertMessage();
            });
    }

    public void GUIBetterWithFacebookSkip()
    {
        Begin();
    }
    #endregion

    public override void Update()
    {
        base.Update();
    }

    private void CheckContest()
    {
        Backend.Instance.Request(new BackendGetActiveContest(), OnBackendGetActiveContestSuccess, OnBackendGetActiveContestFailed, false);
    }

    // NEVER DO THIS KIDS: We have to find our who to trust about what the player can do in terms of having more than one contest, or updating contest over night
    // Since there are many devices (each having their own cache, and having accessed the contest system at different times)
    // we can't rely on the player having wiped out his cache using PlayerPrefsProxy.DebugWipeAll()
    // So if there is no active contest or if the player has an old contest, reset the player progress!
    private void OnBackendGetActiveContestSuccess(BackendContestVO result)
    {
        // A matching title starts compete right away. Otherwise compete progress is reset, the new
        // title is stored, and the alert's OK button starts compete.
        string activeContest = PlayerPrefsProxy.ActiveContest;
        if( activeContest == result.title )
            StartCompete();
        else if( activeContest != result.title )
        {
            PlayerPrefsProxy.ResetCompeteModeProgress();
            PlayerPrefsProxy.ActiveContest = result.title;
            DisplayAlertMessage( Globalizer.GetLocalizedPhrase( "4.9head" ), Globalizer.GetLocalizedPhrase( "4.9body" ), Globalizer.GetLocalizedPhrase( "4.9ok" ), StartCompete );
        }
        Debug.Log("OnBackendGetActiveContestSuccess: "+activeContest+" > "+PlayerPrefsProxy.ActiveContest);
    }

    private void OnBackendGetActiveContestFailed(ErrorId error, string errorMsg, IQuery<BackendContestVO> query)
    {
        Debug.Log("OnBackendGetActiveContestFailed: "+errorMsg);
        // Matches this exact backend message. Storing "NONE" means any later active contest will
        // differ and trigger a progress reset. Every other error shows the no-internet alert.
        if(errorMsg == "GetActiveContest::No Contest Active")
        {
            PlayerPrefsProxy.ActiveContest = "NONE";
            DisplayAlertMessage(Globalizer.GetLocalizedPhrase("4.11head"), Globalizer.GetLocalizedPhrase("4.11body"), Globalizer.GetLocalizedPhrase("4.11ok"));
        }
        else
        {
            DisplayNoInternetAlertMessage();
        }
    }
}
