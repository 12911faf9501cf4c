// Stand-in for the Prime31 Facebook plugin: Graph API requests, answered from the signed-in account.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Prime31
{
	public enum HTTPVerb
	{
		GET
	}
}

public class Facebook
{
	public static readonly Facebook instance = new Facebook();

	// Only "me" is known: id, first_name, last_name and email of the account.
	public void graphRequest(string pPath, Prime31.HTTPVerb pVerb, Dictionary<string, object> pParameters, Action<string, object> pCompletionHandler)
	{
		var account = FacebookAndroid._account;
		if (account == null || pPath != "me")
		{
			pCompletionHandler(account == null ? "no session" : "unknown path " + pPath, null);
			return;
		}
		var me = new Hashtable();
		foreach (string key in new[] { "id", "first_name", "last_name", "email" })
			me[key] = account.ContainsKey(key) ? account[key] : "";
		pCompletionHandler(null, me);
	}
}
