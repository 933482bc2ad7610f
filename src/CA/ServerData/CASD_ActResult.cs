using Newtonsoft.Json.Linq;

namespace CA.ServerData
{
	/// <summary>
	/// What an act (or a start without battle) gave: the "ACQUISITIONED_REWARD" block, an
	/// attachment of the CASvr_Attach form.
	/// </summary>
	public class CASD_ActResult
	{
		/// <summary>The rewards; empty when the block is not an object.</summary>
		public CASvr_Attach		reward	= null;

		public CASD_ActResult( JToken jt )
		{
			reward = new CASvr_Attach( jt as JObject );
		}
	}
}
