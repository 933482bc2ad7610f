using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zenbenia.Unity;

namespace CA
{
	/// <summary>
	/// A stack of items, in a haven or account-wide (CAUser.items_user, for IsUser items). Row:
	/// {Id, Tid, IsDeleted, item_count}. Equipment is a CAUO_Item_Equip.
	/// </summary>
	public class CAUO_Item : CAUO_InHaven
	{
		/// <summary>
		/// The config row: a CACFG_Item for the item tables, the gladia row for a gladia entry.
		/// </summary>
		public CACFG_Row config_row;
		public int item_count = 1;

		/// <summary>
		/// Makes the item of a tid: a CAUO_Item_Equip for an equipment tid, a CAUO_Item for the
		/// other item tables and for gladias, null for anything else or an unknown tid.
		/// </summary>
		public static CAUO_Item NewWith(string tid)
		{
			return New(GetItemConfig(tid) is CACFG_Item_Equip ? new CAUO_Item_Equip() : new CAUO_Item(), tid);
		}

		private static CACFG_Row GetItemConfig(string tid)
		{
			CACFG.Type type = CACFG.GetTypeFromTID(tid);
			switch(type)
			{
			case CACFG.Type.item_canon:
			case CACFG.Type.item_equip:
			case CACFG.Type.item_material:
			case CACFG.Type.item_use:
			case CACFG.Type.gladia:
				return CACFG.GetConfig(tid, type);
			}
			return null;
		}

		/// <summary>
		/// An item keeps its class: an equipment only takes another equipment row, and the
		/// others any item row that is not equipment.
		/// </summary>
		protected override bool SetConfig(string tid)
		{
			CACFG_Row cfg = GetItemConfig(tid);
			if(cfg == null || (cfg is CACFG_Item_Equip) != (this is CAUO_Item_Equip)) return false;
			config_row = cfg;
			return true;
		}

		public CACFG_Item config_item
		{
			get { return config_row as CACFG_Item; }
		}

		public CACFG.Type config_type
		{
			get { return config_row.config_type; }
		}

		public override void SetFromServerJS(JToken jt, List<GEvent> evt_record)
		{
			base.SetFromServerJS(jt, evt_record);
			CAServerJS.Read(ref item_count, jt, "item_count");
		}

		/// <summary>
		/// Free equipment of the agent's haven can be worn.
		/// </summary>
		public bool CheckAgentEquipable(CAUO_Agent ag)
		{
			CAUO_Item_Equip equip = this as CAUO_Item_Equip;
			return equip != null && ag != null && equip.AgentId <= 0 && ag.Id_Haven == Id_Haven;
		}

		/// <summary>
		/// A use item held in the agent's haven can be used on it.
		/// </summary>
		public bool CheckAgentUseable(CAUO_Agent ag)
		{
			if(ag == null) return false;
			return config_type == CACFG.Type.item_use && item_count > 0 && ag.Id_Haven == Id_Haven;
		}
	}
}
