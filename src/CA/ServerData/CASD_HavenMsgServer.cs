using System;
using Newtonsoft.Json.Linq;
using CA.UI;

namespace CA.ServerData
{
	/// <summary>
	/// A notice the server sends for a haven. Element of JA_DATA_USER_MSG: {msgType (number or
	/// name), Title, Text, Dt}.
	/// </summary>
	public class CASD_HavenMsgServer
	{
		public CAUISimNotify.MsgType msgType;
		public string Title;
		public string Text;
		public DateTime Dt;

		public CASD_HavenMsgServer(JToken jt)
		{
			CAServerJS.Read(ref msgType, jt, "msgType");
			CAServerJS.Read(ref Title, jt, "Title");
			CAServerJS.Read(ref Text, jt, "Text");
			CAServerJS.Read(ref Dt, jt, "Dt");
		}
	}
}
