using System;
using System.Reflection;
using CA;
using UnityEngine;
using Xunit;

// What the tests do in the engine's place for the game: the CAPlay prefab as the asset holds it,
// the game started from it, frames stepped until something is done.
static class GameKit
{
	public static void RegisterCAPlay()
	{
		StandIn.RegisterPrefab( CAPlay.PREFAB, () =>
		{
			var go = new GameObject( "CAPlay" );
			go.SetActive( false );
			var play = go.AddComponent<CAPlay>();
			var ui = new GameObject( "UIRoot" );
			ui.transform.SetParent( go.transform, false );
			play.root = ui.AddComponent<UIRoot>();
			play.screen_mask = new GameObject( "screen_mask" );
			play.screen_mask.transform.SetParent( go.transform, false );
			return go;
		} );
		// Back-button handlers are kept in a static list for the process; a test starts with none.
		var list = (System.Collections.IList)typeof( CAPlay ).GetField( "_list_back_button", BindingFlags.NonPublic | BindingFlags.Static ).GetValue( null );
		list.Clear();
	}

	public static void Boot()
	{
		StandIn.Reset();
		RegisterCAPlay();
		CAPlay.InitClass();
	}

	public static void StepUntil( Func<bool> cond, int maxFrames = 3000 )
	{
		for( int i = 0; i < maxFrames && !cond(); i++ )
		{
			StandIn.Step();
			System.Threading.Thread.Sleep( 2 );
		}
		Assert.True( cond(), "not done in time" );
	}
}
