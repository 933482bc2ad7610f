using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace CA.Service
{
	/// <summary>
	/// The service state the server reports in any reply:
	/// "SERVICE_STATUS": {"Status": "open|stop|stop_reserve", "StartDt": hex, "EndDt": hex, "Message": s}
	/// (times in hex seconds since 0001-01-01 UTC). stop_reserve announces a stop from StartDt to EndDt.
	/// </summary>
	public class CASvr_ServiceStatus
	{
		public const string KEY = "SERVICE_STATUS";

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

		public CASvr_ServiceStatus()
		{
		}

		/// <summary>
		/// Reads the block when the reply carries one and returns true; otherwise changes nothing.
		/// A status the client does not know reads as open.
		/// </summary>
		public bool Parse( JToken response )
		{
			JObject jo = response is JObject ? response[KEY] as JObject : null;
			if ( jo == null )
				return false;

			STATUS st;
			string s_status = ReadString( jo, "Status" );
			status = Enum.TryParse<STATUS>( s_status, false, out st ) && Enum.IsDefined( typeof(STATUS), st ) ? st : STATUS.open;
			StartDt = CAPlay.ParseServerTime( ReadString( jo, "StartDt" ) );
			EndDt = CAPlay.ParseServerTime( ReadString( jo, "EndDt" ) );
			Message = ReadString( jo, "Message" ) ?? string.Empty;
			return true;
		}

		static string ReadString( JObject jo, string key )
		{
			JToken jt = jo[key];
			return ( jt == null || jt.Type == JTokenType.Null ) ? null : jt.ToString();
		}
	}
}
