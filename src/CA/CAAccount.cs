namespace CA
{
	/// <summary>
	/// The signed-in account. The sign-in fills it (it is not rebuilt here: the start sets it);
	/// CANet reads it for the request headers and the body key.
	/// </summary>
	public static class CAAccount
	{
		public static string	UID			= string.Empty;
		public static string	accessToken	= string.Empty;
		public static long		userId		= 0;
		public static bool		isLogin		= false;
	}
}
