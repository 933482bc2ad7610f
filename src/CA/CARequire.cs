using System.Collections.Generic;

namespace CA
{
	/// <summary>
	/// What a recipe or research needs: owned tids (DoRequireTid) and its price (sphere, nyang,
	/// food, refined resources, material items). Empty lists and 0 are met.
	/// </summary>
	public class CARequire
	{
		public List<CATIDCount>	DoRequireTid	= new List<CATIDCount> ();
		public long				PriceSphere;
		public long				PriceNyang;
		public long				PriceFood;
		public CAResourceSet	PriceRefine		= new CAResourceSet ();
		public List<CATIDCount>	PriceMaTidCount	= new List<CATIDCount> ();
	}
}
