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
	class User { public string Id, First, Last; public HashSet<string> Friends = new HashSet<string>(); public Dictionary<int, Score> Scores = new Dictionary<int, Score>(); }
	class Score { public int Total; public string Contest; }
	class Refusal : Exception { public Refusal(string pMessage) : base(pMessage) { } }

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
			for( DirectoryInfo d = new DirectoryInfo( start ); d != null; d = d.Parent )
				if( File.Exists( Path.Combine( d.FullName, "Game.sln" ) ) )
					return Path.Combine( d.FullName, "stubs", "Server", "contests.txt" );
		return "contests.txt";
	}

	public void Start()
	{
		_listener.Start();
		new Thread( Loop ) { IsBackground = true }.Start();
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
			try { context = _listener.GetContext(); }
			catch( Exception ) { return; } // stopped
			try { Handle( context ); }
			catch( Exception e ) { Console.WriteLine( "request failed: " + e.Message ); }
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
				answer = Answer( reader.ReadToEnd() );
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
			using( JsonDocument doc = JsonDocument.Parse( pBody ) )
			{
				method = doc.RootElement.GetProperty( "method" ).GetString();
				JsonElement p;
				doc.RootElement.TryGetProperty( "params", out p );
				answer["data"] = Call( method, p );
				answer["status"] = "ok";
				Console.WriteLine( method + " -> ok: " + _note );
			}
		}
		catch( Exception e )
		{
			answer["status"] = "error";
			answer["message"] = e is Refusal ? method + "::" + e.Message : "Bad request: " + e.Message;
			Console.WriteLine( method + " -> error: " + answer["message"] );
		}
		return JsonSerializer.Serialize( answer );
	}

	object Call(string pMethod, JsonElement p)
	{
		User user;
		string contest;
		switch( pMethod )
		{
			case "UserCreateOrLogin":
				string id = Str( p, "facebookId" );
				if( string.IsNullOrEmpty( id ) )
					throw new Refusal( "No Facebook id" );
				if( !_users.TryGetValue( id, out user ) )
					_users[id] = user = new User { Id = id };
				user.First = Str( p, "firstname" );
				user.Last = Str( p, "lastname" );
				string session = Guid.NewGuid().ToString( "N" );
				_sessions[session] = user;
				_note = user.First + " " + user.Last + " (" + id + "), session " + session;
				return new Dictionary<string, object> { { "sessionUID", session }, { "facebookId", id }, { "firstname", user.First }, { "lastname", user.Last } };
			case "UserUpdateFriendList":
				user = SessionUser( p );
				user.Friends = new HashSet<string>( p.GetProperty( "friends" ).EnumerateArray().Select( f => f.ToString() ) );
				_note = user.Friends.Count + " friends of " + user.Id;
				return true;
			case "HighscoreSave":
				user = SessionUser( p );
				int mode = p.GetProperty( "mode" ).GetInt32(), level = p.GetProperty( "level" ).GetInt32();
				Score score;
				if( !user.Scores.TryGetValue( mode, out score ) )
					user.Scores[mode] = score = new Score();
				// value3 is the total score the client sends (its stored total for the mode, this
				// level included): the last one sent counts, since the client's own resets may lower it.
				score.Total = p.GetProperty( "totalScore" ).GetInt32();
				contest = ActiveContest();
				score.Contest = contest;
				_note = user.Id + " mode " + mode + " level " + level + " total " + score.Total;
				return true;
			case "ClearUserScores":
				if( !_users.TryGetValue( Str( p, "facebookId" ) ?? "", out user ) )
					throw new Refusal( "Unknown user" );
				user.Scores.Remove( p.GetProperty( "mode" ).GetInt32() );
				_note = user.Id + " mode " + p.GetProperty( "mode" ).GetInt32() + " cleared";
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
				return Ranked( _users.Values.Where( u => u.Scores.ContainsKey( 0 ) && u.Scores[0].Contest == contest ), 0, 10 );
			case "HighscoreGetTopFriendList":
				user = SessionUser( p );
				IEnumerable<User> friends = user.Friends.Where( f => _users.ContainsKey( f ) && f != user.Id ).Select( f => _users[f] );
				return Ranked( friends.Append( user ).Where( u => u.Scores.ContainsKey( 1 ) ), 1, 10 );
			default:
				throw new Refusal( "Unknown method" );
		}
	}

	List<Dictionary<string, object>> Ranked(IEnumerable<User> pUsers, int pMode, int pCount)
	{
		List<Dictionary<string, object>> rows = pUsers.OrderByDescending( u => u.Scores[pMode].Total ).Take( pCount )
			.Select( ( u, i ) => new Dictionary<string, object> { { "position", i + 1 }, { "firstname", u.First }, { "lastname", u.Last }, { "value3", u.Scores[pMode].Total }, { "facebookID", u.Id } } )
			.ToList();
		_note = rows.Count + " rows" + string.Concat( rows.Select( r => ", " + r["firstname"] + " " + r["value3"] ) );
		return rows;
	}

	User SessionUser(JsonElement p)
	{
		User user;
		if( !_sessions.TryGetValue( Str( p, "sessionUID" ) ?? "", out user ) )
			throw new Refusal( "Unknown session" );
		return user;
	}

	static string Str(JsonElement p, string pName)
	{
		JsonElement value;
		return p.ValueKind == JsonValueKind.Object && p.TryGetProperty( pName, out value ) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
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
