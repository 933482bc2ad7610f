namespace CA
{
	/// <summary>
	/// Settings of the app that the start gives: the server's address (no address is written in the
	/// code) and the data versions user/info reports.
	/// </summary>
	public static class CAApp
	{
		public static string	url				= string.Empty;
		public static int		VER_CLIENT_DATA	= 0;
		public static int		VER_SERVER		= 0;
	}
}
