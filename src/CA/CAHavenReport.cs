/*
 * Fills a haven report from a JSON object: the turn pair, the Food and Nyang amounts, and a
 * refined resource set read from the Resource token.
 */
using Zenbenia.Json;
using Zenbenia.Unity;
using Newtonsoft.Json.Linq;

namespace CA
{
	public class CAHavenReport
	{
		public long	turn_before;		//* <-
		public long	turn_current;		//* ->
		public long	Food;
		public long	Nyang;
		public CAResourceSet		rsc_Refined	= new CAResourceSet();

		public CAHavenReport()
		{
		}

		public void	Parse( Newtonsoft.Json.Linq.JObject jo )
		{
			{
				var arr = GJSConvert.GetArray(jo, "Turn");
				// Only a two-element array is read; any other length leaves both turn fields
				// unchanged.
				if ( arr != null && arr.Count == 2 ) {
					turn_before = GJSConvert.ToInt64(arr[0]);
					turn_current = GJSConvert.ToInt64 (arr [1]);
				}
			}

			GJSConvert.To (ref Food, jo, "Food");
			GJSConvert.To (ref Nyang, jo, "Nyang");

			{
				var jt = GJSConvert.GetToken ( jo, "Resource" );
				if ( jt != null )
					rsc_Refined.ParseJson (jt);
			}
		}
	}
}
