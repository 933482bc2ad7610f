namespace CA.ServerData
{
	/// <summary>
	/// The game's talk scripts. A menu's tutorial talk is the script named by the app setting
	/// "TidScriptMenu_&lt;menu&gt;" (none when the setting is empty).
	/// </summary>
	public class CASD_Script
	{
		public enum MENU
		{
			quest,
			quest_ship,
		}

		public static string GetMenuScriptTid( MENU menu )
		{
			return CAPlayConst.Get( "TidScriptMenu_" + menu.ToString() );
		}
	}
}
