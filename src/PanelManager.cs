using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one panel, one background and one popup at a time. The new item is active at once; the
/// previous one of the same kind is hidden when the transition ends.
/// </summary>
public class PanelManager
{
	const float TRANSITION_TIME = 0.25f;
	const int PANEL = 0, BACKGROUND = 1, POPUP = 2;

	private Dictionary<string, GameObject> _panels = new Dictionary<string, GameObject>();
	private GameObject[] _current = new GameObject[3];
	private List<GameObject> _leaving = new List<GameObject>();
	private List<float> _leavingAt = new List<float>();
	private float _readyAt = 0;

	public PanelManager(Panel[] pPanels)
	{
		foreach( Panel panel in pPanels )
		{
			if( !_panels.ContainsKey( panel.name ) )
				_panels.Add( panel.name, panel.gameObject );
			panel.gameObject.SetActiveRecursively( false );
		}
	}

	public IEnumerator BringInPanel(string pName, bool pInstant = false)
	{
		return BringIn( PANEL, pName, pInstant );
	}

	public IEnumerator BringInBackground(string pName, bool pInstant = false)
	{
		return BringIn( BACKGROUND, pName, pInstant );
	}

	public IEnumerator BringInPopup(string pName, bool pInstant = false)
	{
		return BringIn( POPUP, pName, pInstant );
	}

	/// <summary>
	/// Real time, so transitions also end while the game is paused with timeScale 0.
	/// </summary>
	public bool IsReady()
	{
		Flush();
		return Time.realtimeSinceStartup >= _readyAt;
	}

	private IEnumerator BringIn(int pKind, string pName, bool pInstant)
	{
		Flush();
		GameObject next = null;
		if( pName != "None" && !_panels.TryGetValue( pName, out next ) )
		{
			Debug.LogError( "PanelManager: no panel named " + pName );
			yield break;
		}
		GameObject previous = _current[pKind];
		if( next == previous )
			yield break;

		// Active before the first yield: callers look up the new panel's labels right away.
		_current[pKind] = next;
		if( next != null )
			next.SetActiveRecursively( true );

		float endTime = Time.realtimeSinceStartup + (pInstant ? 0 : TRANSITION_TIME);
		if( previous != null )
		{
			_leaving.Add( previous );
			_leavingAt.Add( endTime );
		}
		if( endTime > _readyAt )
			_readyAt = endTime;

		while( Time.realtimeSinceStartup < endTime )
			yield return null;
		Flush();
	}

	/// <summary>
	/// Hides the items whose transition is over, unless brought in again meanwhile. Also called
	/// from the other entry points, so an item still goes when the coroutine owner was destroyed.
	/// </summary>
	private void Flush()
	{
		for( int i = _leaving.Count - 1; i >= 0; i-- )
		{
			if( _leavingAt[i] > Time.realtimeSinceStartup )
				continue;
			GameObject leaving = _leaving[i];
			if( leaving != null && System.Array.IndexOf( _current, leaving ) < 0 )
				leaving.SetActiveRecursively( false );
			_leaving.RemoveAt( i );
			_leavingAt.RemoveAt( i );
		}
	}
}
