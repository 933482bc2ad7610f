using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using CA.UI;

namespace CA
{
	/// <summary>
	/// The answer of one request. `result` is the parsed reply, null when the reply is empty (a
	/// transport error or a timeout) or not JSON. A server error travels inside a normal reply as
	/// "ERROR": {"Code": n, "Message": s}.
	/// </summary>
	public class CAWebResult
	{
		public JToken		result			= null;
		public CANet.REQ	request_code	= CANet.REQ.NONE;

		public CAWebResult( WWW www, CANet.REQ req_code, string responseString )
		{
			this.request_code = req_code;
			if ( !string.IsNullOrEmpty( responseString ) )
			{
				try {
					result = JToken.Parse( responseString );
				} catch ( JsonException e ) {
					Debug.LogWarning( string.Format( "{0} : unreadable reply ({1})", req_code, e.Message ) );
				}
			}
		}

		/// <summary>
		/// True when the request failed: no reply, or a reply carrying "ERROR". With bShowAlert an
		/// alert tells the player.
		/// </summary>
		public bool CheckError( bool bShowAlert, bool b )
		{
			// b: every caller passes false and nothing tells its meaning; it is accepted and ignored.
			string msg;
			JObject jo = result as JObject;
			JObject jo_err = jo != null ? jo["ERROR"] as JObject : null;
			if ( result == null )
			{
				msg = CAText.Get( "MSG_NETWORK_ERROR" );
			}
			else if ( jo_err != null )
			{
				msg = jo_err.Value<string>( "Message" );
				if ( string.IsNullOrEmpty( msg ) )
					msg = CAText.Get( "MSG_SERVER_ERROR", jo_err.Value<int?>( "Code" ) ?? 0 );
			}
			else
			{
				return false;
			}

			if ( bShowAlert )
				PopBasic.Alert( CAText.Get( "TITLE_ERROR" ), msg );
			return true;
		}
	}
}
