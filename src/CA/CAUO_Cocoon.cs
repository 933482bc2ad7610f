namespace CA
{
	/// <summary>
	/// A cocoon of a haven, waiting to be released in a hospital. Row: {Id, Tid, IsDeleted}.
	/// </summary>
	public class CAUO_Cocoon : CAUO_InHaven
	{
		public CACFG_Row config;

		public static CAUO_Cocoon New(string tid)
		{
			CACFG_Row cfg = CACFG.GetConfig(tid, CACFG.Type.cocoon);
			if(cfg == null) return null;
			CAUO_Cocoon cc = new CAUO_Cocoon();
			cc.Tid = tid;
			cc.config = cfg;
			return cc;
		}

		protected override bool SetConfig(string tid)
		{
			CACFG_Row cfg = CACFG.GetConfig(tid, CACFG.Type.cocoon);
			if(cfg == null) return false;
			config = cfg;
			return true;
		}
	}
}
