// Stand-in of the game's server, as a console program:
//   dotnet run --project stubs/GameServer -- --url http://127.0.0.1:PORT/ --responses <responses.json> --actdata <folder>
// Without --url it takes a free loopback port and prints it. It runs until Ctrl+C.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string url = null, responses = null, actdata = null;
			for(int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch(args[i])
				{
				case "--url": url = value; i++; break;
				case "--responses": responses = value; i++; break;
				case "--actdata": actdata = value; i++; break;
				default:
					Console.Error.WriteLine("usage: GameServer [--url http://127.0.0.1:PORT/] [--responses <responses.json>] [--actdata <folder>]");
					return 2;
				}
			}

			var quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
			using(var host = new GameServerHost(url ?? GameServerHost.FreeLoopbackUrl(), responses, actdata))
			{
				Console.WriteLine("game server stand-in listening on " + host.url);
				quit.WaitOne();
			}
			return 0;
		}
	}
}
