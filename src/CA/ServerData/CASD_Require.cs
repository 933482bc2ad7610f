using System.Collections.Generic;

namespace CA.ServerData
{
	/// <summary>
	/// A requirement and price the server states (CAHaven.CheckRequireServer): owned tids, material
	/// items, currencies and resources. Empty lists and 0 are met.
	/// </summary>
	public class CASD_Require
	{
		public List<CATIDCount> Requires = new List<CATIDCount>();
		public List<CATIDCount> Materials = new List<CATIDCount>();
		public long Sphere;
		public long Nyang;
		public long Food;
		public CAResourceSet rsc = new CAResourceSet();
		public CAResourceSet rsc_raw = new CAResourceSet();
	}
}
