/*
 * ScriptableObject holding the state-name history that each state hands to the next.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameData : ScriptableObject {
	public List< string > stateHistory = new List< string >();
}
