using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One ranked leaderboard row; value3 is the player's total score.
/// </summary>
public class BackendHighscoreVO
{
	public int position;
	public string firstname;
	public string lastname;
	public int value3;
	public string facebookID;

	/// <summary>
	/// The rows of a leaderboard answer (an array of objects).
	/// </summary>
	public static List<BackendHighscoreVO> ParseList(object pData)
	{
		List<BackendHighscoreVO> list = new List<BackendHighscoreVO>();
		foreach( Hashtable row in (ArrayList)pData )
		{
			BackendHighscoreVO vo = new BackendHighscoreVO();
			vo.position = System.Convert.ToInt32( row["position"] );
			vo.firstname = row["firstname"] as string;
			vo.lastname = row["lastname"] as string;
			vo.value3 = System.Convert.ToInt32( row["value3"] );
			vo.facebookID = row["facebookID"] as string;
			list.Add( vo );
		}
		return list;
	}
}
