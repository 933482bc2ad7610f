using System.Collections.Generic;
using System.Globalization;

namespace Zenbenia.Util
{
	public static class GString
	{
		/// <summary>
		/// The integers in s split at delimiter; blank or non-numeric parts are skipped, so ""
		/// and null give an empty array. For example "3, 5,x,7" gives {3, 5, 7}.
		/// </summary>
		public static int[] StringToInt32Array( string s, char delimiter )
		{
			List<int> l = new List<int>();
			if( string.IsNullOrEmpty( s ) ) return l.ToArray();
			foreach( string part in s.Split( delimiter ) )
			{
				int v;
				if( int.TryParse( part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v ) )
				{
					l.Add( v );
				}
			}
			return l.ToArray();
		}
	}
}
