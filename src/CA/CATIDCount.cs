using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CA
{
	/// <summary>
	/// "count of tid": a requirement, price or reward row. JSON: {"tid": s, "count": n}.
	/// </summary>
	public class CATIDCount
	{
		public string	tid;
		public int		count;

		/// <summary>
		/// The rows of a JSON array of {tid, count}; an empty list for anything else. Entries that
		/// are not objects are skipped.
		/// </summary>
		public static List<CATIDCount>	NewList( JToken jt )
		{
			List<CATIDCount> l = new List<CATIDCount> ();
			JArray jArr = jt as JArray;
			if ( jArr == null )
				return l;
			foreach ( JToken jr in jArr ) {
				if ( jr is JObject )
					l.Add (jr.ToObject<CATIDCount> ());
			}
			return l;
		}
	}
}
