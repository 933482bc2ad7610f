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

		public CATIDCount()
		{
		}
		public CATIDCount( string tid, int count )
		{
			this.tid = tid;
			this.count = count;
		}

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
			for ( int i = 0, count = jArr.Count; i < count; ++i ) {
				if ( jArr [i] is JObject )
					l.Add (jArr [i].ToObject<CATIDCount> ());
			}
			return l;
		}
	}
}
