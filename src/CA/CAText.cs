using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zenbenia.Json;

namespace CA
{
	/// <summary>
	/// Localized texts from the "text" array of the client data ({Key, Value} rows). An unknown
	/// key reads as the key itself.
	/// </summary>
	public static class CAText
	{
		private static Dictionary<string, string> __dic = new Dictionary<string, string> ();

		public static void		InitClass( JToken root )
		{
			__dic.Clear ();
			JArray jArr = GJSConvert.GetArray (root, "text");
			if ( jArr == null )
				return;
			foreach ( JToken jr in jArr ) {
				string key = GJSConvert.To<string> (jr, "Key");
				// A repeated key keeps the last value.
				if ( key != null )
					__dic [key] = GJSConvert.To<string> (jr, "Value") ?? string.Empty;
			}
		}

		/// <summary>
		/// The text of key, formatted with args by string.Format when args are given.
		/// </summary>
		public static string	Get( string key, params object[] args )
		{
			string s;
			if ( key == null || __dic.TryGetValue (key, out s) == false )
				return key;
			return args == null || args.Length == 0 ? s : string.Format (s, args);
		}
	}
}
