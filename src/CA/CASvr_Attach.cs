using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zenbenia.Json;

namespace CA
{
	/// <summary>
	/// A server bundle of costs or rewards (a POPUP's attachment, a quest cost). JSON members are
	/// named like the fields; rsc and rsc_raw are [A,B,C,D] (or "A&amp;B&amp;C&amp;D"), TidCounts
	/// an array of {tid, count}. Missing members read as 0 or empty.
	/// </summary>
	public class CASvr_Attach
	{
		public long				Sphere;
		public long				Nyang;
		public long				Food;
		public long				FamePoint;
		public long				RaidTicket;
		public long				TimePoint;
		public CAResourceSet	rsc;
		public CAResourceSet	rsc_raw;
		public List<CATIDCount>	TidCounts;

		public CASvr_Attach( JObject jo )
		{
			Sphere		= GJSConvert.To<long> (jo, "Sphere");
			Nyang		= GJSConvert.To<long> (jo, "Nyang");
			Food		= GJSConvert.To<long> (jo, "Food");
			FamePoint	= GJSConvert.To<long> (jo, "FamePoint");
			RaidTicket	= GJSConvert.To<long> (jo, "RaidTicket");
			TimePoint	= GJSConvert.To<long> (jo, "TimePoint");
			rsc			= CAResourceSetConverter.Read (GJSConvert.GetToken (jo, "rsc"));
			rsc_raw		= CAResourceSetConverter.Read (GJSConvert.GetToken (jo, "rsc_raw"));
			TidCounts	= CATIDCount.NewList (GJSConvert.GetToken (jo, "TidCounts"));
		}

		/// <summary>
		/// One row per positive currency, per positive resource and per item with a positive count.
		/// </summary>
		public int	rowCountAttach
		{
			get {
				int c = rsc.rowCount + rsc_raw.rowCount + TidCounts.FindAll (tc => tc.count > 0).Count;
				foreach ( long v in new long[] { Sphere, Nyang, Food, FamePoint, RaidTicket, TimePoint } ) {
					if ( v > 0 )
						c++;
				}
				return c;
			}
		}
	}
}
