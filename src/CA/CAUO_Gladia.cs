using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zenbenia.Unity;

namespace CA
{
	/// <summary>
	/// A gladia of a haven, worn by an agent. Row: {Id, Tid, IsDeleted, AgentId, AgentSlotNo}.
	/// </summary>
	public class CAUO_Gladia : CAUO_InHaven
	{
		/// <summary>
		/// The agent wearing it (0 for none) and its slot, 1 to CAUO_Agent.SLOT_ITEM_MAX.
		/// </summary>
		public long AgentId;
		public int AgentSlotNo;

		public static CAUO_Gladia New(string tid)
		{
			return New(new CAUO_Gladia(), tid);
		}

		protected override bool SetConfig(string tid)
		{
			return CACFG.GetConfig(tid, CACFG.Type.gladia) != null;
		}

		public override void SetFromServerJS(JToken jt, List<GEvent> evt_record)
		{
			base.SetFromServerJS(jt, evt_record);
			CAServerJS.Read(ref AgentId, jt, "AgentId");
			CAServerJS.Read(ref AgentSlotNo, jt, "AgentSlotNo");
		}
	}
}
