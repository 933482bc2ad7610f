using System.Collections.Generic;

namespace CA
{
	/// <summary>
	/// Row of a recipe table (create_*). An upgrade recipe (isUpgrade) turns an owned BeforeTid
	/// into ResultTid; build_tgroup_work is the group of the free worker building of level MinBdLv
	/// or higher it needs (none for agents and gladias). Empty requirement lists are met.
	/// </summary>
	public class CACFG_Create : CACFG_Row
	{
		public string			BeforeTid;
		public string			ResultTid;
		public bool				isUpgrade;
		public int				Tier;
		public List<CATIDCount>	ViewRequireTid	= new List<CATIDCount> ();
		public List<CATIDCount>	HideRequireTid	= new List<CATIDCount> ();
		public CARequire		require			= new CARequire ();
		public BUILD_TGROUP		build_tgroup_work;
		public int				MinBdLv;
	}

	/// <summary>
	/// Row of the create_agent table. JobChange: 0 plain upgrade, 1 job change, 2 free job change.
	/// ViewLv and ViewLvMax bound the agent level that sees the recipe; 0 means no bound.
	/// </summary>
	public class CACFG_Create_Agent : CACFG_Create
	{
		public int	JobChange;
		public int	ViewLv;
		public int	ViewLvMax;

		public static List<CACFG_Create_Agent>	GetList()
		{
			return CACFG.GetTable<CACFG_Create_Agent> (CACFG.Type.create_agent).GetList ();
		}
	}

	/// <summary>
	/// Row of the create_building table. TgroupString and Lv are those of the resulting building.
	/// </summary>
	public class CACFG_Create_Building : CACFG_Create
	{
		public string	TgroupString
		{
			get { return result == null ? null : result.TgroupString; }
		}
		public int		Lv
		{
			get { return result == null ? 0 : result.Lv; }
		}

		private CACFG_Building	result
		{
			get { return CACFG_Building.Get (ResultTid); }
		}

		public static List<CACFG_Create_Building>	GetList()
		{
			return CACFG.GetTable<CACFG_Create_Building> (CACFG.Type.create_building).GetList ();
		}
	}

	/// <summary>
	/// Row of the create_forge table; it has only the members of CACFG_Create.
	/// </summary>
	public class CACFG_Create_Forge : CACFG_Create
	{
	}
}
