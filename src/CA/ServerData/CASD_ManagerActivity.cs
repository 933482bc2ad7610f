using System;
using Newtonsoft.Json.Linq;

namespace CA.ServerData
{
	/// <summary>
	/// What a managing agent did for its building. Element of JA_DATA_MANAGER_ACTIVITY_LIST:
	/// {AgentId, BuildingId, Tid, Dt}.
	/// </summary>
	public class CASD_ManagerActivity
	{
		public long AgentId;
		public long BuildingId;
		public string Tid;
		public DateTime Dt;

		public CASD_ManagerActivity(JToken jt)
		{
			CAServerJS.Read(ref AgentId, jt, "AgentId");
			CAServerJS.Read(ref BuildingId, jt, "BuildingId");
			CAServerJS.Read(ref Tid, jt, "Tid");
			CAServerJS.Read(ref Dt, jt, "Dt");
		}
	}
}
