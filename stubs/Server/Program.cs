// Stand-in for the game's backend server and analytics collector: starts BackendServer and runs until killed.
using System;
using System.Threading;

public static class Program
{
	public static void Main(string[] pArgs)
	{
		int port = pArgs.Length > 0 ? int.Parse( pArgs[0] ) : 5391;
		BackendServer server = new BackendServer( port, pArgs.Length > 1 ? pArgs[1] : null );
		server.Start();
		Console.WriteLine( "backend server on http://127.0.0.1:" + port + "/ (backend, collect)" );
		Thread.Sleep( Timeout.Infinite );
	}
}
