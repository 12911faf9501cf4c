// Stand-in for the game's backend server and analytics collector: users, friends, scores and contests in memory, over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

/// <summary>
/// POST /backend takes {"method":..,"params":{..}} and answers {"status":"ok","data":..} or
/// {"status":"error","message":"Method::Reason"}; GET /collect prints the analytics hit.
/// One request at a time, on one thread, so the data needs no lock.
/// </summary>
public class BackendServer
{
	class User
	{
		public string Id, FirstName, LastName;
		public HashSet<string> Friends = new HashSet<string>();
		public Dictionary<int, Score> Scores = new Dictionary<int, Score>();
	}

	class Score
	{
		public int Total;
		public string Contest;
	}

	class Refusal : Exception
	{
		public Refusal(string pMessage) : base( pMessage )
		{
		}
	}

	readonly HttpListener _listener = new HttpListener();
	readonly string _contestsFile;
	readonly Dictionary<string, User> _users = new Dictionary<string, User>(); // by Facebook id
	readonly Dictionary<string, User> _sessions = new Dictionary<string, User>();
	string _note;

	public BackendServer(int pPort, string pContestsFile)
	{
		_listener.Prefixes.Add( "http://127.0.0.1:" + pPort + "/" );
		_contestsFile = pContestsFile ?? DefaultContestsFile();
	}

	static string DefaultContestsFile()
	{
		foreach( string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory } )
		{
			for( DirectoryInfo directory = new DirectoryInfo( start ); directory != null; directory = directory.Parent )
			{
				if( File.Exists( Path.Combine( directory.FullName, "Game.sln" ) ) )
					return Path.Combine( directory.FullName, "stubs", "Server", "contests.txt" );
			}
		}
		return "contests.txt";
	}

	public void Start()
	{
		_listener.Start();
		Thread thread = new Thread( Loop );
		thread.IsBackground = true;
		thread.Start();
	}

	public void Stop()
	{
		_listener.Close();
	}

	void Loop()
	{
		while( true )
		{
			HttpListenerContext context;
			try
			{
				context = _listener.GetContext();
			}
			catch( Exception )
			{
				return; // stopped
			}
			try
			{
				Handle( context );
			}
			catch( Exception exception )
			{
				Console.WriteLine( "request failed: " + exception.Message );
			}
		}
	}

	void Handle(HttpListenerContext pContext)
	{
		string answer = "";
		string path = pContext.Request.Url.AbsolutePath;
		if( path == "/collect" )
			Console.WriteLine( "analytics hit: " + pContext.Request.Url.Query.TrimStart( '?' ) );
		else if( path == "/backend" )
		{
			using( StreamReader reader = new StreamReader( pContext.Request.InputStream, Encoding.UTF8 ) )
			{
				answer = Answer( reader.ReadToEnd() );
			}
		}
		else
			pContext.Response.StatusCode = 404;
		byte[] bytes = Encoding.UTF8.GetBytes( answer );
		pContext.Response.ContentType = "application/json; charset=utf-8";
		pContext.Response.OutputStream.Write( bytes, 0, bytes.Length );
		pContext.Response.Close();
	}

	string Answer(string pBody)
	{
		string method = "?";
		Dictionary<string, object> answer = new Dictionary<string, object>();
		try
		{
			using( JsonDocument document = JsonDocument.Parse( pBody ) )
			{
				method = document.RootElement.GetProperty( "method" ).GetString();
				JsonElement parameters;
				document.RootElement.TryGetProperty( "params", out parameters );
				answer["data"] = Call( method, parameters );
				answer["status"] = "ok";
				Console.WriteLine( method + " -> ok: " + _note );
			}
		}
		catch( Exception exception )
		{
			answer["status"] = "error";
			answer["message"] = exception is Refusal ? method + "::" + exception.Message : "Bad request: " + exception.Message;
			Console.WriteLine( method + " -> error: " + answer["message"] );
		}
		return JsonSerializer.Serialize( answer );
	}

	object Call(string pMethod, JsonElement pParams)
	{
		User user;
		string contest;
		switch( pMethod )
		{
			case "UserCreateOrLogin":
				string id = Text( pParams, "facebookId" );
				if( string.IsNullOrEmpty( id ) )
					throw new Refusal( "No Facebook id" );
				if( !_users.TryGetValue( id, out user ) )
				{
					user = new User();
					user.Id = id;
					_users[id] = user;
				}
				user.FirstName = Text( pParams, "firstname" );
				user.LastName = Text( pParams, "lastname" );
				string session = Guid.NewGuid().ToString( "N" );
				_sessions[session] = user;
				_note = user.FirstName + " " + user.LastName + " (" + id + "), session " + session;
				return new Dictionary<string, object> { { "sessionUID", session }, { "facebookId", id }, { "firstname", user.FirstName }, { "lastname", user.LastName } };
			case "UserUpdateFriendList":
				user = SessionUser( pParams );
				user.Friends = new HashSet<string>( pParams.GetProperty( "friends" ).EnumerateArray().Select( friend => friend.ToString() ) );
				_note = user.Friends.Count + " friends of " + user.Id;
				return true;
			case "HighscoreSave":
				user = SessionUser( pParams );
				int mode = pParams.GetProperty( "mode" ).GetInt32();
				int level = pParams.GetProperty( "level" ).GetInt32();
				Score score;
				if( !user.Scores.TryGetValue( mode, out score ) )
				{
					score = new Score();
					user.Scores[mode] = score;
				}
				// value3 is the total score the client sends (its stored total for the mode, this
				// level included): the last one sent counts, since the client's own resets may lower it.
				score.Total = pParams.GetProperty( "totalScore" ).GetInt32();
				score.Contest = ActiveContest();
				_note = user.Id + " mode " + mode + " level " + level + " total " + score.Total;
				return true;
			case "ClearUserScores":
				if( !_users.TryGetValue( Text( pParams, "facebookId" ) ?? "", out user ) )
					throw new Refusal( "Unknown user" );
				user.Scores.Remove( pParams.GetProperty( "mode" ).GetInt32() );
				_note = user.Id + " mode " + pParams.GetProperty( "mode" ).GetInt32() + " cleared";
				return true;
			case "GetActiveContest":
				contest = ActiveContest();
				if( contest == null )
					throw new Refusal( "No Contest Active" );
				_note = contest;
				return new Dictionary<string, object> { { "title", contest } };
			case "HighscoreGetContestlist":
				contest = ActiveContest();
				if( contest == null )
					throw new Refusal( "No Contest Active" );
				// The compete scores saved while this contest runs.
				return Ranked( _users.Values.Where( player => player.Scores.ContainsKey( 0 ) && player.Scores[0].Contest == contest ), 0, 10 );
			case "HighscoreGetTopFriendList":
				user = SessionUser( pParams );
				IEnumerable<User> friends = user.Friends.Where( friend => _users.ContainsKey( friend ) && friend != user.Id ).Select( friend => _users[friend] );
				return Ranked( friends.Append( user ).Where( player => player.Scores.ContainsKey( 1 ) ), 1, 10 );
			default:
				throw new Refusal( "Unknown method" );
		}
	}

	List<Dictionary<string, object>> Ranked(IEnumerable<User> pUsers, int pMode, int pCount)
	{
		List<Dictionary<string, object>> rows = pUsers.OrderByDescending( user => user.Scores[pMode].Total ).Take( pCount )
			.Select( ( user, index ) => new Dictionary<string, object> { { "position", index + 1 }, { "firstname", user.FirstName }, { "lastname", user.LastName }, { "value3", user.Scores[pMode].Total }, { "facebookID", user.Id } } )
			.ToList();
		_note = rows.Count + " rows" + string.Concat( rows.Select( row => ", " + row["firstname"] + " " + row["value3"] ) );
		return rows;
	}

	User SessionUser(JsonElement pParams)
	{
		User user;
		if( !_sessions.TryGetValue( Text( pParams, "sessionUID" ) ?? "", out user ) )
			throw new Refusal( "Unknown session" );
		return user;
	}

	static string Text(JsonElement pParams, string pName)
	{
		JsonElement value;
		return pParams.ValueKind == JsonValueKind.Object && pParams.TryGetProperty( pName, out value ) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
	}

	/// <summary>
	/// Title of the contest covering today, from the contests file (read each time, so edits count
	/// at once); null when none does.
	/// </summary>
	string ActiveContest()
	{
		if( !File.Exists( _contestsFile ) )
			return null;
		foreach( string line in File.ReadAllLines( _contestsFile ) )
		{
			string[] parts = line.Split( '|' );
			if( line.StartsWith( "#" ) || parts.Length != 3 )
				continue;
			DateTime start = DateTime.ParseExact( parts[1].Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture );
			DateTime end = DateTime.ParseExact( parts[2].Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture );
			if( DateTime.Today >= start && DateTime.Today <= end )
				return parts[0].Trim();
		}
		return null;
	}
}
