// Stand-in for the Prime31 Facebook plugin: the Android calls, signing in with a local account file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class FacebookAndroid
{
	// The signed-in account (null: no session) and its friends' ids; kept in memory only.
	internal static Dictionary<string, string> _account;
	static List<string> _friends = new List<string>();

	public static void init(string pAppId)
	{
	}

	public static bool isSessionValid()
	{
		return _account != null;
	}

	// Reads the account file now (FACEBOOK_ACCOUNT, else stubs/Facebook/account.txt); a line
	// friend=ID,Name adds a friend.
	public static void loginWithRequestedPermissions(string[] pPermissions)
	{
		string path = Environment.GetEnvironmentVariable("FACEBOOK_ACCOUNT") ?? Host.Root + "/stubs/Facebook/account.txt";
		var account = new Dictionary<string, string>();
		_friends.Clear();
		foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
		{
			int equals = line.IndexOf('=');
			if (line.StartsWith("#") || equals < 0)
				continue;
			string key = line.Substring(0, equals).Trim();
			string value = line.Substring(equals + 1).Trim();
			if (key == "friend")
				_friends.Add(value.Split(',')[0].Trim());
			else
				account[key] = value;
		}
		if (!account.ContainsKey("id") || account["id"] == "")
		{
			Debug.Log("Facebook login failed: no account id in " + path);
			FacebookManager.LoginFailed("No account in " + path);
			return;
		}
		_account = account;
		FacebookManager.LoginSucceeded();
	}

	public static void logout()
	{
		_account = null;
	}

	// Only "fql.query" is known: it answers the account's friends.
	public static void restRequest(string pMethod, string pVerb, Dictionary<string, string> pParameters)
	{
		if (_account == null || pMethod != "fql.query")
		{
			FacebookManager.CustomRequestFailed(_account == null ? "no session" : "unknown method " + pMethod);
			return;
		}
		var rows = new ArrayList();
		foreach (string friend in _friends)
			rows.Add(new Hashtable { { "uid", friend } });
		FacebookManager.CustomRequestReceived(rows);
	}

	// The share: prints the dialog and its properties.
	public static void showDialog(string pDialog, Dictionary<string, string> pProperties)
	{
		Debug.Log("Facebook dialog " + pDialog + ": " + string.Join(", ", pProperties.OrderBy(property => property.Key, StringComparer.Ordinal).Select(property => property.Key + "=" + property.Value)));
	}
}
