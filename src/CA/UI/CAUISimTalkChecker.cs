using UnityEngine;
using CA.ServerData;
using CA.UI.Talk;

namespace CA.UI
{
	/// <summary>
	/// Plays a menu's tutorial talk the first time the player opens the menu. Whether a talk was
	/// read is kept in the prefs ("ScriptRead_&lt;tid&gt;") and sent to the server; a menu without a talk plays nothing.
	/// </summary>
	public static class CAUISimTalkChecker
	{
		const string PREF_READ = "ScriptRead_";

		public static void New( CASD_Script.MENU menu, object arg )
		{
			// arg: every caller passes null and nothing tells its meaning; it is accepted and ignored.
			string tid = CASD_Script.GetMenuScriptTid( menu );
			if ( string.IsNullOrEmpty( tid ) || PlayerPrefs.GetString( PREF_READ + tid, string.Empty ) == "1" )
				return;
			PlayerPrefs.SetString( PREF_READ + tid, "1" );
			CAPlay.net.Req_User_ScriptRead( tid );
			CATalk.New( tid, false );
		}
	}
}
