/*
 * Sends CANet requests to GameServerHost on a loopback URL and checks what goes over the wire and
 * what the replies change in game state. The constructor boots the game, loads the two
 * service-stop texts, creates the act data folder, starts the server on it, and fills CAAccount
 * before CAPlay.InitUser, so every request carries these credentials; Dispose undoes these steps.
 * Each test gives a path a canned reply with SetResponse, sends a request, then steps frames with
 * GameKit.StepUntil until a callback or listener has fired. The replies checked cover server time,
 * user fields, toasts, popups, service status, errors, act data files, and the device id kept in
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CA.Act;
using CA.Service;
using CA.UI;
using CaGameLib;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace CA.Tests
{
	/// <summary>
	/// CANet's request path against the server stand-in, in process on a free loopback port, with
	/// CAPlay started from its prefab as the engine would (requests, act data, device id).
	/// </summary>
	public class NetTests : IDisposable
	{
		/// <summary>
		/// USER_ID and TOKEN go into the CA-Auth header and are also the two strings Decrypt passes
		/// to AESDecrypt128.
		/// </summary>
		const long USER_ID = 7;
		const string TOKEN = "tok-7";
		const string UID = "device-7";
		// 2025-01-01 00:00 UTC in hex seconds since 0001-01-01.
		const string DT_2025 = "edf067c80";

		readonly string _act_folder;
		readonly GameServerHost _svr;

		public NetTests()
		{
			GameKit.Boot();
			// Only the two keys that the service-stop tests format are loaded; {0} and {1} take
			// the minutes or end time and the message.
			CAText.InitClass( JToken.Parse( @"{ ""text"": [
				{ ""Key"": ""MSG_SVR_STOP_RESERVE"", ""Value"": ""stop in {0} min until {1}"" },
				{ ""Key"": ""MSG_SVR_STOP"", ""Value"": ""stopped until {0}: {1}"" } ] }" ) );
			_act_folder = Path.Combine( StandIn.persistentDataPath, "actdata" );
			Directory.CreateDirectory( Path.Combine( _act_folder, "quest" ) );
			// The server serves act data from _act_folder, which the file tests write into.
			_svr = new GameServerHost( GameServerHost.FreeLoopbackUrl(), null, _act_folder );
			CAApp.url = _svr.url;
			CAAccount.UID = UID;
			CAAccount.userId = USER_ID;
			CAAccount.accessToken = TOKEN;
			// isLogin starts false, and the service-stop test sets it to true to take the
			// logged-in path.
			CAAccount.isLogin = false;
			CAPlay.InitUser();
		}

		public void Dispose()
		{
			// CAPlay and CAAccount are static, so the server, the user and StandIn are all reset
			// to leave nothing for the next test.
			_svr.Dispose();
			CAPlay.ResetUser();
			StandIn.Reset();
		}

		static string Decrypt( string s )
		{
			// CA-HolId is AES-128 in CBC mode with PKCS7 padding; decrypting it with the same
			// token and user id gives back the plain view_haven_Id.
			return new Encryptor().AESDecrypt128( s, TOKEN, USER_ID.ToString(), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7, 128 );
		}

		[Fact]
		public void TwoRequestsGoOneAfterTheOther_ReplyApplied_EventsAndCallbacksRun()
		{
			_svr.SetResponse( "user/info", JObject.Parse( @"{ ""APP_VERSION"": { ""ServerDt"": """ + DT_2025 + @""" },
				""JO_DATA_USER"": { ""Sphere"": 321, ""FamePoint"": 12 } }" ) );
			_svr.SetResponse( "user/rename", JObject.Parse( @"{ ""done"": 1 }" ) );

			var responses = new List<CANet.REQ>();
			int sentAtFirstAnswer = -1;
			// The listener records the order of the replies and how many requests the server had
			// seen at the first one.
			CAPlay.net.addEventListener( CANet.EVENT_WEB_RESPONSE, ( e ) => {
				var wr = e.GetValue<CAWebResult>();
				responses.Add( wr.request_code );
				if ( responses.Count == 1 )
					sentAtFirstAnswer = _svr.Requests().Length;
			});
			CAWebResult renamed = null;
			CAPlay.net.Req_User_Get( null );
			CAPlay.net.Req_User_NameChange( "neo" ).Add( ( wr ) => { renamed = wr; } );
			// Nothing is finished inside the call: the answer comes on a later frame.
			Assert.Empty( responses );

			GameKit.StepUntil( () => renamed != null );

			Assert.Equal( new[] { CANet.REQ.USER_GET, CANet.REQ.USER_CHANGE_NAME }, responses );
			// Only one request had reached the server when the first answer was handled, so the
			// second request waited for that answer.
			Assert.Equal( 1, sentAtFirstAnswer );
			Assert.Equal( 2, _svr.Requests().Length );

			var first = _svr.Requests()[0];
			Assert.Equal( "user/info", first.path );
			// The first request's query carries clientVersion and a non-empty tick, and its
			// headers carry the device key, userId#token and the encrypted view id.
			Assert.Equal( 1417, (int)first.query["clientVersion"] );
			Assert.False( string.IsNullOrEmpty( (string)first.query["tick"] ) );
			Assert.Equal( UID, first.headers["CA-DeviceKey"] );
			Assert.Equal( USER_ID + "#" + TOKEN, first.headers["CA-Auth"] );
			Assert.Equal( CAPlay.view_haven_Id.ToString(), Decrypt( first.headers["CA-HolId"] ) );
			Assert.StartsWith( "application/json", first.headers["Content-Type"] );

			var second = _svr.Requests()[1];
			Assert.Equal( "user/rename", second.path );
			Assert.Equal( "neo", (string)second.query["name"] );

			// Server time from APP_VERSION, user block parsed into the user.
			DateTime t = CAPlay.server_time;
			// The clock keeps running after the reply, so a five-minute window allows for the time
			// the test takes.
			Assert.True( t >= new DateTime( 2025, 1, 1, 0, 0, 0, DateTimeKind.Utc ) && t < new DateTime( 2025, 1, 1, 0, 5, 0, DateTimeKind.Utc ), t.ToString( "o" ) );
			Assert.Equal( 321, CAPlay.user.Sphere );
			Assert.Equal( 12, CAPlay.user.FamePoint );
			// CheckError returns false for a reply that has no ERROR block.
			Assert.False( renamed.CheckError( false, false ) );
			Assert.Equal( 1, (int)renamed.result["done"] );
		}

		[Fact]
		public void ToastsAndPopupsOneAfterAnother()
		{
			_svr.SetResponse( "user/rename", JObject.Parse( @"{ ""TOAST"": [ ""first toast"", ""second toast"" ],
				""POPUP"": [ { ""Message"": ""popup one"", ""Sphere"": 3 }, { ""Message"": ""popup two"" } ] }" ) );
			bool answered = false;
			CAPlay.net.Req_User_NameChange( "neo" ).Add( ( wr ) => { answered = true; } );
			GameKit.StepUntil( () => answered && GameKit.OpenPops().Count > 0 );

			// Both toasts are listed at once, in reply order.
			Assert.Equal( new[] { "first toast", "second toast" }, CAToast.list.Select( t => t.lb_msg.text ) );

			var pops = GameKit.OpenPops();
			Assert.Single( pops );
			Assert.Equal( "popup one", pops[0].lb_msg.text );
			// The first popup's Sphere count of 3 shows as a sphere icon.
			Assert.Contains( pops[0].icons, ic => ic.tid == "sphere" && ic.count == 3 );

			// The second opens when the first closes.
			pops[0].OnOK();
			pops = GameKit.OpenPops();
			Assert.Single( pops );
			Assert.Equal( "popup two", pops[0].lb_msg.text );
			pops[0].OnOK();
			Assert.Empty( GameKit.OpenPops() );

			// A toast closes itself after its frames.
			StandIn.Step( 241 );
			Assert.Empty( CAToast.list );
		}

		[Fact]
		public void ServiceStop_ShowsAlertAndDropsCallbacksWhenLoggedIn()
		{
			// Being logged in is the case in which a stop reply drops the request's callback.
			CAAccount.isLogin = true;
			_svr.SetResponse( "user/rename", JObject.Parse( @"{ ""SERVICE_STATUS"": { ""Status"": ""stop"",
				""StartDt"": ""edf067c80"", ""EndDt"": ""edf068a90"", ""Message"": ""maintenance"" } }" ) );
			bool called = false;
			CAPlay.net.Req_User_NameChange( "neo" ).Add( ( wr ) => { called = true; } );
			GameKit.StepUntil( () => GameKit.OpenPops().Count > 0 );
			// A few more frames show that the callback still does not run after the popup opens.
			StandIn.Step( 3 );

			Assert.False( called );
			Assert.Equal( CASvr_ServiceStatus.STATUS.stop, CAPlay.svr_status.status );
			var pop = GameKit.OpenPops().Single();
			// MSG_SVR_STOP gets EndDtAsText first and the message second.
			Assert.Equal( "stopped until " + CAPlay.svr_status.EndDtAsText + ": maintenance", pop.lb_msg.text );
			Assert.Equal( new DateTime( 2025, 1, 1, 1, 0, 0, DateTimeKind.Utc ), CAPlay.svr_status.EndDt );
		}

		[Fact]
		public void ServiceStopReserve_ToastsTheMinutesLeft()
		{
			// Server time 2025-01-01 00:00, stop from 01:30:30.
			_svr.SetResponse( "user/rename", JObject.Parse( @"{ ""APP_VERSION"": { ""ServerDt"": """ + DT_2025 + @""" },
				""SERVICE_STATUS"": { ""Status"": ""stop_reserve"", ""StartDt"": ""edf0691b6"", ""EndDt"": ""edf06a6b0"", ""Message"": """" } }" ) );
			bool called = false;
			CAPlay.net.Req_User_NameChange( "neo" ).Add( ( wr ) => { called = true; } );
			GameKit.StepUntil( () => called );

			Assert.Equal( CASvr_ServiceStatus.STATUS.stop_reserve, CAPlay.svr_status.status );
			// The reserve shows only a toast; the start is 90 minutes 30 seconds after the server
			// time, and the text shows 90.
			Assert.Equal( "stop in 90 min until " + CAPlay.svr_status.EndDtAsText, CAToast.list.Single().lb_msg.text );
			Assert.Empty( GameKit.OpenPops() );
		}

		[Fact]
		public void ErrorReply_CheckErrorTrueWithAlert()
		{
			_svr.SetResponse( "user/rename", JObject.Parse( @"{ ""ERROR"": { ""Code"": 41, ""Message"": ""name taken"" } }" ) );
			CAWebResult res = null;
			CAPlay.net.Req_User_NameChange( "neo" ).Add( ( wr ) => { res = wr; } );
			GameKit.StepUntil( () => res != null );

			Assert.Empty( GameKit.OpenPops() );
			// The alert is opened by CheckError with its first argument true, not by the arrival
			// of the reply.
			Assert.True( res.CheckError( true, false ) );
			Assert.Equal( "name taken", GameKit.OpenPops().Single().lb_msg.text );

			// A reply that never came (nothing listens there) is an error too.
			var none = new CAWebResult( null, CANet.REQ.USER_GET, string.Empty );
			Assert.Null( none.result );
			Assert.True( none.CheckError( false, false ) );
		}

		[Fact]
		public void ActDataFile_DecryptedJsonOrEmptyForMissingFile()
		{
			File.WriteAllText( Path.Combine( _act_folder, "quest", "stage1.json" ), @"{ ""stage"": 1, ""mobs"": [ ""a"", ""b"" ] }" );
			var got = new List<string>();
			CAPlay.net.addEventListener( CANet.EVENT_ACT_RESPONSE_STRING, ( e ) => { got.Add( e.GetValue<string>() ); } );

			// Both requests are sent before stepping, and the listener gets one string per
			// request, in order.
			CAPlay.net.Req_Act_DataFile( CAPlay.view_haven_Id, "quest/stage1.json" );
			CAPlay.net.Req_Act_DataFile( CAPlay.view_haven_Id, "quest/none.json" );
			GameKit.StepUntil( () => got.Count == 2 );

			Assert.True( JToken.DeepEquals( JToken.Parse( @"{ ""stage"": 1, ""mobs"": [ ""a"", ""b"" ] }" ), JToken.Parse( got[0] ) ) );
			// A missing file gives an empty string rather than an error.
			Assert.Equal( string.Empty, got[1] );
			Assert.Equal( "file/actdata", _svr.Requests()[0].path );
			Assert.Equal( "quest/stage1.json", (string)_svr.Requests()[0].query["path"] );
		}

		[Fact]
		public void ActDataFiles_EveryFileOfTheFolder()
		{
			File.WriteAllText( Path.Combine( _act_folder, "quest", "a.json" ), @"{ ""a"": 1 }" );
			File.WriteAllText( Path.Combine( _act_folder, "quest", "b.json" ), @"[ 2, 3 ]" );
			CsLoadingManager.ActFiles af = null;
			CAPlay.net.addEventListener( CANet.EVENT_ACT_RESPONSE_STRINGS, ( e ) => { af = e.GetValue<CsLoadingManager.ActFiles>(); } );

			CAPlay.net.Req_Act_DataFiles( CAPlay.view_haven_Id, "quest" );
			GameKit.StepUntil( () => af != null );

			// Keys are file names without the folder; the ordinal sort makes their order fixed.
			Assert.Equal( new[] { "a.json", "b.json" }, af.actFiles.Keys.OrderBy( k => k, StringComparer.Ordinal ) );
			Assert.True( JToken.DeepEquals( JToken.Parse( @"{ ""a"": 1 }" ), JToken.Parse( af.actFiles["a.json"] ) ) );
			Assert.True( JToken.DeepEquals( JToken.Parse( @"[ 2, 3 ]" ), JToken.Parse( af.actFiles["b.json"] ) ) );
		}

		[Fact]
		public void UniqueId_MadeOnceKeptEncrypted()
		{
			// The first call creates the id and stores it in PlayerPrefs under UID in encrypted
			// form.
			string id = CAPlay.net.GetUniqueID();
			string stored = PlayerPrefs.GetString( "UID" );

			// The id is letters, then three hexadecimal groups, separated by dashes.
			Assert.Matches( "^[A-Za-z]+-[0-9A-F]+-[0-9A-F]+-[0-9A-F]+$", id );
			Assert.False( string.IsNullOrEmpty( stored ) );
			Assert.NotEqual( id, stored );
			Assert.DoesNotContain( id, stored );

			StandIn.Step( 5 );
			// A later call returns the same id and leaves the stored value as it was, and
			// CAEnc.LoadStringEnc decrypts it back to that id.
			Assert.Equal( id, CAPlay.net.GetUniqueID() );
			Assert.Equal( stored, PlayerPrefs.GetString( "UID" ) );
			Assert.Equal( id, CA.common.security.CAEnc.LoadStringEnc( "UID" ) );
		}
	}
}
