using Newtonsoft.Json.Linq;
using Zenbenia.Json;

namespace CA.ServerData
{
	/// <summary>
	/// The act the server prepared for a start request:
	/// "ACT_ENTER": {"ActType": "quest", "ActId": n, "Tid": s}.
	/// </summary>
	public class CASD_ActEnter
	{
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
			JObject jo = GJSConvert.GetObject( response, "ACT_ENTER" );
			CASD_ActEnter ae = new CASD_ActEnter();
			ae.act_type = type;
			if ( jo == null || !CAServerJS.Read( ref ae.actID, jo, "ActId" ) )
				return null;
			if ( !CAServerJS.Read( ref ae.act_type, jo, "ActType" ) && GJSConvert.NotNull( jo, "ActType" ) || ae.act_type != type )
				return null;
			CAServerJS.Read( ref ae.tid, jo, "Tid" );
			return ae;
		}
	}
}
