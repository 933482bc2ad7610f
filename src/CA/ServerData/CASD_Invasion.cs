using System;
using Newtonsoft.Json.Linq;

namespace CA.ServerData
{
	/// <summary>
	/// An invasion on a haven. Row: {Id, IsDeleted, ExpireDt}; it counts until ExpireDt.
	/// </summary>
	public class CASD_Invasion
	{
		public long Id;
		public long Id_Haven { get; set; }
		public DateTime ExpireDt;

		public void SetFromServerJS(JObject jo)
		{
			CAServerJS.Read(ref Id, jo, "Id");
			CAServerJS.Read(ref ExpireDt, jo, "ExpireDt");
		}
	}
}
