using System;
using Newtonsoft.Json.Linq;

namespace CA.ServerData
{
	/// <summary>
	/// A disaster that struck a haven. Element of JA_DATA_DISASTER: {Tid, Dt}.
	/// </summary>
	public class CASD_Disaster
	{
		public string Tid;
		public DateTime Dt;

		public CASD_Disaster(JToken jt)
		{
			CAServerJS.Read(ref Tid, jt, "Tid");
			CAServerJS.Read(ref Dt, jt, "Dt");
		}
	}
}
