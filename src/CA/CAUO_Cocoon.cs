namespace CA
{
	/// <summary>
	/// A cocoon of a haven, waiting to be released in a hospital. Row: {Id, Tid, IsDeleted}.
	/// </summary>
	public class CAUO_Cocoon : CAUO_InHaven
	{
		public static CAUO_Cocoon New(string tid)
		{
			return New(new CAUO_Cocoon(), tid);
		}

		protected override bool SetConfig(string tid)
		{
			return CACFG.GetConfig(tid, CACFG.Type.cocoon) != null;
		}
	}
}
