namespace CA
{
	/// <summary>
	/// Row of the building table. A building tid stands for one level (Lv) of a group
	/// (TgroupString); Tgroup is the group's role, NONE for groups without one. The footprint is
	/// Size x Size; MaxHp 0 means indestructible.
	/// </summary>
	public class CACFG_Building : CACFG_Row
	{
		public BUILD_TGROUP	Tgroup;
		public string		TgroupString;
		public bool			IsWonder;
		public int			Lv;
		public int			Tier;
		public int			Size;
		public int			SizeFloor;
		public bool			UseManager;
		public int			LvFinance;
		public int			MaxHp;

		public static CACFG_Building	Get( string tid )
		{
			return CACFG.GetConfig (tid, CACFG.Type.building) as CACFG_Building;
		}
	}
}
