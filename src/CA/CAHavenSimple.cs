using Newtonsoft.Json.Linq;
using Zenbenia.Json;

namespace CA
{
	/// <summary>
	/// The summary of a haven, as the JO_DATA_HAVEN block gives it: {Id, Name, Size, tier,
	/// Shield, UserId, UserAgentTid}. Every member is optional; a missing one keeps its value.
	/// </summary>
	public class CAHavenSimple
	{
		protected long _Id;
		protected string _UserAgentTid;

		public string Name;
		/// <summary>
		/// The haven is Size x Size floors.
		/// </summary>
		public int Size;
		public int tier;
		public bool Shield;
		/// <summary>
		/// The owner's user id.
		/// </summary>
		public long UserId;

		public CAHavenSimple()
		{
		}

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
			if(jo == null) return;
			long l_Id = 0;
			// An Id of zero or below never replaces the one the haven was made with.
			if(CAServerJS.Read(ref l_Id, jo, "Id") && l_Id > 0) _Id = l_Id;
			CAServerJS.Read(ref Name, jo, "Name");
			CAServerJS.Read(ref Size, jo, "Size");
			CAServerJS.Read(ref tier, jo, "tier");
			CAServerJS.Read(ref Shield, jo, "Shield");
			CAServerJS.Read(ref UserId, jo, "UserId");
			CAServerJS.Read(ref _UserAgentTid, jo, "UserAgentTid");
		}

		public virtual void Dispose()
		{
			Name = null;
			_UserAgentTid = null;
		}
	}
}
