using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zenbenia.Unity;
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
		public const string KEY_ERROR			= "ERROR";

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
					result = null;
				}
			}
		}

		int		errorCode
		{
			get {
				JObject jo = GetError();
				if ( jo == null )
					return 0;
				JToken jt = jo["Code"];
				return ( jt != null && ( jt.Type == JTokenType.Integer || jt.Type == JTokenType.Float ) ) ? (int)jt : 0;
			}
		}

		string	errorMessage
		{
			get {
				JObject jo = GetError();
				if ( jo == null )
					return null;
				JToken jt = jo["Message"];
				return ( jt != null && jt.Type != JTokenType.Null ) ? (string)jt : null;
			}
		}

		JObject GetError()
		{
			JObject jo = result as JObject;
			if ( jo == null )
				return null;
			return jo[KEY_ERROR] as JObject;
		}

		/// <summary>
		/// True when the request failed: no reply, or a reply carrying "ERROR". With bShowAlert an
		/// alert tells the player; with bQuitOnOK its OK quits the app.
		/// </summary>
		public bool CheckError( bool bShowAlert, bool bQuitOnOK )
		{
			string msg = null;
			if ( result == null )
			{
				msg = CAText.Get( "MSG_NETWORK_ERROR" );
			}
			else if ( GetError() != null )
			{
				msg = errorMessage;
				if ( string.IsNullOrEmpty( msg ) )
				{
					msg = CAText.Get( "MSG_SERVER_ERROR", errorCode );
				}
			}
			else
			{
				return false;
			}

			if ( bShowAlert )
			{
				PopBasic pop = PopBasic.Alert( CAText.Get( "TITLE_ERROR" ), msg );
				if ( bQuitOnOK )
				{
					pop.addEventListener( "OnOK", ( evt ) => { GUnity.ApplicationQuit(); } );
				}
			}
			return true;
		}
	}
}
