namespace CA
{
	/// <summary>
	/// Conversions between the client's types and the codes the server uses.
	/// </summary>
	public static class CAG
	{
		/// <summary>The server's injury code: 0 none, 1 light, 2 heavy.</summary>
		public static byte InjuryToEnum( CAUO_Agent.INJURY injury )
		{
			switch ( injury )
			{
				case CAUO_Agent.INJURY.light:	return 1;
				case CAUO_Agent.INJURY.heavy:	return 2;
				default:						return 0;
			}
		}
	}
}
