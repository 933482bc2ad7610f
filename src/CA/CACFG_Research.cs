namespace CA
{
	/// <summary>
	/// Row of the research table. A CannotRun research is shown but never runs.
	/// </summary>
	public class CACFG_Research : CACFG_Row
	{
		public int			Tier;
		public bool			CannotRun;
		public CARequire	require = new CARequire ();

		public static CACFG_Table<CACFG_Research>	table
		{
			get { return CACFG.GetTable<CACFG_Research> (CACFG.Type.research); }
		}
	}
}
