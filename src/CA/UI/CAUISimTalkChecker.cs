using UnityEngine;
using Zenbenia.Unity;
using CA.ServerData;
using CA.UI.Talk;

namespace CA.UI
{
	/// <summary>
	/// Plays a menu's tutorial talk the first time the player opens the menu. Whether a talk was
	/// read is kept in the prefs ("ScriptRead_&lt;tid&gt;"); a menu without a talk plays nothing.
	/// </summary>
	public static class CAUISimTalkChecker
	{
		const string PREF_READ = "ScriptRead_";

		/// <summary>
		/// The talk when one starts (it is then marked read), else null. onEnd runs when the talk
		/// ends, or at once when none plays.
		/// </summary>
		public static CATalk New( CASD_Script.MENU menu, System.Action onEnd )
		{
			string tid = CASD_Script.GetMenuScriptTid( menu );
			if ( string.IsNullOrEmpty( tid ) || IsRead( tid ) )
			{
				if ( onEnd != null )
					onEnd();
				return null;
			}

			PlayerPrefs.SetString( PREF_READ + tid, "1" );
			CATalk talk = CATalk.New( tid, false );
			if ( onEnd != null )
				talk.addEventListener( GEvent.EVENT_DISPOSE, ( e ) => { onEnd(); } );
			return talk;
		}

		public static bool IsRead( string tid )
		{
			return PlayerPrefs.GetString( PREF_READ + tid, string.Empty ) == "1";
		}
	}
}
