using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zenbenia.Json;

namespace CA.ServerData
{
	/// <summary>
	/// A requirement and price the server states (CAHaven.CheckRequireServer). JSON: {Requires:
	/// [{tid, count}], Materials: [{tid, count}], Sphere, Nyang, Food, rsc: [A,B,C,D], rsc_raw:
	/// [A,B,C,D]}; missing members are met.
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

		public CASD_Require()
		{
		}

		public CASD_Require(JToken jt)
		{
			Requires = CATIDCount.NewList(GJSConvert.GetToken(jt, "Requires"));
			Materials = CATIDCount.NewList(GJSConvert.GetToken(jt, "Materials"));
			CAServerJS.Read(ref Sphere, jt, "Sphere");
			CAServerJS.Read(ref Nyang, jt, "Nyang");
			CAServerJS.Read(ref Food, jt, "Food");
			rsc.ParseJson(GJSConvert.GetToken(jt, "rsc"));
			rsc_raw.ParseJson(GJSConvert.GetToken(jt, "rsc_raw"));
		}
	}
}
