namespace Zenbenia
{
	public static class GEnum
	{
		/// <summary>
		/// The member's name, e.g. PACKET_CODE.ACQUISITIONED_REWARD gives "ACQUISITIONED_REWARD".
		/// </summary>
		public static string EnumToString( this System.Enum e )
		{
			return e.ToString();
		}
	}
}
