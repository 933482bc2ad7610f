using Newtonsoft.Json.Linq;

namespace CA
{
	/// <summary>
	/// The summary of a haven, as the JO_DATA_HAVEN block gives it: {Id, Size, tier, Shield,
	/// UserAgentTid}. Every member is optional; a missing one keeps its value.
	/// </summary>
	public class CAHavenSimple
	{
		protected long _Id;
		protected string _UserAgentTid;

		/// <summary>
		/// The haven is Size x Size floors.
		/// </summary>
		public int Size;
		public int tier;
		public bool Shield;

		public long Id
		{
			get { return _Id; }
		}

		/// <summary>
		/// The owner's representative agent.
		/// </summary>
		public virtual string UserAgentTid
		{
			get { return _UserAgentTid; }
		}

		public void Parse(JObject jo)
		{
			long l_Id = 0;
			// An Id of zero or below never replaces the one the haven was made with.
			if(CAServerJS.Read(ref l_Id, jo, "Id") && l_Id > 0) _Id = l_Id;
			CAServerJS.Read(ref Size, jo, "Size");
			CAServerJS.Read(ref tier, jo, "tier");
			CAServerJS.Read(ref Shield, jo, "Shield");
			CAServerJS.Read(ref _UserAgentTid, jo, "UserAgentTid");
		}

		public virtual void Dispose()
		{
			_UserAgentTid = null;
		}
	}
}
