namespace CA
{
	/// <summary>
	/// A HOI the user holds (CAUser.HOIs). Row: {Id, Tid, IsDeleted}.
	/// </summary>
	public class CAUO_HOI : CAUO
	{
		public static CAUO_HOI New(string tid)
		{
			return New(new CAUO_HOI(), tid);
		}

		protected override bool SetConfig(string tid)
		{
			return CACFG.GetConfig(tid, CACFG.Type.hoi) != null;
		}
	}
}
