namespace CA.Act
{
	public static class ACSetting
	{
		/// <summary>
		/// True while the act is a fight between players.
		/// </summary>
		public static bool isPVP;
	}
}
