using System;
using Newtonsoft.Json.Linq;

namespace CA.ServerData
{
	/// <summary>
	/// The act the server prepared for a start request:
	/// "ACT_ENTER": {"ActType": "quest", "ActId": n, "Tid": s}.
	/// </summary>
	public class CASD_ActEnter
	{
		public const string KEY = "ACT_ENTER";

		public enum ACT_TYPE
		{
			none,
			quest,
		}

		public ACT_TYPE		act_type	= ACT_TYPE.none;
		public long			actID		= 0;
		public string		tid			= null;

		/// <summary>
		/// The act of the reply when it is of the asked type (a block without ActType is taken as
		/// that type); null when the reply has none, another type or no ActId.
		/// </summary>
		public static CASD_ActEnter Get( JToken response, ACT_TYPE type )
		{
			JObject jo_res = response as JObject;
			JObject jo = jo_res != null ? jo_res[KEY] as JObject : null;
			if ( jo == null )
				return null;

			ACT_TYPE at = type;
			JToken jt_type = jo["ActType"];
			if ( jt_type != null && jt_type.Type != JTokenType.Null )
			{
				if ( !Enum.TryParse<ACT_TYPE>( jt_type.ToString(), false, out at ) || !Enum.IsDefined( typeof(ACT_TYPE), at ) )
					return null;
			}
			if ( at != type )
				return null;

			JToken jt_id = jo["ActId"];
			if ( jt_id == null || jt_id.Type != JTokenType.Integer )
				return null;

			CASD_ActEnter ae = new CASD_ActEnter();
			ae.act_type = at;
			ae.actID = (long)jt_id;
			JToken jt_tid = jo["Tid"];
			ae.tid = ( jt_tid == null || jt_tid.Type == JTokenType.Null ) ? null : jt_tid.ToString();
			return ae;
		}
	}
}
