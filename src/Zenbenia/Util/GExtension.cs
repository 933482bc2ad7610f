using System.Collections.Generic;
using System.Linq;

namespace Zenbenia.Util
{
	public static class GExtension
	{
		/// <summary>
		/// The collection exists and holds at least one item (arrays, lists, strings).
		/// </summary>
		public static bool Vaild<T>( this IEnumerable<T> l )
		{
			return l != null && l.Any();
		}
	}
}
