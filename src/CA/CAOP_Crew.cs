using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CA
{
	/// <summary>
	/// An operation of the user that takes ships and agents out of their haven: an act or a
	/// transport. Row: {Id, IsDeleted, ShipIds: [], AgentIds: []}.
	/// </summary>
	public abstract class CAOP_Crew
	{
		public long Id;
		public List<long> ShipIds = new List<long>();
		public List<long> AgentIds = new List<long>();

		public virtual void SetFromServerJS(JToken jt)
		{
			CAServerJS.Read(ref Id, jt, "Id");
			CAServerJS.Read(ref ShipIds, jt, "ShipIds");
			CAServerJS.Read(ref AgentIds, jt, "AgentIds");
		}

		public bool Involves(CAUO_Ship sh)
		{
			return sh != null && ShipIds.Contains(sh.Id);
		}

		/// <summary>
		/// An agent takes part when the row names it, or names the ship it is aboard.
		/// </summary>
		public bool Involves(CAUO_Agent ag)
		{
			if(ag == null) return false;
			return AgentIds.Contains(ag.Id) || (ag.ShipId > 0 && ShipIds.Contains(ag.ShipId));
		}
	}
}
