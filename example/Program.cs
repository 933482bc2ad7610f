using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using CA;

// The start: does the engine's part (screen, frame loop, the CAPlay prefab), then sets the game going.
// dotnet run --project example -- <server url> <client data json> [userId] [token]
public static class Program
{
	public static int Main( string[] args )
	{
		if ( args.Length < 2 ) {
			Console.WriteLine( "usage: <server url> <client data json> [userId] [token]" );
			return 2;
		}

		// The engine's part.
		StandIn.SetScreen( 1920, 1080 );
		// Registration must come before CAPlay.InitClass, which opens the CAPlay prefab by path.
		CAPrefabs.RegisterAll();

		// The game's start.
		CAPlay.InitClass();
		JToken root = JToken.Parse( File.ReadAllText( args[1] ) );
		CAPlayConst.InitClass( root );
		CACFG.InitClass( root );
		CAText.InitClass( root );
		CAApp.url = args[0];
		CAAccount.UID = CAPlay.net.GetUniqueID();
		CAAccount.userId = args.Length > 2 ? long.Parse( args[2] ) : 0;
		CAAccount.accessToken = args.Length > 3 ? args[3] : string.Empty;
		// The account counts as logged in only when a token argument is given.
		CAAccount.isLogin = !string.IsNullOrEmpty( CAAccount.accessToken );
		CAPlay.InitUser();

		int answers = 0;
		CAPlay.net.Req_User_Get( null );
		CAPlay.net.addEventListener( CANet.EVENT_WEB_RESPONSE, (e) => {
			answers++;
			// The haven request goes out only after the first answer, so the second answer is the
			// haven's.
			if ( answers == 1 )
				CAPlay.net.Req_Haven_Info_full( CAPlay.view_haven_Id );
		});
		// The loop runs at most 3600 frames with at least 5 ms sleep each, so it waits at least 18
		// seconds before giving up.
		for ( int frame = 0; answers < 2 && frame < 60 * 60; frame++ ) {
			StandIn.Step();
			Thread.Sleep( 5 );
		}
		if ( answers < 2 ) {
			Console.WriteLine( "no answer from " + CAApp.url );
			return 1;
		}

		CAUser user = CAPlay.user;
		Console.WriteLine( string.Format( "user: agent {0}, tier {1}, sphere {2}, fame {3}, quest flag {4}",
			user.AgentTid, user.tier, user.Sphere, user.FamePoint, user.QuestFlag ) );
		CAHaven haven = CAPlay.view_haven;
		if ( haven == null ) {
			Console.WriteLine( "haven: none" );
			return 0;
		}
		Console.WriteLine( string.Format( "haven {0}: size {1}, nyang {2}, food {3}, agents {4}, buildings {5}, ships {6}, items {7}",
			haven.Id, haven.Size, haven.Nyang, haven.Food, haven.agents.Count, haven.buildings.Count, haven.ships.Count, haven.items.Count ) );
		return 0;
	}
}
