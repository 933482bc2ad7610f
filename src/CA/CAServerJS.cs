using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zenbenia.Json;

namespace CA
{
	/// <summary>
	/// Reads one member of a server row into a field of the model. Each Read leaves the field as
	/// it is when the member is missing (a row carries only what changed) and returns whether it
	/// was present. Times are hex seconds (CAPlay.ParseServerTime); enums come as their number or
	/// their name.
	/// </summary>
	internal static class CAServerJS
	{
		public static bool Read(ref long v, JToken jt, string name)
		{
			if(!GJSConvert.NotNull(jt, name)) return false;
			v = GJSConvert.To<long>(jt, name);
			return true;
		}

		public static bool Read(ref int v, JToken jt, string name)
		{
			if(!GJSConvert.NotNull(jt, name)) return false;
			v = GJSConvert.To<int>(jt, name);
			return true;
		}

		public static bool Read(ref bool v, JToken jt, string name)
		{
			if(!GJSConvert.NotNull(jt, name)) return false;
			v = GJSConvert.To<bool>(jt, name);
			return true;
		}

		/// <summary>
		/// A JSON null clears the text.
		/// </summary>
		public static bool Read(ref string v, JToken jt, string name)
		{
			if(!GJSConvert.Has(jt, name)) return false;
			v = GJSConvert.To<string>(jt, name);
			return true;
		}

		public static bool Read(ref DateTime v, JToken jt, string name)
		{
			if(!GJSConvert.NotNull(jt, name)) return false;
			v = CAPlay.ParseServerTime(GJSConvert.ToString(jt, name));
			return true;
		}

		/// <summary>
		/// An array of ids; a JSON null or a missing member keeps the list.
		/// </summary>
		public static bool Read(ref List<long> v, JToken jt, string name)
		{
			JArray ja = GJSConvert.GetArray(jt, name);
			if(ja == null) return false;
			v = new List<long>(GJSConvert.ToInt64Array(ja));
			return true;
		}

		public static bool ReadEnum<T>(ref T v, JToken jt, string name) where T : struct
		{
			if(!GJSConvert.NotNull(jt, name)) return false;
			return ToEnum(jt[name], ref v);
		}

		/// <summary>
		/// One value token, a number or a name; false, with v kept, for anything else.
		/// </summary>
		public static bool ToEnum<T>(JToken jv, ref T v) where T : struct
		{
			if(jv == null) return false;
			if(jv.Type == JTokenType.Integer)
			{
				v = (T)Enum.ToObject(typeof(T), (long)jv);
				return true;
			}
			T parsed;
			if(jv.Type == JTokenType.String && Enum.TryParse<T>((string)jv, true, out parsed))
			{
				v = parsed;
				return true;
			}
			return false;
		}
	}
}
