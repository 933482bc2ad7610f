using Newtonsoft.Json.Linq;
using Zenbenia.Json;

namespace CA.ServerData
{
	/// <summary>
	/// What a haven lost to an invasion. The JO_DATA_INVASION_PANEALTY block is an object keyed
	/// by penalty Id; each value is {Nyang, Food, Resource: [A,B,C,D]} (members optional, 0 when
	/// missing).
	/// </summary>
	public class CASD_InvasionPenalty
	{
		public readonly long Id;
		public readonly long Id_Haven;
		public long Nyang;
		public long Food;
		public CAResourceSet rsc = new CAResourceSet();

		public CASD_InvasionPenalty(long id, long idHaven, JToken value)
		{
			Id = id;
			Id_Haven = idHaven;
			CAServerJS.Read(ref Nyang, value, "Nyang");
			CAServerJS.Read(ref Food, value, "Food");
			rsc.ParseJson(GJSConvert.GetToken(value, "Resource"));
		}
	}
}
