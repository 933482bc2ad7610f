using System.Collections.Generic;
using Newtonsoft.Json.Linq;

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
			Sphere		= ReadLong (jo, "Sphere");
			Nyang		= ReadLong (jo, "Nyang");
			Food		= ReadLong (jo, "Food");
			FamePoint	= ReadLong (jo, "FamePoint");
			RaidTicket	= ReadLong (jo, "RaidTicket");
			TimePoint	= ReadLong (jo, "TimePoint");
			rsc			= CAResourceSetConverter.Read (jo != null ? jo ["rsc"] : null);
			rsc_raw		= CAResourceSetConverter.Read (jo != null ? jo ["rsc_raw"] : null);
			TidCounts	= CATIDCount.NewList (jo != null ? jo ["TidCounts"] : null);
		}

		/// <summary>
		/// One row per positive currency, per positive resource and per item with a positive count.
		/// </summary>
		public int	rowCountAttach
		{
			get {
				int c = 0;
				if ( Sphere > 0 )		c++;
				if ( Nyang > 0 )		c++;
				if ( Food > 0 )			c++;
				if ( FamePoint > 0 )	c++;
				if ( RaidTicket > 0 )	c++;
				if ( TimePoint > 0 )	c++;
				c += rsc.rowCount + rsc_raw.rowCount;
				c += TidCounts.FindAll (tc => tc != null && string.IsNullOrEmpty (tc.tid) == false && tc.count > 0).Count;
				return c;
			}
		}

		private static long	ReadLong( JObject jo, string name )
		{
			JToken jt = jo != null ? jo [name] : null;
			return jt != null && (jt.Type == JTokenType.Integer || jt.Type == JTokenType.Float) ? (long)jt : 0;
		}
	}
}
