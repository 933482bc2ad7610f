using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CA
{
	/// <summary>
	/// One stat raise an agent can take: material is what it costs. JSON: {"material": [{tid, count}, ...]}.
	/// </summary>
	public class CASvr_GladiaStat
	{
		public List<CATIDCount>	material;

		public CASvr_GladiaStat( JToken jt )
		{
			material = CATIDCount.NewList (jt != null && jt.Type == JTokenType.Object ? jt ["material"] : null);
		}
	}
}
