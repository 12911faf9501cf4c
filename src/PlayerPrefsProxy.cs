using UnityEngine;

/// <summary>
/// Saved progress per mode (0 compete, 1 practice) and a few flags, kept in PlayerPrefs.
/// </summary>
public static class PlayerPrefsProxy
{
	public static int GetTotalScore(int pMode)
	{
		return PlayerPrefs.GetInt( "TotalScore" + pMode, 0 );
	}

	public static void SetTotalScore(int pMode, int pScore)
	{
		PlayerPrefs.SetInt( "TotalScore" + pMode, pScore );
	}

	/// <summary>
	/// 1 when the mode was never played.
	/// </summary>
	public static int GetBestLevel(int pMode)
	{
		return PlayerPrefs.GetInt( "BestLevel" + pMode, 1 );
	}

	public static void SetBestLevel(int pMode, int pLevel)
	{
		PlayerPrefs.SetInt( "BestLevel" + pMode, pLevel );
	}

	public static int GetBestScoreForHighestLevel(int pMode)
	{
		return PlayerPrefs.GetInt( "BestScore" + pMode, 0 );
	}

	public static void SetBestScoreForHighestLevel(int pMode, int pScore)
	{
		PlayerPrefs.SetInt( "BestScore" + pMode, pScore );
	}

	public static void ResetFreeModeProgress()
	{
		ResetProgress( 1 );
	}

	public static void ResetCompeteModeProgress()
	{
		ResetProgress( 0 );
	}

	private static void ResetProgress(int pMode)
	{
		SetTotalScore( pMode, 0 );
		SetBestLevel( pMode, 1 );
		SetBestScoreForHighestLevel( pMode, 0 );
	}

	/// <summary>
	/// Title of the contest the compete progress belongs to; empty before the first check.
	/// </summary>
	public static string ActiveContest
	{
		get { return PlayerPrefs.GetString( "ActiveContest", "" ); }
		set { PlayerPrefs.SetString( "ActiveContest", value ); }
	}

	public static bool HasShownBetterWithFacebook
	{
		get { return PlayerPrefs.GetInt( "HasShownBetterWithFacebook", 0 ) == 1; }
		set { PlayerPrefs.SetInt( "HasShownBetterWithFacebook", value ? 1 : 0 ); }
	}
}
