using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zenbenia.Unity;
using CaGameLib;

namespace CA
{
	/// <summary>
	/// A building of a haven; its Tid names one level of a group, so an upgrade in place changes
	/// Tid and config. Row: {Id, Tid, IsDeleted, AgentId, Hp, SlotMedical}.
	/// </summary>
	public class CAUO_Building : CAUO_InHaven
	{
		public CACFG_Building config;

		/// <summary>
		/// The managing agent, 0 for none.
		/// </summary>
		public long AgentId;
		/// <summary>
		/// Starts at MaxHp; 0 or below (with MaxHp above 0) is destroyed.
		/// </summary>
		public long Hp;
		/// <summary>
		/// Agents a hospital can cure at once.
		/// </summary>
		public int SlotMedical;

		/// <summary>
		/// The works this building runs, set by CAHaven.OnCompleteParseServerData; null for a
		/// building that runs none (isWorkable false) and before the first work list.
		/// </summary>
		public List<CAOP_Work> works { get; set; }

		public static CAUO_Building New(string tid)
		{
			CAUO_Building bd = New(new CAUO_Building(), tid);
			if(bd != null) bd.Hp = bd.MaxHp;
			return bd;
		}

		protected override bool SetConfig(string tid)
		{
			CACFG_Building cfg = CACFG_Building.Get(tid);
			if(cfg != null) config = cfg;
			return cfg != null;
		}

		public override void SetFromServerJS(JToken jt, List<GEvent> evt_record)
		{
			base.SetFromServerJS(jt, evt_record);
			CAServerJS.Read(ref AgentId, jt, "AgentId");
			CAServerJS.Read(ref Hp, jt, "Hp");
			CAServerJS.Read(ref SlotMedical, jt, "SlotMedical");
		}

		public BUILD_TGROUP Tgroup { get { return config.Tgroup; } }
		public string TgroupString { get { return config.TgroupString; } }
		public bool IsWonder { get { return config.IsWonder; } }
		public int Tier { get { return config.Tier; } }
		public int Lv { get { return config.Lv; } }
		/// <summary>
		/// 0 means indestructible.
		/// </summary>
		public long MaxHp { get { return config.MaxHp; } }

		/// <summary>
		/// Builders, hospitals, workshops, forges and dockyards run works.
		/// </summary>
		public bool isWorkable
		{
			get
			{
				switch(Tgroup)
				{
				case BUILD_TGROUP.BUILDER:
				case BUILD_TGROUP.HOSPITAL:
				case BUILD_TGROUP.WORKSHOP:
				case BUILD_TGROUP.FORGE:
				case BUILD_TGROUP.DOCKYARD:
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// True while the building runs a work, finished or not, that takes the whole building.
		/// Agent cures share a hospital's slots and do not take it.
		/// </summary>
		public bool isWorking
		{
			get
			{
				if(works == null) return false;
				return works.Exists(wk => !(wk.WorkerType == CONSTANT.WORKER_TYPE.AGENT_MEDICAL && wk.WorkType == CONSTANT.WORK_TYPE.CURE));
			}
		}
	}
}
