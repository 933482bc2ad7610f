using System;
using Newtonsoft.Json.Linq;
using CaGameLib;

namespace CA
{
	/// <summary>
	/// A work a building of a haven runs: a building, a ship or an item made or upgraded, an
	/// agent cured or a cocoon released. Row: {Id, IsDeleted, WorkerType, WorkType, WorkerId,
	/// TargetId, TargetTid, StartDt, EndDt}; the types come as numbers or names.
	/// </summary>
	public class CAOP_Work
	{
		/// <summary>
		/// The work in one word, from WorkerType and WorkType.
		/// </summary>
		public enum TYPE
		{
			none,
			cure,
			cocoon,
			build_new,
			build_upgrade,
			ship_new,
			ship_upgrade,
			forge_new,
			forge_upgrade,
			workshop,
		}

		public long Id;
		public long Id_Haven { get; private set; }
		public CONSTANT.WORKER_TYPE WorkerType;
		public CONSTANT.WORK_TYPE WorkType;
		/// <summary>
		/// The building running it.
		/// </summary>
		public long WorkerId;
		/// <summary>
		/// What it works on: the object upgraded, cured or released (0 for a new one), and the
		/// tid it makes or works on.
		/// </summary>
		public long TargetId;
		public string TargetTid;
		public DateTime StartDt;
		public DateTime EndDt;

		/// <summary>
		/// Set by CAHaven.OnCompleteParseServerData: the work does not advance (its building is
		/// destroyed, or the haven has no food).
		/// </summary>
		public bool isStop { get; set; }

		public CAOP_Work()
		{
		}

		public void SetIdHaven(long l_Id_Haven)
		{
			Id_Haven = l_Id_Haven;
		}

		/// <summary>
		/// Merges one row; missing members keep their value.
		/// </summary>
		public void SetFromServerJS(JObject jo)
		{
			CAServerJS.Read(ref Id, jo, "Id");
			CAServerJS.ReadEnum(ref WorkerType, jo, "WorkerType");
			CAServerJS.ReadEnum(ref WorkType, jo, "WorkType");
			CAServerJS.Read(ref WorkerId, jo, "WorkerId");
			CAServerJS.Read(ref TargetId, jo, "TargetId");
			CAServerJS.Read(ref TargetTid, jo, "TargetTid");
			CAServerJS.Read(ref StartDt, jo, "StartDt");
			CAServerJS.Read(ref EndDt, jo, "EndDt");
		}

		public bool isAgentMedical
		{
			get { return WorkerType == CONSTANT.WORKER_TYPE.AGENT_MEDICAL; }
		}

		/// <summary>
		/// The end time has come (by server time); a work whose row never gave EndDt counts as
		/// complete.
		/// </summary>
		public bool isComplete
		{
			get { return EndDt <= CAPlay.server_time; }
		}

		public TYPE type_simple
		{
			get
			{
				bool bUpgrade = WorkType == CONSTANT.WORK_TYPE.UPGRADE;
				switch(WorkerType)
				{
				case CONSTANT.WORKER_TYPE.AGENT_MEDICAL:
					if(WorkType == CONSTANT.WORK_TYPE.CURE_2) return TYPE.cocoon;
					if(WorkType == CONSTANT.WORK_TYPE.CURE) return TYPE.cure;
					break;
				case CONSTANT.WORKER_TYPE.BUILDER:	return bUpgrade ? TYPE.build_upgrade : TYPE.build_new;
				case CONSTANT.WORKER_TYPE.DOCK:		return bUpgrade ? TYPE.ship_upgrade : TYPE.ship_new;
				case CONSTANT.WORKER_TYPE.FORGE:	return bUpgrade ? TYPE.forge_upgrade : TYPE.forge_new;
				case CONSTANT.WORKER_TYPE.WORKSHOP:	return TYPE.workshop;
				}
				return TYPE.none;
			}
		}
	}
}
