using System.Collections.Generic;

/// <summary>
/// The session user and their friends, ranked by practice total score.
/// </summary>
public class BackendHighscoreTopFriendList : IQuery<List<BackendHighscoreVO>>
{
	private string _json;

	public BackendHighscoreTopFriendList(string pSessionUID)
	{
		_json = Backend.MakeQuery( "HighscoreGetTopFriendList", "sessionUID", pSessionUID );
	}

	public string GetRawJSON { get { return _json; } }

	public List<BackendHighscoreVO> ParseData(object pData)
	{
		return BackendHighscoreVO.ParseList( pData );
	}
}
