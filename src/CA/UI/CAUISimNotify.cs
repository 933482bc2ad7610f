namespace CA.UI
{
	/// <summary>
	/// The haven's notice strip. Only its message kinds are part of the game so far.
	/// </summary>
	public class CAUISimNotify
	{
		public enum MsgType
		{
			WARNING_SHIELD_STATUS_OFF,
		}
	}
}
