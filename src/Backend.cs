using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The studio backend client: posts each query's JSON to the backendUrl of the settings file and
/// answers through the query's callbacks. Answers are {"status":"ok","data":...} or
/// {"status":"error","message":"..."}.
/// </summary>
public class Backend : MonoBehaviour
{
	public enum LoginType
	{
		Facebook
	}

	// Each begun request ends in exactly one of onRequestDone or onRequestError.
	public static Action onRequestBegin;
	public static Action onRequestDone;
	public static Action onRequestError;

	const int MAX_TRIES = 3;
	const float RETRY_WAIT = 0.5f;

	static Backend _instance;
	static Dictionary<string, string> _settings;

	public static Backend Instance
	{
		get
		{
			if( _instance == null )
			{
				GameObject go = new GameObject( "Backend" );
				DontDestroyOnLoad( go );
				_instance = go.AddComponent<Backend>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Lines key=value of Resources/Settings.txt; '#' starts a comment line.
	/// </summary>
	public static Dictionary<string, string> Settings
	{
		get
		{
			if( _settings == null )
			{
				_settings = new Dictionary<string, string>();
				TextAsset file = Resources.Load( "Settings" ) as TextAsset;
				if( file != null )
				{
					foreach( string line in file.text.Split( '\n' ) )
					{
						int at = line.IndexOf( '=' );
						if( at > 0 && !line.TrimStart().StartsWith( "#" ) )
							_settings[line.Substring( 0, at ).Trim()] = line.Substring( at + 1 ).Trim();
					}
				}
			}
			return _settings;
		}
	}

	public void Request<T>(IQuery<T> pQuery, TemplateDelegate<T> pOnSuccess, ErrorDelegate<T> pOnError, bool pRetry)
	{
		StartCoroutine( RequestRoutine( pQuery, pOnSuccess, pOnError, pRetry ) );
	}

	IEnumerator RequestRoutine<T>(IQuery<T> pQuery, TemplateDelegate<T> pOnSuccess, ErrorDelegate<T> pOnError, bool pRetry)
	{
		if( onRequestBegin != null )
			onRequestBegin();

		string url;
		Settings.TryGetValue( "backendUrl", out url );
		byte[] body = Encoding.UTF8.GetBytes( pQuery.GetRawJSON );
		string answer = null;
		string netError = "No backend URL";
		for( int tries = 1; answer == null; tries++ )
		{
			if( !string.IsNullOrEmpty( url ) )
			{
				WWW www = new WWW( url, body );
				yield return www;
				if( string.IsNullOrEmpty( www.error ) && !string.IsNullOrEmpty( www.text ) )
					answer = www.text;
				else
					netError = string.IsNullOrEmpty( www.error ) ? "No answer" : www.error;
				www.Dispose();
			}
			if( answer != null || !pRetry || tries >= MAX_TRIES )
				break;
			// Real time, so the wait also ends while the game is paused (timeScale 0).
			float until = Time.realtimeSinceStartup + RETRY_WAIT;
			while( Time.realtimeSinceStartup < until )
				yield return null;
		}

		if( answer == null )
		{
			Fail( pQuery, pOnError, ErrorId.Timeout, "Timeout: " + netError );
			yield break;
		}

		T result = default(T);
		string error = null;
		try
		{
			Hashtable envelope = (Hashtable)ParseJSON( answer );
			if( (string)envelope["status"] == "ok" )
				result = pQuery.ParseData( envelope["data"] );
			else
				error = envelope["message"] as string ?? "Unknown error";
		}
		catch( Exception e )
		{
			error = "Bad answer: " + e.Message;
		}

		if( error != null )
			Fail( pQuery, pOnError, ErrorId.UnknownError, error );
		else
		{
			// The counter is told first, so a callback that throws cannot leave the spinner on.
			if( onRequestDone != null )
				onRequestDone();
			if( pOnSuccess != null )
				pOnSuccess( result );
		}
	}

	void Fail<T>(IQuery<T> pQuery, ErrorDelegate<T> pOnError, ErrorId pId, string pMessage)
	{
		Debug.Log( "Backend request failed: " + pMessage );
		if( onRequestError != null )
			onRequestError();
		if( pOnError != null )
			pOnError( pId, pMessage, pQuery );
	}

	/// <summary>
	/// The query text {"method":pMethod,"params":{name:value,...}} from name, value pairs; values are
	/// strings, numbers, bools, null or lists of them.
	/// </summary>
	public static string MakeQuery(string pMethod, params object[] pNamesAndValues)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		for( int i = 0; i + 1 < pNamesAndValues.Length; i += 2 )
			values[(string)pNamesAndValues[i]] = pNamesAndValues[i + 1];
		Dictionary<string, object> query = new Dictionary<string, object>();
		query["method"] = pMethod;
		query["params"] = values;
		return JsonSerializer.Serialize( query );
	}

	/// <summary>
	/// JSON text to Hashtable, ArrayList, string, double, bool or null.
	/// </summary>
	public static object ParseJSON(string pText)
	{
		using( JsonDocument doc = JsonDocument.Parse( pText ) )
			return ToValue( doc.RootElement );
	}

	static object ToValue(JsonElement pElement)
	{
		switch( pElement.ValueKind )
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach( JsonProperty p in pElement.EnumerateObject() )
					table[p.Name] = ToValue( p.Value );
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach( JsonElement e in pElement.EnumerateArray() )
					list.Add( ToValue( e ) );
				return list;
			case JsonValueKind.String: return pElement.GetString();
			case JsonValueKind.Number: return pElement.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
