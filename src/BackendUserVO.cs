/// <summary>
/// The backend user of a login: its session and name.
/// </summary>
public class BackendUserVO
{
	public string sessionUID;
	public string facebookId;
	public string firstname;
	public string lastname;
}
