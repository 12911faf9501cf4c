/*
 * Sends a GetActiveContest request with no parameters and reads the answer table's title entry
 * into a BackendContestVO.
 */
using System.Collections;

/// <summary>
/// The contest running today.
/// </summary>
public class BackendGetActiveContest : IQuery<BackendContestVO>
{
	public string GetRawJSON { get { return Backend.MakeQuery( "GetActiveContest" ); } }

	public BackendContestVO ParseData(object pData)
	{
		BackendContestVO contest = new BackendContestVO();
		contest.title = ((Hashtable)pData)["title"] as string;
		return contest;
	}
}
