/// <summary>
/// The contest running today.
/// </summary>
public class BackendContestVO
{
	public string title;
}
