/*
 * Handles Facebook login on Android and mirrors it into a backend account. Awake subscribes to the
 * login events and then, depending on the current session, either starts the login chain or clears
 * the user. A successful Facebook login asks for the user's profile, then creates or logs in the
 * backend user. When that succeeds, the static _user is stored and the caller's handler is told. A
 * queued highscore is submitted if LevelSession asks for it, and friends who use the app are
 * queried and sent to the backend. isLocked blocks new LoginLogoutFacebook calls until a login,
 * failure or logout callback clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FacebookLoginManager : MonoBehaviour {
	/// <summary>
	/// The handler gets a success flag and an action, which is either "login" or "logout".
	/// </summary>
	public delegate void FacebookResultHander(bool pSuccess, string pAction);
	
	const string FACEBOOK_ID = "YOUR_FACEBOOK_APP_ID";
	
	const string BACKEND_ID = "YOUR_BACKEND_ID";
	const string BACKEND_FIRSTNAME = "Sample Studio";
	const string BACKEND_LASTNAME = "Developer";
	const string BACKEND_EMAIL = "developer@studio.example";
	
	/// <summary>
	/// Set while a login or logout is in progress. OnLogin, OnLoginFailed, OnBackendLoginFailed and
	/// OnLogout clear it.
	/// </summary>
	bool isLocked;
	
	/// <summary>
	/// Static so other components, such as DisableGameObjectOnLoggedOut, can check login state.
	/// Null means logged out.
	/// </summary>
	public static BackendUserVO _user;
	private FacebookResultHander _loginLogoutHandler;
	
	// Use this for initialization
	void Awake () {
		
		// Resets the queued-score flag that OnBackendLogin checks.
		LevelSession.SubmitOnLogin = false;
		
		FacebookAndroid.init( FACEBOOK_ID );
		FacebookManager.loginSucceededEvent += OnLogin;
		FacebookManager.loginFailedEvent += OnLoginFailed;
	
		// An existing session skips the login dialog and goes straight to fetching the profile.
		// Without one, OnLogout clears _user and releases the lock.
		if (FacebookAndroid.isSessionValid())
		{
			OnLogin();
		}
		else
		{
			OnLogout();
		}
	}
	
	public void LoginLogoutFacebook(FacebookResultHander pResultHandler)
	{
		// Calls made while a request is pending are dropped, and their handler is never called.
		if (isLocked) return;
		
		isLocked = true;
		_loginLogoutHandler = pResultHandler;
		
		if (FacebookAndroid.isSessionValid())
		{
			Debug.Log("Android: Trying to log out to Facebook!");
			FacebookAndroid.logout();
			// The end of logout is found by checking the session every frame in LogoutRoutine, not
			// by an event.
			StartCoroutine(LogoutRoutine());
		}
		else
		{
			Debug.Log("Android: Trying to log in to Facebook!");
			// The result comes back through loginSucceededEvent or loginFailedEvent, which Awake
			// subscribed to.
			FacebookAndroid.loginWithRequestedPermissions(new string[] { "email" });
		}
	}
	
	IEnumerator LogoutRoutine()
	{
		while(FacebookAndroid.isSessionValid())
		{
			yield return null;	
		}
		
		OnLogout();
	}
	
	void OnLogin()
	{
		Debug.Log("OnLogin");
		
		// The lock is released as soon as Facebook confirms, before the backend answers.
		isLocked = false;
		
		var dict = new Dictionary<string, object>();
		dict.Add("field", "id,email");
		// The profile result arrives later, in OnAuthentication.
		Facebook.instance.graphRequest("me", Prime31.HTTPVerb.GET, dict, OnAuthentication);
	}
	
	void OnAuthentication(string error, object result)
	{
		Debug.Log("Authenticated! " + error);
		
		// A result that is not a Hashtable, or has no id, ends the chain here: _user stays
		// unchanged and the handler is not called.
		Hashtable values = result as Hashtable;
		if (values != null)
		{
			if (values.ContainsKey("id"))
			{
				DoBackendLogin(values["id"].ToString(), values["first_name"].ToString(), values["last_name"].ToString(), values["email"].ToString());
			}
		}
	}
	
	void DoBackendLogin(string pId, string pFirstName, string pLastName, string pEmail) {
		// Only the name, email and Facebook id are filled in. Every other field is an empty
		// string.
		Backend.Instance.Request(new BackendUserCreateOrLogin(
				Backend.LoginType.Facebook,
				pFirstName,
				pLastName,
				string.Empty,
				string.Empty,
				pEmail,
				string.Empty,
				pId,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty), OnBackendLogin, OnBackendLoginFailed, false);
	}

	void OnBackendLogin(BackendUserVO userVO)
	{
		_user = userVO;
		
		if (_loginLogoutHandler != null)
		{
			_loginLogoutHandler(true, "login");
		}
		
		// When a score was queued for submission at login, it is posted now with the session's
		// stats and the stored total score. The flag is then cleared so the score is sent only
		// once.
		bool onLogin = LevelSession.SubmitOnLogin;

		GoogleAnalyticsTre.FacebookLogin();


		if(onLogin)
		{
			Debug.Log("Saving score OnBackendLogin");
			int totalScore = PlayerPrefsProxy.GetTotalScore(LevelSession.Mode);
			Backend.Instance.Request(
				new BackendHighscoreSave(_user.sessionUID, 
					Mathf.RoundToInt(LevelSession.Score), 
					null, 
					LevelSession.Secret, 
					LevelSession.Level, 
					Application.platform.ToString(), 
					Mathf.RoundToInt(LevelSession.Time),
					Mathf.RoundToInt(LevelSession.Distance), 
					totalScore, 
					LevelSession.Gold, 
					LevelSession.Multiplier, 
					LevelSession.Magnet, 
					LevelSession.Health, 
					LevelSession.Mode, 
					11), null, null, true);
			LevelSession.SubmitOnLogin = false;
		}

		// Get current user's friends list
		FacebookManager.customRequestReceivedEvent += UpdateFriendList;
		// Each friend-list callback removes both handlers, so these subscriptions do not build up
		// across logins once a callback has arrived.
		FacebookManager.customRequestFailedEvent += UpdateFriendListFailed;
		// The query returns only friends who also use the app, with uid and name for each.
		FacebookAndroid.restRequest(
			"fql.query", 
			"POST",
			new Dictionary<string, string>() { 
				{"query", "SELECT uid, name FROM user WHERE is_app_user AND uid IN (SELECT uid2 FROM friend WHERE uid1 = me())"}
			});
	}
	
	void OnBackendLoginFailed(ErrorId error, string errorMsg, IQuery<BackendUserVO> query)
	{
		if (_loginLogoutHandler != null)
		{
			_loginLogoutHandler(false, "login");
		}
		
		isLocked = false;
	}
	
	void UpdateFriendList(object result)
	{
		FacebookManager.customRequestReceivedEvent -= UpdateFriendList;
		FacebookManager.customRequestFailedEvent -= UpdateFriendListFailed;
		
		ArrayList resultList = result as ArrayList;
		if (resultList != null)
		{
			ArrayList idList = new ArrayList();
			// Each element is cast to Hashtable and only its uid is collected. The name is
			// ignored.
			foreach(Hashtable friend in resultList)
			{
				idList.Add(friend["uid"].ToString());
			}
			
			Backend.Instance.Request(new BackendUserUpdateFriendList(_user.sessionUID, idList), null, null, false);
		}
	}
	
	void UpdateFriendListFailed(string error)
	{
		FacebookManager.customRequestReceivedEvent -= UpdateFriendList;
		FacebookManager.customRequestFailedEvent -= UpdateFriendListFailed;
	}
	
	void OnBackendFriendListUpdateSuccess(bool result)
	{
	}
	
	void OnBackendFriendListUpdateFailed(ErrorId error, string errorMsg, IQuery<bool> query)
	{
	}
	
	/// <summary>
	/// Releases the lock without calling the handler.
	/// </summary>
	void OnLoginFailed(string error)
	{
		isLocked = false;
	}
	
	void OnLogout()
	{
		Debug.Log("OnLogout");
		
		// Clearing _user makes isLoggedIn false, and DisableGameObjectOnLoggedOut reads it.
		_user = null;
		
		if (_loginLogoutHandler != null)
		{
			_loginLogoutHandler(false, "logout");
		}
		
		isLocked = false;
	}
	
	public bool isLoggedIn {
		get {
			return _user != null;
		}
	}
	
	public bool isAuthenticated {
		get {
			// True only for a backend user whose facebookId is not empty.
			return isLoggedIn && !string.IsNullOrEmpty(_user.facebookId);
		}
	}
	
	public string profilePictureUrl {
		get {
			return "http://graph.facebook.com/" + _user.facebookId + "/picture";
		}
	}
}
