using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using CaGameLib;

namespace CA
{
	/// <summary>
	/// An act the user's ships are out on (quest, hunting, dispatch, ...), held by CAUser. Row:
	/// {Id, IsDeleted, ActType, Id_Haven, Tid, ShipIds: [], AgentIds: [], StartDt, EndDt}.
	/// </summary>
	public class CAOP_Acting
	{
		public long Id;
		public long Id_Haven;
		public CONSTANT.ACT_TYPE ActType;
		/// <summary>
		/// What the act is about (a quest tid, ...).
		/// </summary>
		public string Tid;
		public List<long> ShipIds = new List<long>();
		public List<long> AgentIds = new List<long>();
		public DateTime StartDt;
		public DateTime EndDt;

		public void SetFromServerJS(JToken jt)
		{
			CAServerJS.Read(ref Id, jt, "Id");
			CAServerJS.Read(ref Id_Haven, jt, "Id_Haven");
			CAServerJS.ReadEnum(ref ActType, jt, "ActType");
			CAServerJS.Read(ref Tid, jt, "Tid");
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
		/// An agent takes part when the act names it, or names the ship it is aboard.
		/// </summary>
		public bool Involves(CAUO_Agent ag)
		{
			if(ag == null) return false;
			return AgentIds.Contains(ag.Id) || (ag.ShipId > 0 && ShipIds.Contains(ag.ShipId));
		}
	}
}
