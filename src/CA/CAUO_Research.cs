using System;
using Newtonsoft.Json.Linq;

namespace CA
{
	/// <summary>
	/// A research the user runs or has done (CAUser.research, by Tid). Row: {Tid, EndDt,
	/// IsDeleted}; a research without EndDt is done.
	/// </summary>
	public class CAUO_Research
	{
		public DateTime EndDt;

		public void SetFromServerJS(JToken jt)
		{
			CAServerJS.Read(ref EndDt, jt, "EndDt");
		}

		public bool isComplete
		{
			get { return EndDt <= CAPlay.server_time; }
		}
	}
}
