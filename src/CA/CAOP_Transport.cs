using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CA
{
	/// <summary>
	/// Ships and agents on their way from one haven of the user to another, held by CAUser. Row:
	/// {Id, IsDeleted, Id_Haven, Id_Haven_To, ShipIds: [], AgentIds: [], StartDt, EndDt}.
	/// </summary>
	public class CAOP_Transport
	{
		public long Id;
		/// <summary>
		/// The haven it leaves and the one it goes to.
		/// </summary>
		public long Id_Haven;
		public long Id_Haven_To;
		public List<long> ShipIds = new List<long>();
		public List<long> AgentIds = new List<long>();
		public DateTime StartDt;
		public DateTime EndDt;

		public void SetFromServerJS(JToken jt)
		{
			CAServerJS.Read(ref Id, jt, "Id");
			CAServerJS.Read(ref Id_Haven, jt, "Id_Haven");
			CAServerJS.Read(ref Id_Haven_To, jt, "Id_Haven_To");
			CAServerJS.Read(ref ShipIds, jt, "ShipIds");
			CAServerJS.Read(ref AgentIds, jt, "AgentIds");
			CAServerJS.Read(ref StartDt, jt, "StartDt");
			CAServerJS.Read(ref EndDt, jt, "EndDt");
		}

		public bool Involves(CAUO_Ship sh)
		{
			return sh != null && ShipIds.Contains(sh.Id);
		}

		/// <summary>
		/// An agent travels when the transport names it, or names the ship it is aboard.
		/// </summary>
		public bool Involves(CAUO_Agent ag)
		{
			if(ag == null) return false;
			return AgentIds.Contains(ag.Id) || (ag.ShipId > 0 && ShipIds.Contains(ag.ShipId));
		}
	}
}
