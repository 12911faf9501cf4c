using UnityEngine;

/// <summary>
/// The game's analytics events; each goes as one (category, action, label, value) hit through
/// the GoogleProxy object.
/// </summary>
public static class GoogleAnalyticsTre
{
	public static void Boot()
	{
		Send( "App", "Boot", "", 0 );
	}

	public static void GameStart(string pMode)
	{
		Send( "Game", "Start", pMode, 0 );
	}

	public static void ResetScore()
	{
		Send( "Game", "ResetScore", "practice", 0 );
	}

	public static void LevelStart(string pMode, int pLevel)
	{
		Send( "Level", "Start", pMode, pLevel );
	}

	public static void LevelComplete(string pMode, int pLevel)
	{
		Send( "Level", "Complete", pMode, pLevel );
	}

	public static void LevelRestart(string pMode, int pLevel)
	{
		Send( "Level", "Restart", pMode, pLevel );
	}

	/// <summary>
	/// The label holds mode and level, the value the chunk where the ride ended.
	/// </summary>
	public static void LevelFail(string pMode, int pLevel, int pChunk)
	{
		Send( "Level", "Fail", pMode + ":" + pLevel, pChunk );
	}

	public static void FacebookLogin()
	{
		Send( "Facebook", "Login", "", 0 );
	}

	public static void FacebookShare()
	{
		Send( "Facebook", "Share", "", 0 );
	}

	private static void Send(string pCategory, string pAction, string pLabel, int pValue)
	{
		if( GoogleProxy.instance == null )
			Debug.Log( "GA: no GoogleProxy, dropped " + pCategory + "/" + pAction );
		else
			GoogleProxy.instance.SendEvent( pCategory, pAction, pLabel, pValue );
	}
}
