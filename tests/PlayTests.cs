/*
 * Checks CAPlay, the static game controller: its start from the registered prefab, the prepared
 * act and its start event, the reward queue, camera toggling, Android back-key routing through
 * IBackButton handlers, and parsing and tracking of server time. Most tests begin with
 * GameKit.Boot so that CAPlay.instance exists; the startup theory instead resets StandIn and calls
 * InitClass itself. Server times are hex seconds counted from year 1.
 */
using System;
using System.Collections.Generic;
using CA;
using CA.ServerData;
using CA.UI;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Zenbenia.Unity;

// Game controller, back button, server time.
public class PlayTests
{
	/// <summary>
	/// Counts back presses so a test can see which handler received one.
	/// </summary>
	class BackPop : GMonoBehaviour, IBackButton
	{
		public int pressed;
		public void OnBackButton() { pressed++; }
	}

	/// <summary>
	/// Order of registration matters, because the most recently registered handler gets the press.
	/// </summary>
	static BackPop NewBackPop()
	{
		var pop = new GameObject( "BackPop" ).AddComponent<BackPop>();
		CAPlay.RegistIBackButton( pop );
		return pop;
	}

	static void PressBack()
	{
		// Releasing Escape and then stepping one frame makes CAPlay handle a back press.
		StandIn.ReleaseKey( KeyCode.Escape );
		StandIn.Step();
	}

	/// <summary>
	/// A 1920x1080 screen drops screen_mask, while a taller 1920x1200 screen keeps it.
	/// </summary>
	[Theory]
	[InlineData( 1920, 1080, false )]
	[InlineData( 1920, 1200, true )]
	public void GameControllerStartsFromItsPrefabWithItsServices( int w, int h, bool maskKept )
	{
		StandIn.Reset();
		StandIn.SetScreen( w, h );
		GameKit.RegisterPrefabs();
		CAPlay.InitClass();
		CAPlay first = CAPlay.instance;
		Assert.NotNull( first );
		Assert.NotNull( CAPlay.net );
		Assert.NotNull( CAPlay.rsc );
		Assert.NotNull( CAPlay.svr_status );
		Assert.NotNull( CAPlay.fms );
		Assert.Equal( CAPath.data_path, CAPlay.snd.defaultPath );
		Assert.Same( first.root.transform, CAPlay.trans );
		Assert.Equal( maskKept, first.screen_mask != null );

		// A second InitClass and a second CAPlay component leave the first one alone.
		CAPlay.InitClass();
		var other = new GameObject( "other" );
		CAPlay second = other.AddComponent<CAPlay>();
		// The duplicate CAPlay component compares equal to null while its GameObject remains, so
		// only the first controller stays.
		Assert.True( second == null );
		Assert.True( other != null );
		Assert.Same( first, CAPlay.instance );
		Assert.Single( first.GetComponentsInChildren<CA.App.CAResource>() );
	}

	[Fact]
	public void PreparedActRaisesActStart_RewardsQueueInOrder_CamerasToggle()
	{
		GameKit.Boot();
		var seen = new List<string>();
		// Setting preparedAct raises EVENT_ACT_START at once, with preparedActTID already set.
		CAPlay.instance.addEventListener( CAPlay.EVENT_ACT_START, ( e ) => { seen.Add( CAPlay.preparedActTID ); } );
		CAPlay.preparedAct = CASD_ActEnter.Get( JObject.Parse( "{'ACT_ENTER':{'ActType':'quest','ActId':7,'Tid':'QU0001'}}" ), CASD_ActEnter.ACT_TYPE.quest );
		Assert.Equal( new[] { "QU0001" }, seen );
		Assert.Equal( 7, CAPlay.preparedActID );
		Assert.Equal( CASD_ActEnter.ACT_TYPE.quest, CAPlay.lastActType );
		// Clearing preparedAct resets the id and TID but keeps lastActType, and it raises no
		// event.
		CAPlay.preparedAct = null;
		Assert.Equal( 0, CAPlay.preparedActID );
		Assert.Null( CAPlay.preparedActTID );
		Assert.Equal( CASD_ActEnter.ACT_TYPE.quest, CAPlay.lastActType );
		Assert.Single( seen );

		var a = new CASD_ActResult( JObject.Parse( "{'Nyang':1}" ) );
		var b = new CASD_ActResult( JObject.Parse( "{'Nyang':2}" ) );
		CAPlay.AddReservedReward( a );
		// A null reward is not queued; rewards come back first in, first out, then null.
		CAPlay.AddReservedReward( null );
		CAPlay.AddReservedReward( b );
		Assert.Same( a, CAPlay.GetNextReward() );
		Assert.Same( b, CAPlay.GetNextReward() );
		Assert.Null( CAPlay.GetNextReward() );

		GameObject cam = Assert.Single( CAPlay.instance.GetComponentsInChildren<Camera>() ).gameObject;
		CAPlay.ToggleCamera( false );
		Assert.False( cam.activeSelf );
		CAPlay.ToggleCamera( true );
		Assert.True( cam.activeSelf );
	}

	[Fact]
	public void BackKeyGoesToTheNewestHandlerElseOneQuitConfirm()
	{
		GameKit.Boot();
		StandIn.SetPlatform( RuntimePlatform.Android );
		BackPop older = NewBackPop();
		BackPop newer = NewBackPop();
		// Registering older again does not move it ahead of newer.
		CAPlay.RegistIBackButton( older );
		PressBack();
		Assert.Equal( 1, newer.pressed );
		Assert.Equal( 0, older.pressed );

		// Disposed handlers are skipped.
		newer.Dispose();
		PressBack();
		Assert.Equal( 1, older.pressed );

		// Not on Android: nothing.
		StandIn.SetPlatform( RuntimePlatform.WindowsPlayer );
		PressBack();
		Assert.Equal( 1, older.pressed );

		// With none left, one quit confirm opens; a second press replaces it.
		StandIn.SetPlatform( RuntimePlatform.Android );
		older.Dispose();
		PressBack();
		PopBasic[] pops = CAPlay.trans.GetComponentsInChildren<PopBasic>();
		Assert.Single( pops );
		PopBasic first = pops[0];
		Assert.True( first.isConfirm );
		PressBack();
		pops = CAPlay.trans.GetComponentsInChildren<PopBasic>();
		Assert.Single( pops );
		Assert.NotSame( first, pops[0] );
		Assert.True( first.isDisposed );

		// Yes quits the application.
		pops[0].OnYes();
		Assert.True( StandIn.quitRequested );
	}

	[Fact]
	public void ServerTimeFollowsTheServer()
	{
		// 0x10 seconds after year 1; a bad string reads as 0.
		Assert.Equal( new DateTime( 160000000L, DateTimeKind.Utc ), CAPlay.ParseServerTime( "10" ) );
		Assert.Equal( DateTime.MinValue, CAPlay.ParseServerTime( "zz" ) );

		DateTime t = new DateTime( 2025, 1, 1, 0, 0, 0, DateTimeKind.Utc );
		Assert.Equal( t, CAPlay.ParseServerTime( "edf067c80" ) );
		// SetServerTime anchors the clock, so server_time keeps advancing from t.
		CAPlay.SetServerTime( t );
		Assert.InRange( ( CAPlay.server_time - t ).TotalSeconds, 0, 5 );
		Assert.InRange( CAPlay.server_tick - t.Ticks, 0, 5 * TimeSpan.TicksPerSecond );

		// Partial seconds round up; past times clamp to 0.
		Assert.Equal( 11, CAPlay.GetRemainSecServerTime( CAPlay.server_time.AddSeconds( 10.2 ) ) );
		Assert.Equal( 0, CAPlay.GetRemainSecServerTime( t.AddSeconds( -30 ) ) );
	}

	[Fact]
	public void SetDateTimeSetOnNullChangedAndMissing()
	{
		bool isNull = false;
		DateTime dt = DateTime.MinValue;
		var jo = JObject.Parse( "{'Dt':'10','None':null}" );
		// Returns true only when the stored state changes; an unchanged value or a missing key
		// returns false.
		Assert.True( CAPlay.SetDateTimeSet( ref isNull, ref dt, jo, "Dt" ) );
		Assert.Equal( CAPlay.ParseServerTime( "10" ), dt );
		Assert.False( CAPlay.SetDateTimeSet( ref isNull, ref dt, jo, "Dt" ) );
		Assert.False( CAPlay.SetDateTimeSet( ref isNull, ref dt, jo, "Missing" ) );
		Assert.False( isNull );
		// A null remote value flips the state and keeps the time.
		Assert.True( CAPlay.SetDateTimeSet( ref isNull, ref dt, jo, "None" ) );
		Assert.True( isNull );
		Assert.Equal( CAPlay.ParseServerTime( "10" ), dt );

		bool has = false;
		// A null value sets has to false.
		CAPlay.ParseServerTime( ref has, ref dt, jo, "None" );
		Assert.False( has );
		// With dt already holding that time, this overload returns false.
		Assert.True( CAPlay.ParseServerTime( ref dt, jo, "Dt" ) == false );
	}
}
