using System;
using Newtonsoft.Json.Linq;
using Zenbenia.Json;

namespace CA
{
	/// <summary>
	/// Reads one member of a server row into a field of the model. Each Read leaves the field as
	/// it is when the member is missing, null or does not convert (a row carries only what
	/// changed) and returns whether it was read. Times are hex seconds (CAPlay.ParseServerTime);
	/// enums come as their number or their name.
	/// </summary>
	internal static class CAServerJS
	{
		public static bool Read<T>(ref T v, JToken jt, string name)
		{
			return GJSConvert.To(ref v, jt, name, true);
		}

		public static bool Read(ref DateTime v, JToken jt, string name)
		{
			bool bHas = false;
			CAPlay.ParseServerTime(ref bHas, ref v, jt, name);
			return bHas;
		}
	}
}
