/*
 * Builds a UserCreateOrLogin request from the login details once, in the constructor, and returns
 * that same text on every read of GetRawJSON. ParseData turns the answer table into a
 * BackendUserVO.
 */
using System.Collections;

/// <summary>
/// Creates the user of a Facebook id, or finds it, and opens a new session.
/// </summary>
public class BackendUserCreateOrLogin : IQuery<BackendUserVO>
{
	private string _json;

	public BackendUserCreateOrLogin(Backend.LoginType pType, string pFirstName, string pLastName, string pNickname, string pPassword, string pEmail, string pPhone, string pFacebookId, string pGender, string pBirthday, string pCountry, string pCity, string pLocale, string pDeviceId)
	{
		// The login type is sent as the name of its enum member, not as its number.
		_json = Backend.MakeQuery( "UserCreateOrLogin", "loginType", pType.ToString(), "firstname", pFirstName, "lastname", pLastName,
			"nickname", pNickname, "password", pPassword, "email", pEmail, "phone", pPhone, "facebookId", pFacebookId, "gender", pGender,
			"birthday", pBirthday, "country", pCountry, "city", pCity, "locale", pLocale, "deviceId", pDeviceId );
	}

	public string GetRawJSON { get { return _json; } }

	public BackendUserVO ParseData(object pData)
	{
		// The cast throws if the answer is not a Hashtable; a missing or non-text entry leaves its
		// field null.
		Hashtable data = (Hashtable)pData;
		BackendUserVO user = new BackendUserVO();
		user.sessionUID = data["sessionUID"] as string;
		user.facebookId = data["facebookId"] as string;
		user.firstname = data["firstname"] as string;
		user.lastname = data["lastname"] as string;
		return user;
	}
}
