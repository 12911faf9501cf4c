using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Phrases of one language from Resources/Languages/&lt;language&gt;.txt, lines "key=text"
/// ("\n" in a text is a line break).
/// </summary>
public static class Globalizer
{
	private static Dictionary<string, string> _phrases = new Dictionary<string, string>();

	public static bool isReady { get; private set; }

	public static void LoadLanguage(string pLanguage)
	{
		TextAsset file = Resources.Load( "Languages/" + pLanguage ) as TextAsset;
		if( file == null )
		{
			Debug.LogError( "Globalizer: no phrase file for " + pLanguage );
			return;
		}
		_phrases.Clear();
		foreach( string line in file.text.Split( '\n' ) )
		{
			int split = line.IndexOf( '=' );
			if( split > 0 )
				_phrases[line.Substring( 0, split ).Trim()] = line.Substring( split + 1 ).TrimEnd( '\r' ).Replace( "\\n", "\n" );
		}
		isReady = true;
	}

	/// <summary>
	/// A missing key gives the key itself, so the gap shows on screen.
	/// </summary>
	public static string GetLocalizedPhrase(string pKey)
	{
		string phrase;
		return _phrases.TryGetValue( pKey, out phrase ) ? phrase : pKey;
	}
}
