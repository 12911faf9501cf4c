/*
 * SendEvent reads the analyticsUrl setting and appends the event to it as escaped query
 * parameters. It then starts a coroutine that fetches the URL and logs the start and the outcome
 * through log. Without the setting, it logs a failure and sends nothing. Whichever instance runs
 * Awake last becomes the static instance.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Sends analytics events as GET hits to the analyticsUrl of the settings file and logs each
/// request's start and outcome.
/// </summary>
public class GoogleProxy : MonoBehaviour, IGALogger
{
	public static GoogleProxy instance { get; private set; }

	void Awake()
	{
		instance = this;
	}

	public void SendEvent(string pCategory, string pAction, string pLabel, int pValue)
	{
		string url;
		if( !Backend.Settings.TryGetValue( "analyticsUrl", out url ) )
		{
			logFailedRequest( pAction, "no analyticsUrl setting" );
			return;
		}
		// For example, Game, Start, "practice" and 0 give
		// ?v=1&t=event&ec=Game&ea=Start&el=practice&ev=0.
		url += "?v=1&t=event&ec=" + Uri.EscapeDataString( pCategory ) + "&ea=" + Uri.EscapeDataString( pAction )
			+ "&el=" + Uri.EscapeDataString( pLabel ) + "&ev=" + pValue;
		StartCoroutine( SendHit( url ) );
	}

	private IEnumerator SendHit(string pUrl)
	{
		logStartRequest( pUrl );
		WWW www = new WWW( pUrl );
		yield return www;
		if( string.IsNullOrEmpty( www.error ) )
			logSuccessfulRequest( pUrl );
		else
			logFailedRequest( pUrl, www.error );
		www.Dispose();
	}

	public void log(string pData)
	{
		Debug.Log( "GA: " + pData );
	}

	public void logStartRequest(string pUrl)
	{
		log( "start: " + pUrl );
	}

	public void logSuccessfulRequest(string pUrl)
	{
		log( "ok: " + pUrl );
	}

	public void logFailedRequest(string pUrl, string pError)
	{
		log( "failed: " + pUrl + " " + pError );
	}
}
