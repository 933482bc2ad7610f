using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CA;
using CA.UI;
using UnityEngine;
using Xunit;

// What the tests do in the engine's place for the game: the prefabs registered, the game started
// from its CAPlay prefab, frames stepped until something is done.
static class GameKit
{
	public static void RegisterPrefabs()
	{
		CAPrefabs.RegisterAll();
		// Back-button handlers are kept in a static list for the process; a test starts with none.
		var list = (System.Collections.IList)typeof( CAPlay ).GetField( "_list_back_button", BindingFlags.NonPublic | BindingFlags.Static ).GetValue( null );
		list.Clear();
	}

	public static void Boot()
	{
		StandIn.Reset();
		RegisterPrefabs();
		CAPlay.InitClass();
	}

	// The message windows open under the UI root.
	public static List<PopBasic> OpenPops()
	{
		return CAPlay.trans.GetComponentsInChildren<PopBasic>().Where( p => !p.isDisposed ).ToList();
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
