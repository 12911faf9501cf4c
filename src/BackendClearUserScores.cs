/// <summary>
/// Clears the scores of a user (by Facebook id) for one mode.
/// </summary>
public class BackendClearUserScores : IQuery<bool>
{
	private string _json;

	public BackendClearUserScores(string pFacebookId, int pMode)
	{
		_json = Backend.MakeQuery( "ClearUserScores", "facebookId", pFacebookId, "mode", pMode );
	}

	public string GetRawJSON { get { return _json; } }

	public bool ParseData(object pData)
	{
		return true.Equals( pData );
	}
}
