using System.Collections.Generic;
using Newtonsoft.Json.Linq;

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
			JArray jArr = root != null && root.Type == JTokenType.Object ? root ["text"] as JArray : null;
			if ( jArr == null )
				return;
			for ( int i = 0, count = jArr.Count; i < count; ++i ) {
				JObject jo = jArr [i] as JObject;
				if ( jo == null )
					continue;
				string key = ReadString (jo, "Key");
				if ( key == null )
					continue;
				// A repeated key keeps the last value.
				__dic [key] = ReadString (jo, "Value") ?? string.Empty;
			}
		}

		/// <summary>
		/// The text of key, formatted with args by string.Format when args are given. A text
		/// whose placeholders do not fit the args is returned unformatted.
		/// </summary>
		public static string	Get( string key, params object[] args )
		{
			string s;
			if ( key == null || __dic.TryGetValue (key, out s) == false )
				return key;
			if ( args == null || args.Length == 0 )
				return s;
			try {
				return string.Format (s, args);
			}
			catch ( System.FormatException ) {
				return s;
			}
		}

		private static string	ReadString( JObject jo, string name )
		{
			JToken jt = jo [name];
			return jt == null || jt.Type == JTokenType.Null ? null : (string)jt;
		}
	}
}
