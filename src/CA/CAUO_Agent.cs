using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zenbenia.Unity;

namespace CA
{
	/// <summary>
	/// An agent of a haven. Row: {Id, Tid, IsDeleted, Level, ShipId, ShipSlotNo, Score,
	/// ManageTgroups: [BUILD_TGROUP], AddableStat: [{material: [{tid, count}]}]}.
	/// </summary>
	public class CAUO_Agent : CAUO_InHaven
	{
		/// <summary>
		/// Equipment slots are numbered 1 to SLOT_ITEM_MAX.
		/// </summary>
		public const int SLOT_ITEM_MAX = 6;

		/// <summary>
		/// Kind of injury an agent can carry (CAG.InjuryToEnum gives the server's code).
		/// </summary>
		public enum INJURY
		{
			none,
			light,
			heavy,
		}

		public CACFG_Agent config;

		public int Level = 1;
		/// <summary>
		/// The ship the agent is aboard (0 for none) and its seat, 1 to CAUO_Ship.SLOT_AGENT_MAX.
		/// </summary>
		public long ShipId;
		public int ShipSlotNo;
		/// <summary>
		/// The agent's own battle power, without equipment.
		/// </summary>
		public long Score;
		/// <summary>
		/// The building groups this agent can manage.
		/// </summary>
		public List<BUILD_TGROUP> ManageTgroups = new List<BUILD_TGROUP>();
		/// <summary>
		/// The stat raises the agent can take now, each with its material.
		/// </summary>
		public List<CASvr_GladiaStat> AddableStat = new List<CASvr_GladiaStat>();

		public CAOP_Acting acting { get; set; }
		public CAOP_Transport transport { get; set; }

		private long _total_score = -1;

		public static CAUO_Agent New(string tid)
		{
			return New(new CAUO_Agent(), tid);
		}

		protected override bool SetConfig(string tid)
		{
			CACFG_Agent cfg = CACFG_Agent.Get(tid);
			if(cfg != null) config = cfg;
			return cfg != null;
		}

		public int MaxLevel
		{
			get { return config.MaxLevel; }
		}

		public override void SetFromServerJS(JToken jt, List<GEvent> evt_record)
		{
			base.SetFromServerJS(jt, evt_record);
			CAServerJS.Read(ref Level, jt, "Level");
			CAServerJS.Read(ref ShipId, jt, "ShipId");
			CAServerJS.Read(ref ShipSlotNo, jt, "ShipSlotNo");
			CAServerJS.Read(ref Score, jt, "Score");
			CAServerJS.Read(ref ManageTgroups, jt, "ManageTgroups");
			CAServerJS.Read(ref AddableStat, jt, "AddableStat");
		}

		/// <summary>
		/// Battle power: the agent's Score plus the Score of the equipment it wears in its haven.
		/// Kept until ClearStatTotal.
		/// </summary>
		public long TotalScore
		{
			get
			{
				if(_total_score < 0)
				{
					long l = Score;
					CAHaven hv = haven;
					if(hv != null)
					{
						foreach(CAUO_Item_Equip equip in hv.GetItemsEquipInAgent(Id))
						{
							if(equip.AgentSlotNo >= 1 && equip.AgentSlotNo <= SLOT_ITEM_MAX) l += equip.Score;
						}
					}
					_total_score = l;
				}
				return _total_score;
			}
		}

		/// <summary>
		/// Drops the cached totals, so the next read adds them up from the current agent and
		/// equipment.
		/// </summary>
		public void ClearStatTotal()
		{
			_total_score = -1;
		}

		public bool CheckBuildManagable(BUILD_TGROUP tgroup)
		{
			return ManageTgroups.Contains(tgroup);
		}
	}
}
