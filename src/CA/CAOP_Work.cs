using System;
using Newtonsoft.Json.Linq;
using CaGameLib;

namespace CA
{
	/// <summary>
	/// A work a building of a haven runs: a building, a ship or an item made or upgraded, an
	/// agent cured or a cocoon released. Row: {Id, IsDeleted, WorkerType, WorkType, WorkerId,
	/// TargetId, TargetTid, EndDt}; the types come as numbers or names.
	/// </summary>
	public class CAOP_Work
	{
		/// <summary>
		/// The kinds of work the haven tells apart, from WorkerType and WorkType.
		/// </summary>
		public enum TYPE
		{
			none,
			cocoon,
			build_new,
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
		public DateTime EndDt;

		/// <summary>
		/// Set by CAHaven.OnCompleteParseServerData: the work does not advance (its building is
		/// destroyed, or the haven has no food).
		/// </summary>
		public bool isStop { get; set; }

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
			CAServerJS.Read(ref WorkerType, jo, "WorkerType");
			CAServerJS.Read(ref WorkType, jo, "WorkType");
			CAServerJS.Read(ref WorkerId, jo, "WorkerId");
			CAServerJS.Read(ref TargetId, jo, "TargetId");
			CAServerJS.Read(ref TargetTid, jo, "TargetTid");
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
				if(WorkerType == CONSTANT.WORKER_TYPE.AGENT_MEDICAL && WorkType == CONSTANT.WORK_TYPE.CURE_2) return TYPE.cocoon;
				if(WorkerType == CONSTANT.WORKER_TYPE.BUILDER && WorkType != CONSTANT.WORK_TYPE.UPGRADE) return TYPE.build_new;
				return TYPE.none;
			}
		}
	}
}
