// Stand-in for the Prime31 Facebook plugin: the object whose events report the plugin's answers.
using System;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
	public static event Action loginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action<object> customRequestReceivedEvent;
	public static event Action<string> customRequestFailedEvent;

	internal static void LoginSucceeded()
	{
		if (loginSucceededEvent != null)
			loginSucceededEvent();
	}

	internal static void LoginFailed(string pError)
	{
		if (loginFailedEvent != null)
			loginFailedEvent(pError);
	}

	internal static void CustomRequestReceived(object pResult)
	{
		if (customRequestReceivedEvent != null)
			customRequestReceivedEvent(pResult);
	}

	internal static void CustomRequestFailed(string pError)
	{
		if (customRequestFailedEvent != null)
			customRequestFailedEvent(pError);
	}
}
