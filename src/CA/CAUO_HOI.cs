namespace CA
{
	/// <summary>
	/// A HOI the user holds (CAUser.HOIs). Row: {Id, Tid, IsDeleted}.
	/// </summary>
	public class CAUO_HOI : CAUO
	{
		public CACFG_Row config;

		public static CAUO_HOI New(string tid)
		{
			CACFG_Row cfg = CACFG.GetConfig(tid, CACFG.Type.hoi);
			if(cfg == null) return null;
			CAUO_HOI hoi = new CAUO_HOI();
			hoi.Tid = tid;
			hoi.config = cfg;
			return hoi;
		}

		protected override bool SetConfig(string tid)
		{
			CACFG_Row cfg = CACFG.GetConfig(tid, CACFG.Type.hoi);
			if(cfg == null) return false;
			config = cfg;
			return true;
		}
	}
}
