/// <summary>
/// The current run: mode, level and the data gathered during one ride.
/// </summary>
public static class LevelSession
{
	/// <summary>
	/// 0 compete, 1 practice.
	/// </summary>
	public static int Mode = 0;
	public static int Level = 1;
	public static bool IsSaved = false;
	public static bool SubmitOnLogin = false;

	public static float Score = 0;
	public static string Secret = "";
	public static float Time = 0;
	public static float Distance = 0;
	public static int Gold = 0;
	public static int Multiplier = 0;
	public static int Magnet = 0;
	public static int Health = 0;
	public static int Chunk = 0;

	public static string ModeString { get { return Mode == 0 ? "compete" : "practice"; } }

	public static void Clear()
	{
		Mode = 0;
		Level = 1;
		IsSaved = false;
		SubmitOnLogin = false;
		ClearGameData();
	}

	/// <summary>
	/// Resets what one ride gathers; mode and level stay.
	/// </summary>
	public static void ClearGameData()
	{
		Score = 0;
		Secret = "";
		Time = 0;
		Distance = 0;
		Gold = 0;
		Multiplier = 0;
		Magnet = 0;
		Health = 0;
		Chunk = 0;
	}
}
