/*
 * Runs PopQuestList against a GameServerHost on a loopback address. The constructor boots the kit,
 * loads one settings table into the static classes and logs an account in. Dispose undoes this, so
 * the static game state shared between tests is restored each time. Each test loads a haven into
 * CAPlay.user and sets canned replies for the list and start paths. It then opens the popup from
 * its prefab and taps buttons by name. Finally it checks the requests the host recorded, the
 * alerts left open and the act CAPlay prepared. Replies and popups only show up after frames are
 * stepped through StandIn.Step, GameKit.StepUntil or Idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CA.UI;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Zenbenia.Unity;

namespace CA.Tests
{
	/// <summary>
	/// The quest list popup, opened from its prefab as the game opens it, against the server
	/// stand-in: quests asked and listed, a quest picked, ships picked, the start sent, and the
	/// branches of the checks in between.
	/// </summary>
	public class QuestTests : IDisposable
	{
		/// <summary>
		/// Must equal view_haven_Id in the LoadHaven reply, which LoadHaven asserts; the quest list
		/// request is expected to carry it as HolId.
		/// </summary>
		const long HAVEN = 11;
		/// <summary>
		/// Open sets the quest list reply on this path, and Sent filters on it to find the list
		/// request.
		/// </summary>
		const string QUESTS_PATH = "haven/info/448";	// HAVEN_QUEST + USER_ITEM + USER_HISTORY_QUEST
		/// <summary>
		/// Tests that expect a start set this path's reply before tapping; tests that expect none
		/// leave it unset and assert nothing was sent.
		/// </summary>
		const string START_PATH = "act/quest/start";

		/// <summary>
		/// A new host is made per test, and its recorded requests are what Sent reads.
		/// </summary>
		readonly GameServerHost _svr;

		public QuestTests()
		{
			GameKit.Boot();
			// One table feeds all three InitClass calls. TidQuestMainEnd makes QU_END the main-end
			// quest. The text entry fills {0} with the quest Name ("Ships for Pirates"). AG_A and
			// AG_B belong to groups GG_A and GG_B. IM_GEM is a user item stacking to 100, and
			// IM_ROCK is not.
			JToken data = JToken.Parse( @"{
				""app_setting"": [ { ""Key"": ""TidQuestMainEnd"", ""Value"": ""QU_END"" } ],
				""text"": [ { ""Key"": ""POP_TITLE_QUEST_SELECT_SHIP"", ""Value"": ""Ships for {0}"" } ],
				""ship"": [ { ""Tid"": ""SH_A"", ""Name"": ""Sloop"", ""MaxHp"": 100 } ],
				""agent"": [ { ""Tid"": ""AG_A"", ""GroupTid"": ""GG_A"" }, { ""Tid"": ""AG_B"", ""GroupTid"": ""GG_B"" } ],
				""item_material"": [ { ""Tid"": ""IM_GEM"", ""IsUser"": true, ""MaxStackCount"": 100 },
					{ ""Tid"": ""IM_ROCK"", ""IsUser"": false, ""MaxStackCount"": 100 } ] }" );
			CAPlayConst.InitClass( data );
			CACFG.InitClass( data );
			CAText.InitClass( data );
			// CAApp.url is pointed at this host, so the game's requests go to it.
			_svr = new GameServerHost( GameServerHost.FreeLoopbackUrl(), null, null );
			CAApp.url = _svr.url;
			// The account is marked logged in with a uid, user id and token before InitUser builds
			// the user.
			CAAccount.UID = "device-q";
			CAAccount.userId = 3;
			CAAccount.accessToken = "tok-q";
			CAAccount.isLogin = true;
			CAPlay.InitUser();
			// Clears any act a previous test left prepared, so the preparedActID checks only see
			// acts started here.
			CAPlay.preparedAct = null;
		}

		public void Dispose()
		{
			// Teardown runs in reverse of setup: host first, then the user, then StandIn's frame
			// and scene state.
			_svr.Dispose();
			CAPlay.ResetUser();
			StandIn.Reset();
		}

		// The haven as a haven/info reply gives it: ship 101 crewed by AG_A (power 500), ship 102
		// by AG_B (power 300); item limit `limitItem` with `havenItems` stacks of IM_ROCK; the
		// user holds 95 IM_GEM (stack of 100) and 10 spheres.
		static void LoadHaven( int limitItem = 50, int havenItems = 0 )
		{
			var items = new JArray();
			// Adds havenItems one-count stacks of IM_ROCK with ids from 401 up; LoadHaven(3, 1)
			// gives the single stack 401.
			for ( int i = 0; i < havenItems; i++ )
				items.Add( new JObject { ["Id"] = 401 + i, ["Tid"] = "IM_ROCK", ["item_count"] = 1 } );
			// The fourth entry of Limit is the item limit spliced in from limitItem.
			JObject reply = JObject.Parse( @"{
				""JO_DATA_USER"": { ""Sphere"": 10, ""view_haven_Id"": 11 },
				""JA_DATA_ITEM_USER_REFRESH"": [ { ""Id"": 301, ""Tid"": ""IM_GEM"", ""item_count"": 95 } ],
				""JO_DATA_HAVEN"": { ""Id"": 11, ""Name"": ""Home"" },
				""JO_DATA_STORAGE"": { ""Limit"": [ 50, 10, 10, " + limitItem + @", 1000 ] },
				""JA_DATA_SHIP_REFRESH"": [ { ""Id"": 101, ""Tid"": ""SH_A"" }, { ""Id"": 102, ""Tid"": ""SH_A"" } ],
				""JA_DATA_AGENT_REFRESH"": [
					{ ""Id"": 201, ""Tid"": ""AG_A"", ""ShipId"": 101, ""ShipSlotNo"": 1, ""Score"": 500 },
					{ ""Id"": 202, ""Tid"": ""AG_B"", ""ShipId"": 102, ""ShipSlotNo"": 1, ""Score"": 300 } ] }" );
			// The item array is attached after parsing because it is built in the loop above.
			reply["JA_DATA_ITEM_REFRESH"] = items;
			CAPlay.user.ParseServerData( reply );
			Assert.Equal( HAVEN, CAPlay.view_haven_Id );
		}

		// Opens the popup from its prefab, as the game does, and waits for the quest list.
		(PopQuestList pop, SelectorQuest sel) Open( params string[] quests )
		{
			// The quest objects are joined into one array, and no arguments give an empty list.
			_svr.SetResponse( QUESTS_PATH, JObject.Parse( "{ \"JA_DATA_HAVEN_QUEST_REFRESH\": [" + string.Join( ",", quests ) + "] }" ) );
			var pop = GMonoBehaviour.New<PopQuestList>( PopQuestList.PREFAB, CAPlay.trans );
			// Init is what sends the list request that the host answers.
			pop.Init();
			// Waits for a SelectorQuest to exist; Open() with no quests still relies on one
			// appearing.
			GameKit.StepUntil( () => pop.GetComponentsInChildren<SelectorQuest>().Length > 0 );
			// Single throws if more than one quest selector is present.
			return ( pop, pop.GetComponentsInChildren<SelectorQuest>().Single() );
		}

		static SelectorShip ShipSelector( PopQuestList pop )
		{
			// Disposed selectors are skipped, so a closed one reads as null; SingleOrDefault
			// throws if two live ones exist.
			return pop.GetComponentsInChildren<SelectorShip>().SingleOrDefault( s => !s.isDisposed );
		}

		// A tap on the button `name` under owner, as GSimpleButton reports it.
		static void Click( Component owner, string name )
		{
			// Dispatches the click event directly on the named button, with no pointer involved;
			// Single throws if the name is missing or repeated.
			owner.GetComponentsInChildren<CAButton>().Single( b => b.name == name ).dispatchEvent( GMonoBehaviour.EVENT_CLICK );
		}

		static IEnumerable<string> Buttons( Component owner )
		{
			// Sorted by name, so the comparisons do not depend on child order.
			return owner.GetComponentsInChildren<CAButton>().Select( b => b.name ).OrderBy( n => n );
		}

		List<JObject> Sent( string path )
		{
			// Returns the query of every recorded request to that path, so Single and Count check
			// how many were sent.
			return _svr.Requests().Where( r => r.path == path ).Select( r => r.query ).ToList();
		}

		// Steps a few frames and the round trip of a request that should not exist.
		static void Idle()
		{
			// About 100 ms of frames gives a request time to reach the host, so a following Empty
			// check means it was truly never sent.
			for ( int i = 0; i < 20; i++ ) {
				StandIn.Step();
				Thread.Sleep( 5 );
			}
		}

		[Fact]
		public void QuestPickedShipPicked_StartSent_ActPrepared()
		{
			LoadHaven();
			_svr.SetResponse( START_PATH, JObject.Parse( @"{ ""ACT_ENTER"": { ""ActType"": ""quest"", ""ActId"": 9001, ""Tid"": ""QU_1"" } }" ) );
			var (pop, sel) = Open( @"{ ""Tid"": ""QU_1"", ""Name"": ""Pirates"", ""MaxShip"": 1 }", @"{ ""Tid"": ""QU_2"", ""Name"": ""Storm"" }" );

			// Exactly one list request is expected.
			var asked = Sent( QUESTS_PATH ).Single();
			Assert.Equal( HAVEN, (long)asked["HolId"] );
			Assert.Equal( new[] { "quest_QU_1", "quest_QU_2" }, Buttons( sel ) );

			Click( sel, "quest_QU_1" );
			SelectorShip ships = ShipSelector( pop );
			Assert.NotNull( ships );
			Assert.Equal( "Ships for Pirates", pop.lb_title.text );
			Assert.Equal( new[] { "ship_101", "ship_102" }, Buttons( ships ) );

			bool actStarted = false;
			// Records CAPlay's act start event, which marks the end of the start round trip.
			CAPlay.instance.addEventListener( CAPlay.EVENT_ACT_START, ( e ) => { actStarted = true; } );
			Click( ships, "ship_101" );
			GameKit.StepUntil( () => actStarted );

			var start = Sent( START_PATH ).Single();
			Assert.Equal( "QU_1", (string)start["tid"] );
			Assert.Equal( "101", (string)start["shipId"] );
			// The quest has no isReplay, so the key is absent from the query rather than 0.
			Assert.Null( start["isReplay"] );
			Assert.Equal( 9001, CAPlay.preparedActID );
			Assert.Equal( "QU_1", CAPlay.preparedActTID );

			// Backing out of the ship selector brings the quest title back.
			pop.OnClickClose();
			StandIn.Step();
			Assert.Null( ShipSelector( pop ) );
			Assert.Equal( "POP_TITLE_QUEST", pop.lb_title.text );
			// With no ship selector left, a second close disposes the popup itself.
			pop.OnClickClose();
			Assert.True( pop.isDisposed );
		}

		[Fact]
		public void MainEndAlertOnly_NoActStartsWithoutShipsAndShowsReward()
		{
			LoadHaven();
			_svr.SetResponse( START_PATH, JObject.Parse( @"{ ""JO_RESULT"": { ""ACQUISITIONED_REWARD"": { ""Sphere"": 5,
				""TidCounts"": [ { ""tid"": ""IM_GEM"", ""count"": 2 } ] } } }" ) );
			var (pop, sel) = Open( @"{ ""Tid"": ""QU_END"", ""Name"": ""End"" }", @"{ ""Tid"": ""QU_NOACT"", ""Name"": ""Talk"", ""NoAct"": true }" );

			// The main-end quest (TidQuestMainEnd of the settings) only tells so.
			Click( sel, "quest_QU_END" );
			// The main-end quest opens only a message; no ship selector and no request follow.
			Assert.Equal( "MSG_QUEST_MAIN_END", GameKit.OpenPops().Single().lb_msg.text );
			Assert.Null( ShipSelector( pop ) );
			// Closing the alert first keeps the later OpenPops().Single checks unambiguous.
			GameKit.OpenPops().Single().OnOK();

			Click( sel, "quest_QU_NOACT" );
			Assert.Null( ShipSelector( pop ) );
			// A NoAct quest skips ship selection, sends the start with an empty shipId and closes
			// the popup.
			GameKit.StepUntil( () => pop.isDisposed );

			var start = Sent( START_PATH ).Single();
			Assert.Equal( "QU_NOACT", (string)start["tid"] );
			Assert.Equal( string.Empty, (string)start["shipId"] );
			// The reward popup lists the sphere count and the tid counts from
			// ACQUISITIONED_REWARD.
			var reward = CAPlay.trans.GetComponentsInChildren<PopReward>().Single();
			Assert.Contains( reward.icons, ic => ic.tid == "sphere" && ic.count == 5 );
			Assert.Contains( reward.icons, ic => ic.tid == "IM_GEM" && ic.count == 2 );
		}

		[Fact]
		public void MenuTalk_FirstOpenTellsTheServerItWasRead()
		{
			// Sets TidScriptMenu_quest so opening the list reports that talk as read.
			CAPlayConst.InitClass( JToken.Parse( @"{ ""app_setting"": [ { ""Key"": ""TidScriptMenu_quest"", ""Value"": ""TK_QUEST"" } ] }" ) );
			LoadHaven();
			var first = Open();
			Assert.Equal( "TK_QUEST", (string)Sent( "user/script/set" ).Single()["tid"] );

			first.pop.OnClickClose();
			Open();
			// The second open sends no further script request.
			Assert.Single( Sent( "user/script/set" ) );
		}

		[Fact]
		public void CostNotPayable_AlertAndNothingSent()
		{
			LoadHaven();
			// The cost of 1000 spheres is more than the 10 the user holds.
			var (pop, sel) = Open( @"{ ""Tid"": ""QU_DEAR"", ""Name"": ""Dear"", ""Cost"": { ""Sphere"": 1000 } }" );

			Click( sel, "quest_QU_DEAR" );
			Idle();

			var alert = GameKit.OpenPops().Single();
			Assert.Equal( "TITLE_ACT_CANNOT_START", alert.lb_title.text );
			// isConfirm false means a plain alert with no yes/no choice.
			Assert.False( alert.isConfirm );
			Assert.Contains( alert.icons, ic => ic.tid == "sphere" && ic.count == 1000 );
			Assert.Null( ShipSelector( pop ) );
			Assert.Empty( Sent( START_PATH ) );
		}

		[Fact]
		public void RequiredAgentMissing_Blocks_GroupTidAboard_Starts()
		{
			LoadHaven();
			_svr.SetResponse( START_PATH, JObject.Parse( @"{ ""ACT_ENTER"": { ""ActType"": ""quest"", ""ActId"": 7, ""Tid"": ""QU_GG"" } }" ) );
			// QU_AG needs agent AG_B by tid, while QU_GG needs an agent of group GG_A.
			var (pop, sel) = Open( @"{ ""Tid"": ""QU_AG"", ""Name"": ""Need B"", ""RequireAgentTids"": [ ""AG_B"" ] }",
				@"{ ""Tid"": ""QU_GG"", ""Name"": ""Need group A"", ""RequireAgentTids"": [ ""GG_A"" ] }" );

			// AG_B sails on 102, not on 101.
			Click( sel, "quest_QU_AG" );
			Click( ShipSelector( pop ), "ship_101" );
			Idle();
			var alert = GameKit.OpenPops().Single();
			Assert.Equal( "MSG_CANNOT_START_QUEST_NEED_AGENT", alert.lb_msg.text );
			Assert.Equal( new[] { "AG_B" }, alert.icons.Select( ic => ic.tid ) );
			Assert.Empty( Sent( START_PATH ) );
			alert.OnOK();

			// AG_A of group GG_A sails on 101: the open ship selector now starts the other quest.
			Click( sel, "quest_QU_GG" );
			Click( ShipSelector( pop ), "ship_101" );
			// Here the start succeeds, and the act id 7 from the reply becomes preparedActID.
			GameKit.StepUntil( () => CAPlay.preparedActID == 7 );
			Assert.Equal( "QU_GG", (string)Sent( START_PATH ).Single()["tid"] );
		}

		[Fact]
		public void InventoryStackAndPower_EachAsksThenGoesOnAfterYes()
		{
			// Item limit 3 with one stack held: 1 >= 3 - 2 asks.
			LoadHaven( 3, 1 );
			// The checks run in order — inventory, stack, power — and each needs a yes before the
			// next appears.
			_svr.SetResponse( START_PATH, JObject.Parse( @"{ ""ACT_ENTER"": { ""ActType"": ""quest"", ""ActId"": 55, ""Tid"": ""QU_HARD"" } }" ) );
			var (pop, sel) = Open( @"{ ""Tid"": ""QU_HARD"", ""Name"": ""Hard"", ""BattleScore"": 900,
				""Reward_Fix_TidCounts"": [ { ""tid"": ""IM_GEM"", ""count"": 10 }, { ""tid"": ""IM_NEW"", ""count"": 10 } ] }" );

			Click( sel, "quest_QU_HARD" );
			Click( ShipSelector( pop ), "ship_101" );

			var inven = GameKit.OpenPops().Single();
			Assert.True( inven.isConfirm );
			Assert.Equal( "TITLE_CONFIRM_QUEST_INVEN_FULL", inven.lb_title.text );
			Assert.NotNull( inven.tx_chr );
			inven.OnYes();

			// 95 held + 10 > 100; IM_NEW is not held, so not listed.
			var stack = GameKit.OpenPops().Single();
			Assert.Equal( "TITLE_CONFIRM_QUEST_USER_ITEM_FULL", stack.lb_title.text );
			Assert.Equal( new[] { "IM_GEM" }, stack.icons.Select( ic => ic.tid ) );
			Assert.Equal( 10, stack.icons[0].count );
			stack.OnYes();

			// Ship 101 has power 500 < 900.
			var power = GameKit.OpenPops().Single();
			Assert.Equal( "TITLE_CONFIRM_QUEST_TO_HARD", power.lb_title.text );
			Idle();
			// Before the last yes, no start has gone out.
			Assert.Empty( Sent( START_PATH ) );
			power.OnYes();

			GameKit.StepUntil( () => CAPlay.preparedActID == 55 );
			Assert.Empty( GameKit.OpenPops() );
			Assert.Single( Sent( START_PATH ) );
		}

		[Fact]
		public void DeclinedCheck_SendsNothing()
		{
			LoadHaven();
			var (pop, sel) = Open( @"{ ""Tid"": ""QU_HARD"", ""Name"": ""Hard"", ""BattleScore"": 900 }" );
			Click( sel, "quest_QU_HARD" );
			// Ship 102 has power 300, below 900, so the power check asks; answering No ends the
			// flow.
			Click( ShipSelector( pop ), "ship_102" );
			GameKit.OpenPops().Single().OnNo();
			Idle();
			Assert.Empty( GameKit.OpenPops() );
			Assert.Empty( Sent( START_PATH ) );
		}

		[Fact]
		public void ReplayWithTwoShips_SendsIsReplayAndBothShips()
		{
			LoadHaven();
			_svr.SetResponse( START_PATH, JObject.Parse( @"{ ""ACT_ENTER"": { ""ActType"": ""quest"", ""ActId"": 31, ""Tid"": ""QU_R"" } }" ) );
			// isReplay with MaxShip 2 puts the ship selector in multi mode.
			var (pop, sel) = Open( @"{ ""Tid"": ""QU_R"", ""Name"": ""Again"", ""isReplay"": true, ""MaxShip"": 2 }" );

			Click( sel, "quest_QU_R" );
			SelectorShip ships = ShipSelector( pop );
			Assert.Equal( ViewListShip.LIST_MODE.act_start_multi, ships.mode );
			// The two picks are kept in tap order, which the query shows as "102,101"; btn_multi
			// sends them.
			Click( ships, "ship_102" );
			Click( ships, "ship_101" );
			Click( ships, "btn_multi" );
			GameKit.StepUntil( () => CAPlay.preparedActID == 31 );

			var start = Sent( START_PATH ).Single();
			Assert.Equal( "QU_R", (string)start["tid"] );
			Assert.Equal( "102,101", (string)start["shipId"] );
			// isReplay goes out as 1.
			Assert.Equal( 1, (int)start["isReplay"] );
		}

		[Fact]
		public void ErrorReply_AlertsAndLetsASecondStartGo()
		{
			LoadHaven();
			// The ERROR reply's Message is what the alert shows.
			_svr.SetResponse( START_PATH, JObject.Parse( @"{ ""ERROR"": { ""Code"": 3, ""Message"": ""busy"" } }" ) );
			var (pop, sel) = Open( @"{ ""Tid"": ""QU_1"", ""Name"": ""Pirates"" }" );

			Click( sel, "quest_QU_1" );
			Click( ShipSelector( pop ), "ship_101" );
			GameKit.StepUntil( () => GameKit.OpenPops().Count == 1 );
			Assert.Equal( "busy", GameKit.OpenPops().Single().lb_msg.text );
			GameKit.OpenPops().Single().OnOK();

			_svr.SetResponse( START_PATH, JObject.Parse( @"{ ""ACT_ENTER"": { ""ActType"": ""quest"", ""ActId"": 77, ""Tid"": ""QU_1"" } }" ) );
			// After the error the ship selector stays open, and a second pick sends a second
			// start.
			Click( ShipSelector( pop ), "ship_101" );
			GameKit.StepUntil( () => CAPlay.preparedActID == 77 );
			Assert.Equal( 2, Sent( START_PATH ).Count );
		}
	}
}
