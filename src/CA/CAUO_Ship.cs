using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zenbenia.Unity;

namespace CA
{
	/// <summary>
	/// A ship of a haven. Row: {Id, Tid, IsDeleted, Hp, Hp_max}; Hp and Hp_max start at the
	/// config's MaxHp.
	/// </summary>
	public class CAUO_Ship : CAUO_InHaven
	{
		/// <summary>
		/// Agent seats are numbered 1 to SLOT_AGENT_MAX.
		/// </summary>
		public const int SLOT_AGENT_MAX = 4;

		public CACFG_Ship config;
		public long Hp;
		public long Hp_max;

		/// <summary>
		/// Links set by CAHaven.OnCompleteParseServerData: the act it is out on, its upgrade work
		/// and its transport, each null for none.
		/// </summary>
		public CAOP_Acting acting { get; set; }
		public CAOP_Work upgrading { get; set; }
		public CAOP_Transport transport { get; set; }

		public static CAUO_Ship New(string tid)
		{
			CAUO_Ship sh = New(new CAUO_Ship(), tid);
			if(sh != null) sh.Hp = sh.Hp_max = sh.config.MaxHp;
			return sh;
		}

		public static List<long> GetIds(List<CAUO_Ship> ships)
		{
			return ships.ConvertAll(sh => sh.Id);
		}

		protected override bool SetConfig(string tid)
		{
			CACFG_Ship cfg = CACFG_Ship.Get(tid);
			if(cfg != null) config = cfg;
			return cfg != null;
		}

		public override void SetFromServerJS(JToken jt, List<GEvent> evt_record)
		{
			base.SetFromServerJS(jt, evt_record);
			CAServerJS.Read(ref Hp, jt, "Hp");
			CAServerJS.Read(ref Hp_max, jt, "Hp_max");
		}
	}
}
