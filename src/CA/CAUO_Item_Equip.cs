using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zenbenia.Unity;

namespace CA
{
	/// <summary>
	/// A piece of equipment. Row: {Id, Tid, IsDeleted, AgentId, AgentSlotNo, Score}.
	/// </summary>
	public class CAUO_Item_Equip : CAUO_Item
	{
		/// <summary>
		/// The agent wearing it (0 for none) and its slot, 1 to CAUO_Agent.SLOT_ITEM_MAX.
		/// </summary>
		public long AgentId;
		public int AgentSlotNo;
		/// <summary>
		/// The battle power it adds to the agent wearing it.
		/// </summary>
		public long Score;

		public CACFG_Item_Equip config
		{
			get { return (CACFG_Item_Equip)config_row; }
		}

		public override void SetFromServerJS(JToken jt, List<GEvent> evt_record)
		{
			base.SetFromServerJS(jt, evt_record);
			CAServerJS.Read(ref AgentId, jt, "AgentId");
			CAServerJS.Read(ref AgentSlotNo, jt, "AgentSlotNo");
			CAServerJS.Read(ref Score, jt, "Score");
		}

		/// <summary>
		/// Worn equipment cannot be spent on another one's enhancement.
		/// </summary>
		public bool CanEnhance
		{
			get { return AgentId <= 0; }
		}
	}
}
