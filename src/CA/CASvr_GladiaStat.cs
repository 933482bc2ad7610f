using System.Collections.Generic;

namespace CA
{
	/// <summary>
	/// One stat raise an agent can take: material is what it costs. JSON: {"material": [{tid, count}, ...]}.
	/// </summary>
	public class CASvr_GladiaStat
	{
		public List<CATIDCount>	material = new List<CATIDCount> ();
	}
}
