using CA.UI;

namespace CA.ServerData
{
	/// <summary>
	/// A notice the client makes itself for a haven (the shield warning).
	/// </summary>
	public class CASD_HavenMsgClient
	{
		public CAUISimNotify.MsgType msgType;
		public string Title;
		public string Text;
	}
}
