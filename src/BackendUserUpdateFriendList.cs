using System.Collections;

/// <summary>
/// Stores the Facebook ids of the session user's friends.
/// </summary>
public class BackendUserUpdateFriendList : IQuery<bool>
{
	private string _json;

	public BackendUserUpdateFriendList(string pSessionUID, ArrayList pFriendIds)
	{
		_json = Backend.MakeQuery( "UserUpdateFriendList", "sessionUID", pSessionUID, "friends", pFriendIds );
	}

	public string GetRawJSON { get { return _json; } }

	public bool ParseData(object pData)
	{
		return true.Equals( pData );
	}
}
