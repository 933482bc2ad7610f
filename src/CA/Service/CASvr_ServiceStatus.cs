using System;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Zenbenia.Json;

namespace CA.Service
{
	/// <summary>
	/// The service state the server reports in any reply:
	/// "SERVICE_STATUS": {"Status": "open|stop|stop_reserve", "StartDt": hex, "EndDt": hex, "Message": s}
	/// (times in hex seconds since 0001-01-01 UTC). stop_reserve announces a stop from StartDt to EndDt.
	/// </summary>
	public class CASvr_ServiceStatus
	{
		public enum STATUS
		{
			open,
			stop,
			stop_reserve,
		}

		public STATUS		status		= STATUS.open;
		public DateTime		StartDt		= DateTime.MinValue;
		public DateTime		EndDt		= DateTime.MinValue;
		public string		Message		= string.Empty;

		/// <summary>The end of the stop in the player's local time.</summary>
		public string		EndDtAsText
		{
			get { return EndDt.ToLocalTime().ToString( "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture ); }
		}

		/// <summary>
		/// Reads the block when the reply carries one and returns true; otherwise changes nothing.
		/// A status the client does not know reads as open.
		/// </summary>
		public bool Parse( JToken response )
		{
			JObject jo = GJSConvert.GetObject( response, "SERVICE_STATUS" );
			if ( jo == null )
				return false;

			status = STATUS.open;
			CAServerJS.Read( ref status, jo, "Status" );
			StartDt = CAPlay.ParseServerTime( GJSConvert.ToString( jo, "StartDt" ) );
			EndDt = CAPlay.ParseServerTime( GJSConvert.ToString( jo, "EndDt" ) );
			Message = GJSConvert.ToString( jo, "Message" ) ?? string.Empty;
			return true;
		}
	}
}
