using System.Collections.Generic;

/// <summary>
/// The top ten of the running contest (compete mode).
/// </summary>
public class BackendHighscoreContestList : IQuery<List<BackendHighscoreVO>>
{
	public string GetRawJSON { get { return Backend.MakeQuery( "HighscoreGetContestlist" ); } }

	public List<BackendHighscoreVO> ParseData(object pData)
	{
		return BackendHighscoreVO.ParseList( pData );
	}
}
