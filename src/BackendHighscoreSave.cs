/// <summary>
/// Saves a finished level's score for the session's user and mode; pTotalScore is the player's
/// stored total score for the mode, which the leaderboards rank by.
/// </summary>
public class BackendHighscoreSave : IQuery<bool>
{
	private string _json;

	public BackendHighscoreSave(string pSessionUID, int pScore, string pExtra, string pSecret, int pLevel, string pPlatform, int pTime, int pDistance, int pTotalScore, int pGold, int pMultiplier, int pMagnet, int pHealth, int pMode, int pGameId)
	{
		_json = Backend.MakeQuery( "HighscoreSave", "sessionUID", pSessionUID, "score", pScore, "extra", pExtra, "secret", pSecret,
			"level", pLevel, "platform", pPlatform, "time", pTime, "distance", pDistance, "totalScore", pTotalScore, "gold", pGold,
			"multiplier", pMultiplier, "magnet", pMagnet, "health", pHealth, "mode", pMode, "gameId", pGameId );
	}

	public string GetRawJSON { get { return _json; } }

	public bool ParseData(object pData)
	{
		return true.Equals( pData );
	}
}
