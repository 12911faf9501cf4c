/*
 * Game-over screen. It resets the history to the main menu, reports the failed level and chunk,
 * and shows the level number.
 */
using UnityEngine;

public class GameOverState : AGameState
{
    public override void Begin()
    {
        gameData.stateHistory.Clear();
        gameData.stateHistory.Add(typeof(MainMenuState).Name);
        GoogleAnalyticsTre.LevelFail(LevelSession.ModeString, LevelSession.Level, LevelSession.Chunk);

        BringInPanel( "GameOverScreen" );
        BringInBackground( "BGGameOver" );
        UILabel gameOverLevelText = SearchElement<UILabel>("GameOverLevelLabel");
        gameOverLevelText.text = Globalizer.GetLocalizedPhrase("8.2").Replace("#",LevelSession.Level.ToString());
    }

    #region GUI
    public void GUIQuitButton()
    {
        ChangeState<MainMenuState>();
    }

    /// <summary>
    /// Only acts once the game interface has finished loading; it clears the score before
    /// restarting.
    /// </summary>
    public void GUIRestartLevel()
    {
        if (GameInterface.Instance != null && GameInterface.Instance.LoadingDone)
        {
            ClearScoreForRestart();
            ChangeState<PlayingState>();
        }
    }
    #endregion
}
