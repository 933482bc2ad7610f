using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Zenbenia.Unity;
using CA;
using CaGameLib;

// Haven state and haven rules: the user and haven model fed with server replies the
// way CANet does it, CAPlay.user.ParseServerData(reply), over config tables of client data.
public class HavenTests
{
	/// <summary>
	/// A fixed UTC instant used as the server time, so times in the replies and the asserts can be
	/// written relative to it.
	/// </summary>
	static readonly DateTime NOW = new DateTime( 2026, 3, 1, 12, 0, 0, DateTimeKind.Utc );

	/// <summary>
	/// Writes a time the way the replies carry it: whole seconds since DateTime.MinValue in
	/// upper-case hex, that is ticks divided by 10,000,000. A time 90 seconds after
	/// DateTime.MinValue gives "5A".
	/// </summary>
	static string Hex( DateTime dt ) { return ( dt.Ticks / TimeSpan.TicksPerSecond ).ToString( "X" ); }

	/// <summary>
	/// Config tables for the tests. The create_building recipes each stop at a different step of
	/// CheckCreation, BUILDER buildings come in levels 1 to 3 for the own-count checks, and the
	/// hospital and the HOL take part in the delete checks.
	/// </summary>
	static JObject ClientData()
	{
		return JObject.Parse( @"{
			'app_setting': [], 'text': [],
			'agent': [ { 'Tid': 'AG001', 'GroupTid': 'GG001', 'MaxLevel': 10 }, { 'Tid': 'AG002', 'GroupTid': 'GG002', 'MaxLevel': 10 } ],
			'building': [
				{ 'Tid': 'BDHOL1', 'Tgroup': 'HOL', 'TgroupString': 'hol', 'Lv': 1, 'Size': 3, 'SizeFloor': 2 },
				{ 'Tid': 'BDBLD1', 'Tgroup': 'BUILDER', 'TgroupString': 'builder', 'Lv': 1, 'Size': 2, 'SizeFloor': 1, 'MaxHp': 100 },
				{ 'Tid': 'BDBLD2', 'Tgroup': 'BUILDER', 'TgroupString': 'builder', 'Lv': 2, 'Size': 2, 'SizeFloor': 1, 'MaxHp': 100 },
				{ 'Tid': 'BDBLD3', 'Tgroup': 'BUILDER', 'TgroupString': 'builder', 'Lv': 3, 'Size': 2, 'SizeFloor': 1, 'MaxHp': 100 },
				{ 'Tid': 'BDHSP1', 'Tgroup': 'HOSPITAL', 'TgroupString': 'hospital', 'Lv': 1, 'Size': 2, 'SizeFloor': 1, 'MaxHp': 100 },
				{ 'Tid': 'BDSTO1', 'Tgroup': 'NONE', 'TgroupString': 'storage', 'Lv': 1, 'Size': 1, 'SizeFloor': 1, 'MaxHp': 50 } ],
			'item_equip': [ { 'Tid': 'IE001', 'MaxStackCount': 1 } ],
			'item_material': [ { 'Tid': 'IM001', 'MaxStackCount': 999 } ],
			'item_use': [ { 'Tid': 'IU001', 'IsUser': true, 'MaxStackCount': 99 } ],
			'ship': [ { 'Tid': 'SH001', 'Size': 2, 'MaxHp': 500 } ],
			'create_building': [
				{ 'Tid': 'CBHIDE', 'ResultTid': 'BDSTO1', 'Tier': 9, 'build_tgroup_work': 'BUILDER', 'MinBdLv': 1 },
				{ 'Tid': 'CBCAP', 'ResultTid': 'BDBLD1', 'build_tgroup_work': 'BUILDER', 'MinBdLv': 1 },
				{ 'Tid': 'CBNEED', 'ResultTid': 'BDSTO1', 'build_tgroup_work': 'BUILDER', 'MinBdLv': 1,
					'require': { 'DoRequireTid': [ { 'tid': 'RS001', 'count': 1 } ] } },
				{ 'Tid': 'CBPRICE', 'ResultTid': 'BDSTO1', 'build_tgroup_work': 'BUILDER', 'MinBdLv': 1,
					'require': { 'PriceNyang': 101 } },
				{ 'Tid': 'CBWORKER', 'ResultTid': 'BDSTO1', 'build_tgroup_work': 'BUILDER', 'MinBdLv': 2,
					'require': { 'PriceNyang': 100, 'PriceRefine': [ 5, 5, 5, 5 ] } },
				{ 'Tid': 'CBOK', 'ResultTid': 'BDSTO1', 'Tier': 2, 'build_tgroup_work': 'BUILDER', 'MinBdLv': 1,
					'require': { 'PriceNyang': 100, 'PriceSphere': 50, 'PriceMaTidCount': [ { 'tid': 'IM001', 'count': 7 } ] } } ]
		}" );
	}

	// The first reply: user, haven, storage, agents, buildings, items (one equip), a ship, works.
	static JObject Reply1()
	{
		// The placeholders are swapped in before parsing: UpdateDt becomes NOW and work 40's EndDt
		// five minutes later. Work 42 gives its WorkerType as the enum's number while work 43 uses
		// the name, so both forms are read. AG999 has no config row, and building 22 has Hp 0.
		return JObject.Parse( @"{
			'APP_VERSION': { 'ServerDt': '0' },
			'JO_DATA_USER': { 'Sphere': 50, 'FamePoint': 7, 'TimePoint': 3, 'ChanllengePoint': 1, 'tier': 2, 'QuestFlag': 4,
				'AgentTid': 'AG001', 'MaxBuildConstruct': 2, 'MaxBuildMedical': 1 },
			'JO_DATA_HAVEN': { 'Id': 10, 'Size': 6, 'tier': 2, 'Shield': false, 'UserAgentTid': 'AG002' },
			'JO_DATA_STORAGE': { 'Turn': 4, 'Nyang': 100, 'Food': 50, 'Resource': { 'Raw': [ 1, 2, 3, 4 ], 'Refined': [ 5, 5, 5, 5 ] },
				'Total': [ 1000, 500, 200, 100, 12 ], 'Limit': [ 10, 5, 3, 50, 5000 ], 'Altitude': 700, 'UpdateDt': 'UPD', 'Exists': 2 },
			'JA_DATA_AGENT_REFRESH': [ { 'Id': 1, 'Tid': 'AG001', 'Level': 3, 'ShipId': 100, 'ShipSlotNo': 1, 'Score': 40 },
				{ 'Id': 2, 'Tid': 'AG002', 'Score': 10, 'ManageTgroups': [ 'BUILDER' ] }, { 'Id': 3, 'Tid': 'AG999' } ],
			'JA_DATA_BUILD_REFRESH': [ { 'Id': 20, 'Tid': 'BDHOL1' }, { 'Id': 21, 'Tid': 'BDBLD1', 'AgentId': 2 }, { 'Id': 22, 'Tid': 'BDBLD1', 'Hp': 0 },
				{ 'Id': 23, 'Tid': 'BDHSP1', 'SlotMedical': 2 } ],
			'JA_DATA_ITEM_REFRESH': [ { 'Id': 30, 'Tid': 'IE001', 'AgentId': 1, 'AgentSlotNo': 2, 'Score': 15 }, { 'Id': 31, 'Tid': 'IM001', 'item_count': 7 } ],
			'JA_DATA_ITEM_USER_REFRESH': [ { 'Id': 35, 'Tid': 'IU001', 'item_count': 4 } ],
			'JA_DATA_SHIP_REFRESH': [ { 'Id': 100, 'Tid': 'SH001', 'Hp': 300 } ],
			'JA_DATA_OP_WORK_REFRESH': [
				{ 'Id': 40, 'WorkerType': 'BUILDER', 'WorkType': 'UPGRADE', 'WorkerId': 21, 'TargetId': 20, 'EndDt': 'END' },
				{ 'Id': 41, 'WorkerType': 'BUILDER', 'WorkType': 'NEW', 'WorkerId': 22, 'TargetTid': 'CBOK' },
				{ 'Id': 42, 'WorkerType': WTMED, 'WorkType': 'CURE', 'WorkerId': 23, 'TargetId': 2 },
				{ 'Id': 43, 'WorkerType': 'AGENT_MEDICAL', 'WorkType': 'CURE_2', 'WorkerId': 23, 'TargetId': 77 } ]
		}".Replace( "UPD", Hex( NOW ) ).Replace( "END", Hex( NOW.AddMinutes( 5 ) ) )
			.Replace( "WTMED", ( (int)CONSTANT.WORKER_TYPE.AGENT_MEDICAL ).ToString() ) );
	}

	// The engine and the game's start: client data loaded, the user made, server time set.
	static List<GEvent> Setup()
	{
		StandIn.Reset();
		JObject root = ClientData();
		CACFG.InitClass( root );
		CAPlayConst.InitClass( root );
		CAText.InitClass( root );
		CAPlay.SetServerTime( NOW );
		CAPlay.ResetUser();
		CAPlay.InitUser();
		return Listen();
	}

	static readonly string[] EVENTS = {
		"OnUserUpdateBaseInfo", "OnHavenUpdateBaseInfo", "OnHavenUpdateTurn", "OnHavenUpdateStorageHold",
		"OnHavenUpdateStorageLimit", "OnHavenUpdateRaidExist", "OnHavenUpdateShopExist", "OnHavenUpdateStorage",
		"OnAgentAdd", "OnAgentUpdate", "OnAgentRemove", "OnAgentChangeList", "OnBuildAdd", "OnBuildUpdate", "OnBuildRemove",
		"OnBuildChangeList", "OnItemAdd", "OnItemUpdate", "OnItemRemove", "OnItemChangeList", "OnItemUserChangeList",
		"OnShipAdd", "OnShipUpdate", "OnShipChangeList", "OnOperateWorkAdd", "OnOperateWorkChangeList", "OnOperateActingChangeList" };

	// Records the events the user dispatches, in order.
	static List<GEvent> Listen()
	{
		// One list shared by every event type keeps the order of events across types; the caller
		// owns the list.
		List<GEvent> seen = new List<GEvent>();
		foreach( string type in EVENTS )
			CAPlay.user.addEventListener( type, ( e ) => seen.Add( e ) );
		return seen;
	}

	static JObject Json( string s ) { return JObject.Parse( s ); }

	[Fact]
	public void FirstReplyBuildsUserAndHaven()
	{
		List<GEvent> seen = Setup();
		List<int> worksAtDispatch = new List<int>();
		// Counts building 21's works each time OnBuildAdd fires. Four buildings are added and each
		// event sees 1, so the works are linked before the first build event goes out.
		CAPlay.user.addEventListener( "OnBuildAdd", ( e ) => worksAtDispatch.Add( CAPlay.view_haven.GetBuilding( 21 ).works.Count ) );
		CAPlay.user.ParseServerData( Reply1() );
		CAUser user = CAPlay.user;
		CAHaven hv = CAPlay.view_haven;

		Assert.Equal( 10, CAPlay.view_haven_Id );
		// The expected values are boxed, so their types must match: the four points are long
		// (50L), while tier, QuestFlag and the build limits are int.
		Assert.Equal( new object[] { 50L, 7L, 3L, 1L, 2, 4, "AG001", 2, 1 },
			new object[] { user.Sphere, user.FamePoint, user.TimePoint, user.ChanllengePoint, user.tier, user.QuestFlag, user.AgentTid, user.MaxBuildConstruct, user.MaxBuildMedical } );
		// UserAgentTid is expected to be the user's AG001, not the AG002 sent in the haven block.
		Assert.Equal( new object[] { 6, 2, false, "AG001" }, new object[] { hv.Size, hv.tier, hv.Shield, hv.UserAgentTid } );

		// Storage, limits and weight: 100 nyang + 50 food + raw 10 + refined 20.
		Assert.Equal( new long[] { 4, 100, 50, 1000, 500, 200, 100, 12, 5000 },
			new long[] { hv.Turn, hv.Nyang, hv.Food, hv.limit_nyang, hv.limit_food, hv.limit_rsc, hv.limit_rscRaw, hv.Food_using_per_10_turn, hv.limit_weight } );
		Assert.Equal( 180, hv.weight );
		// Total [1000, 500, 200, 100, 12] gave the nyang, food, refined and raw limits and the
		// food use per 10 turns. Limit [10, 5, 3, 50, 5000] gives the agent, cocoon, ship and item
		// limits and, last, limit_weight.
		Assert.Equal( new object[] { 10, 5, 3, 50L, 700 }, new object[] { hv.limit_agent, hv.limit_cocoon, hv.limit_ship, hv.limit_item, hv.Altitude } );
		Assert.True( hv.is_raid_exist );
		Assert.False( hv.is_shop_exist );
		// NextTurnDt is expected three minutes after UpdateDt, which the reply sets to NOW.
		Assert.Equal( NOW.AddMinutes( 3 ), hv.NextTurnDt );

		// Lists: the agent of an unknown tid is dropped; ground 9 + 4 + 4 + 4.
		Assert.Equal( new long[] { 1, 2 }, hv.agents.Select( a => a.Id ) );
		Assert.Equal( new long[] { 20, 21, 22, 23 }, hv.buildings.Select( b => b.Id ) );
		// Each building takes Size squared: the size-3 HOL takes 9, and each of the three size-2
		// buildings takes 4.
		Assert.Equal( 21, hv.usedGround );
		// The item table decides the class: item_equip rows become CAUO_Item_Equip, and
		// item_material rows plain CAUO_Item.
		Assert.IsType<CAUO_Item_Equip>( hv.GetItem( 30 ) );
		Assert.IsType<CAUO_Item>( hv.GetItem( 31 ) );
		Assert.Equal( 7, hv.GetItemCount( "IM001" ) );
		// This count comes from the user-item block, item 35.
		Assert.Equal( 4, hv.GetItemCount( "IU001" ) );
		Assert.Equal( 300, hv.GetShip( 100 ).Hp );
		// Hp comes from the reply, and Hp_max from the ship table's MaxHp.
		Assert.Equal( 500, hv.GetShip( 100 ).Hp_max );
		Assert.Same( hv.GetAgent( 1 ), CAPlay.GetObject( new CATIDID { tid = "AG001", id = 1 } ) );

		// Works per building; cures share the hospital, the cocoon release takes it, the HOL runs none.
		Assert.Null( hv.GetBuilding( 20 ).works );
		// Works are attached to their worker, not their target: work 40 targets the HOL 20 but
		// sits on builder 21. A building with no work keeps null works rather than an empty list.
		Assert.Equal( new long[] { 40 }, hv.GetBuilding( 21 ).works.Select( w => w.Id ) );
		// Work 42 (numeric worker type) and work 43 (named) both land on hospital 23.
		Assert.Equal( new long[] { 42, 43 }, hv.GetBuilding( 23 ).works.Select( w => w.Id ) );
		Assert.True( hv.GetBuilding( 21 ).isWorking );
		// Work 40 ends five minutes after the server time NOW.
		Assert.False( hv.op_works[0].isComplete );
		// Stop flags: building 22 is destroyed (Hp 0), the others have food.
		Assert.Equal( new bool[] { false, true, false, false }, hv.op_works.Select( w => w.isStop ) );

		// Agent 1 (40) wears the equip (15).
		Assert.Equal( 55, hv.GetAgent( 1 ).TotalScore );

		// The listener heard the reply in order, once the links were made.
		List<string> types = seen.Select( e => e.type ).ToList();
		Assert.Equal( "OnUserUpdateBaseInfo", types[0] );
		// Two events, for agents 1 and 2; the dropped AG999 raises none.
		Assert.Equal( 2, types.Count( t => t == "OnAgentAdd" ) );
		Assert.Equal( 4, types.Count( t => t == "OnOperateWorkAdd" ) );
		Assert.Contains( "OnItemUserChangeList", types );
		// Events carry the model objects themselves, read back with GetValue.
		Assert.Same( hv, seen.Find( e => e.type == "OnHavenUpdateStorage" ).GetValue<CAHaven>() );
		Assert.Equal( 1, seen.Find( e => e.type == "OnAgentAdd" ).GetValue<CAUO_Agent>().Id );
		Assert.Same( hv.GetShip( 100 ), seen.Find( e => e.type == "OnShipAdd" ).GetValue<CAUO_Ship>() );
		Assert.Equal( new int[] { 1, 1, 1, 1 }, worksAtDispatch );
	}

	[Fact]
	public void SecondReplyModifiesDeletesAndRefreshes()
	{
		Setup();
		CAPlay.user.ParseServerData( Reply1() );
		CAHaven hv = CAPlay.view_haven;
		CAUO_Agent ag2 = hv.GetAgent( 2 );
		// Listeners are made again after the first reply, so seen holds only this reply's events.
		// The listeners from Setup stay on the user, but their list is no longer read.
		List<GEvent> seen = Listen();
		List<string> buildsAtDispatch = new List<string>();
		// Records the building ids when OnBuildRemove fires, to show that 22 is already out of the
		// list by then.
		CAPlay.user.addEventListener( "OnBuildRemove", ( e ) => buildsAtDispatch.Add( string.Join( ",", hv.buildings.Select( b => b.Id ) ) ) );

		// A partial reply: the haven block names only the Id, agent 2 and building 22 are
		// modified, items and actings are refreshed, and storage sends only Food.
		CAPlay.user.ParseServerData( Json( @"{
			'JO_DATA_HAVEN': { 'Id': 10 },
			'JA_DATA_AGENT_MODIFY': [ { 'Id': 2, 'Level': 5, 'Score': 12 } ],
			'JA_DATA_BUILD_MODIFY': [ { 'Id': 22, 'IsDeleted': true } ],
			'JA_DATA_ITEM_REFRESH': [ { 'Id': 31, 'Tid': 'IM001', 'item_count': 9 }, { 'Id': 32, 'Tid': 'IE001', 'Score': 4 } ],
			'JO_DATA_STORAGE': { 'Food': 0 },
			'JA_DATA_OP_ACTING_REFRESH': [ { 'Id': 70, 'ActType': 'QUEST', 'ShipIds': [ 100 ] } ]
		}" ) );

		// The agent is the same object, updated; its other members kept their value.
		Assert.Same( ag2, hv.GetAgent( 2 ) );
		Assert.Equal( 5, ag2.Level );
		// Score 12 with nothing equipped.
		Assert.Equal( 12, ag2.TotalScore );
		// ManageTgroups was not in the modify, so it keeps BUILDER from the first reply.
		Assert.Equal( BUILD_TGROUP.BUILDER, ag2.ManageTgroups.Single() );
		Assert.Equal( new long[] { 20, 21, 23 }, hv.buildings.Select( b => b.Id ) );
		// 21 - 4 for the removed size-2 building 22.
		Assert.Equal( 17, hv.usedGround );
		// A refresh replaces the items; the equip left with it, so agent 1 is back to its own score.
		Assert.Equal( new long[] { 31, 32 }, hv.items.Select( i => i.Id ) );
		Assert.Equal( 9, hv.GetItemCount( "IM001" ) );
		Assert.Equal( 40, hv.GetAgent( 1 ).TotalScore );
		// Item 32 is a new IE001 equip with no AgentId, and agent 2 can wear it.
		Assert.True( hv.GetItem( 32 ).CheckAgentEquipable( ag2 ) );
		// Storage: food 0, the rest kept; weight 100 + 0 + 10 + 20.
		Assert.Equal( 100, hv.Nyang );
		Assert.Equal( 130, hv.weight );
		// Works were not in the reply: the building links stay, and every work but the cocoon stops.
		Assert.Equal( new long[] { 40 }, hv.GetBuilding( 21 ).works.Select( w => w.Id ) );
		Assert.Equal( new bool[] { true, true, true, false }, hv.op_works.Select( w => w.isStop ) );
		// The act takes ship 100 and the agent aboard it.
		Assert.Same( CAPlay.GetActing( 70 ), hv.GetShip( 100 ).acting );
		// Agent 1 has ShipId 100 and gets act 70 through its ship; agent 2 has no ship.
		Assert.Same( CAPlay.GetActing( 70 ), hv.GetAgent( 1 ).acting );
		Assert.Null( ag2.acting );
		// Ship 100 is the only ship, so none is free.
		Assert.Empty( hv.GetShipsFree() );
		Assert.Single( hv.GetShipsActing( CONSTANT.ACT_TYPE.QUEST ) );

		// The user's blocks come first, then the haven's in reply order; a refresh removes silently.
		Assert.Equal( new string[] { "OnOperateActingChangeList", "OnHavenUpdateBaseInfo", "OnAgentUpdate", "OnAgentChangeList",
			"OnBuildRemove", "OnBuildChangeList", "OnItemAdd", "OnItemAdd", "OnItemChangeList",
			"OnHavenUpdateTurn", "OnHavenUpdateStorageHold", "OnHavenUpdateStorage" }, seen.Select( e => e.type ) );
		// seen[2] is OnAgentUpdate and carries agent 2 itself. Item 30 raised no OnItemRemove,
		// while 31 and 32 each raised OnItemAdd, so a refreshed item counts as added again.
		Assert.Same( ag2, seen[2].GetValue<CAUO_Agent>() );
		// The remove event carries the removed building.
		Assert.Equal( 22, seen[4].GetValue<CAUO_Building>().Id );
		Assert.Equal( new string[] { "20,21,23" }, buildsAtDispatch );

		// A building refresh alone makes new buildings; they find their works again.
		CAPlay.user.ParseServerData( Json( "{ 'JO_DATA_HAVEN': { 'Id': 10 }, 'JA_DATA_BUILD_REFRESH': [ { 'Id': 21, 'Tid': 'BDBLD1' } ] }" ) );
		// Work 40 was not in this reply; it is linked to the new building 21 from op_works.
		Assert.Equal( new long[] { 40 }, hv.GetBuilding( 21 ).works.Select( w => w.Id ) );
	}

	// State for the rule tests: the first reply without works, so both builders (level 1) are free.
	static CAHaven RulesHaven()
	{
		// Without the work block, builders 21 and 22 are free. Building 22 has Hp 0 but still
		// serves as a worker in the CheckCreation calls below.
		Setup();
		JObject reply = Reply1();
		reply.Remove( "JA_DATA_OP_WORK_REFRESH" );
		CAPlay.user.ParseServerData( reply );
		return CAPlay.view_haven;
	}

	/// <summary>
	/// GetConfig returns the base config type, so the create recipes are cast.
	/// </summary>
	static CACFG_Create Recipe( string tid ) { return (CACFG_Create)CACFG.GetConfig( tid ); }

	[Fact]
	public void CheckCreationReachesEachStatus()
	{
		CAHaven hv = RulesHaven();
		// Tier 9 above the haven's 2; a third builder over MaxBuildConstruct 2; research RS001 not
		// held; 101 nyang of 100; a level 2 builder wanted; all met (100 nyang, 50 sphere, 7 IM001).
		string[] tids = { "CBHIDE", "CBCAP", "CBNEED", "CBPRICE", "CBWORKER", "CBOK" };
		// CBWORKER's price (100 nyang and refined 5 in each slot) is held, so only the level 2
		// worker is missing. CBOK needs 50 sphere and 7 IM001, exactly what is held, so an equal
		// amount is enough.
		Assert.Equal( new CAHaven.ExcuteStatus[] {
			CAHaven.ExcuteStatus.S1_NO_VIEW, CAHaven.ExcuteStatus.S2_LIMIT_MAX_COUNT, CAHaven.ExcuteStatus.S3_VIEW_BUT_CANNOT_DO,
			CAHaven.ExcuteStatus.S4_DO_BUT_NO_HAVE_PRICE, CAHaven.ExcuteStatus.S5_EXCUTE_BUT_NO_WORKER, CAHaven.ExcuteStatus.S6_EXCUTEABLE },
			tids.Select( t => hv.CheckCreation( Recipe( t ), null ) ) );

		// A running research does not meet the requirement; a done one does.
		CAPlay.user.ParseServerData( Json( "{ 'JA_DATA_RESEARCH_MODIFY': [ { 'Tid': 'RS001', 'EndDt': '" + Hex( NOW.AddHours( 1 ) ) + "' } ] }" ) );
		// An EndDt one hour after the server time NOW keeps RS001 running.
		Assert.Equal( CAHaven.ExcuteStatus.S3_VIEW_BUT_CANNOT_DO, hv.CheckCreation( Recipe( "CBNEED" ), null ) );
		CAPlay.user.ParseServerData( Json( "{ 'JA_DATA_RESEARCH_MODIFY': [ { 'Tid': 'RS001', 'EndDt': '" + Hex( NOW.AddHours( -1 ) ) + "' } ] }" ) );
		Assert.Equal( CAHaven.ExcuteStatus.S6_EXCUTEABLE, hv.CheckCreation( Recipe( "CBNEED" ), null ) );
		Assert.True( CAPlay.user.HasResearch( "RS001" ) );

		// A builder taken by a new-build work leaves the other; with both taken there is no worker.
		CAPlay.user.ParseServerData( Json( "{ 'JA_DATA_OP_WORK_MODIFY': [ { 'Id': 50, 'WorkerType': 'BUILDER', 'WorkType': 'NEW', 'WorkerId': 21 } ] }" ) );
		// A modify with an unknown work id adds the work; builder 21 is taken and 22 is left.
		Assert.Equal( CAHaven.ExcuteStatus.S6_EXCUTEABLE, hv.CheckCreation( Recipe( "CBOK" ), null ) );
		CAPlay.user.ParseServerData( Json( "{ 'JA_DATA_OP_WORK_MODIFY': [ { 'Id': 51, 'WorkerType': 'BUILDER', 'WorkType': 'NEW', 'WorkerId': 22 } ] }" ) );
		Assert.Equal( CAHaven.ExcuteStatus.S5_EXCUTE_BUT_NO_WORKER, hv.CheckCreation( Recipe( "CBOK" ), null ) );
	}

	[Fact]
	public void CheckRequirePriceAttachShortOfOnePriceType()
	{
		CAHaven hv = RulesHaven();
		// Exactly what the user and haven hold.
		JObject held = Json( @"{ 'Sphere': 50, 'Nyang': 100, 'Food': 50, 'FamePoint': 7, 'RaidTicket': 1, 'TimePoint': 3,
			'rsc': [ 5, 5, 5, 5 ], 'rsc_raw': [ 1, 2, 3, 4 ], 'TidCounts': [ { 'tid': 'IM001', 'count': 7 }, { 'tid': 'IU001', 'count': 4 } ] }" );
		// Each key matches the holdings from the first reply: rsc the refined 5s, rsc_raw the raw
		// 1 to 4, and TidCounts IM001 7 and IU001 4.
		Assert.True( hv.CheckRequirePriceAttach( new CASvr_Attach( held ) ) );
		// A null attach asks for nothing and passes.
		Assert.True( hv.CheckRequirePriceAttach( null ) );

		// Each key is one higher than held in exactly one place: for the arrays only the last
		// slot, and for TidCounts only IU001. A shortfall in a later slot or in the second tid
		// must therefore still fail.
		JObject more = Json( @"{ 'Sphere': 51, 'Nyang': 101, 'Food': 51, 'FamePoint': 8, 'RaidTicket': 2, 'TimePoint': 4,
			'rsc': [ 5, 5, 5, 6 ], 'rsc_raw': [ 1, 2, 3, 5 ], 'TidCounts': [ { 'tid': 'IM001', 'count': 7 }, { 'tid': 'IU001', 'count': 5 } ] }" );
		// Copies held and swaps in one key of more at a time, so each failure comes from a single
		// price type; the key name becomes the assert message.
		foreach( JProperty p in more.Properties() )
		{
			JObject one = (JObject)held.DeepClone();
			one[p.Name] = p.Value.DeepClone();
			Assert.False( hv.CheckRequirePriceAttach( new CASvr_Attach( one ) ), p.Name );
		}
	}

	[Fact]
	public void OwnCountsForHigherLevelBuildingAndQuestClearedTwice()
	{
		CAHaven hv = RulesHaven();
		// A modify with a new id adds building 24, a level 2 builder.
		CAPlay.user.ParseServerData( Json( @"{ 'JO_DATA_HAVEN': { 'Id': 10 },
			'JA_DATA_BUILD_MODIFY': [ { 'Id': 24, 'Tid': 'BDBLD2' } ],
			'JA_DATA_QUEST_CLEAR_REFRESH': [ { 'Tid': 'QU001', 'count_clear': 2 } ] }" ) );

		// Builders 21, 22 (level 1) and 24 (level 2): a level 2 one meets level 1 and 2, not 3.
		Assert.True( hv.HasOwn( "BDBLD1" ) );
		// A higher-level building counts for the lower tid, so 21, 22 and 24 all count for BDBLD1.
		Assert.Equal( 3, hv.GetOwnCount( "BDBLD1" ) );
		Assert.True( hv.HasOwn( "BDBLD2" ) );
		Assert.Equal( 1, hv.GetOwnCount( "BDBLD2" ) );
		Assert.False( hv.HasOwn( "BDBLD3" ) );
		Assert.Equal( 0, hv.GetOwnCount( "BDBLD3" ) );
		// All three are free; only 24 is of level 2 or more.
		Assert.Equal( new long[] { 24 }, hv.GetBuildsFree( BUILD_TGROUP.BUILDER, 2 ).Select( b => b.Id ) );

		Assert.True( hv.HasOwn( "QU001" ) );
		Assert.Equal( 2, hv.GetOwnCount( "QU001" ) );
		Assert.Equal( 2, CAPlay.GetQuestClearCount( "QU001" ) );
		// CheckCondition holds when the own count reaches the number: 2 of 2 passes, 3 does not.
		Assert.True( hv.CheckCondition( "QU001", 2 ) );
		Assert.False( hv.CheckCondition( "QU001", 3 ) );
		Assert.False( hv.HasOwn( "QU002" ) );
		Assert.Equal( 0, hv.GetOwnCount( "QU002" ) );
	}

	[Fact]
	public void CheckBuildDeleteableKeepsTheLastBuilder()
	{
		CAHaven hv = RulesHaven();
		// Adds building 25, a storage of Tgroup NONE.
		CAPlay.user.ParseServerData( Json( "{ 'JO_DATA_HAVEN': { 'Id': 10 }, 'JA_DATA_BUILD_MODIFY': [ { 'Id': 25, 'Tid': 'BDSTO1' } ] }" ) );
		// With two builders present, either one may be deleted.
		Assert.True( hv.CheckBuildDeleteable( hv.GetBuilding( 21 ) ) );
		Assert.True( hv.CheckBuildDeleteable( hv.GetBuilding( 22 ) ) );
		Assert.False( hv.CheckBuildDeleteable( hv.GetBuilding( 20 ) ) );	// the main hall
		Assert.False( hv.CheckBuildDeleteable( hv.GetBuilding( 23 ) ) );	// the only hospital
		Assert.True( hv.CheckBuildDeleteable( hv.GetBuilding( 25 ) ) );

		// After 22 is deleted, 21 is the last builder and cannot be deleted.
		CAPlay.user.ParseServerData( Json( "{ 'JO_DATA_HAVEN': { 'Id': 10 }, 'JA_DATA_BUILD_MODIFY': [ { 'Id': 22, 'IsDeleted': true } ] }" ) );
		Assert.False( hv.CheckBuildDeleteable( hv.GetBuilding( 21 ) ) );
		// A null building is not deletable.
		Assert.False( hv.CheckBuildDeleteable( null ) );
	}
}
