using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zenbenia.Json
{
	/// <summary>
	/// Null-tolerant reading of JSON tokens. "name" is a member of a JSON object; a token that is
	/// not an object, a missing member or a value that does not convert gives null, default or
	/// false, never an exception.
	/// </summary>
	public static class GJSConvert
	{
		private static JToken Member( JToken jt, string name )
		{
			JObject jo = jt as JObject;
			if( jo == null || name == null ) return null;
			JToken v;
			return jo.TryGetValue( name, out v ) ? v : null;
		}

		private static bool IsNull( JToken jt )
		{
			return jt == null || jt.Type == JTokenType.Null || jt.Type == JTokenType.Undefined;
		}

		private static bool TryConvert<T>( JToken jt, out T v )
		{
			v = default( T );
			if( IsNull( jt ) ) return false;
			try
			{
				if( typeof( T ) == typeof( bool ) )
				{
					v = (T)(object)ToBoolean( jt );
					return true;
				}
				v = jt.ToObject<T>();
				return true;
			}
			catch( Exception )
			{
				return false;
			}
		}

		//------------------------------------------------------------
		// Members
		//------------------------------------------------------------
		/// <summary>
		/// The member converted to T; default(T) when missing, null or not convertible.
		/// </summary>
		public static T To<T>( JToken jt, string name )
		{
			T v;
			TryConvert<T>( Member( jt, name ), out v );
			return v;
		}

		/// <summary>
		/// As To(jt, name), where name is a path through nested objects split at separator, e.g.
		/// To&lt;int&gt;(jt, "Resource.Raw", '.').
		/// </summary>
		public static T To<T>( JToken jt, string name, char separator )
		{
			T v;
			TryConvert<T>( Path( jt, name, separator ), out v );
			return v;
		}

		/// <summary>
		/// When the member is present, v takes its value (a JSON null gives default) and the
		/// result is true even if the value did not change. A missing member leaves v as it was and
		/// gives false.
		/// </summary>
		public static bool To<T>( ref T v, JToken jt, string name )
		{
			return To<T>( ref v, jt, name, false );
		}

		/// <summary>
		/// As To(ref v, jt, name); with bKeepWhenNull a JSON null (or an unconvertible value) also
		/// leaves v as it was and gives false.
		/// </summary>
		public static bool To<T>( ref T v, JToken jt, string name, bool bKeepWhenNull )
		{
			if( !Has( jt, name ) ) return false;
			T nv;
			if( TryConvert<T>( Member( jt, name ), out nv ) )
			{
				v = nv;
				return true;
			}
			if( bKeepWhenNull ) return false;
			v = default( T );
			return true;
		}

		public static JToken GetToken( JToken jt, string name )
		{
			JToken v = Member( jt, name );
			return IsNull( v ) ? null : v;
		}

		public static JArray GetArray( JToken jt, string name )
		{
			return Member( jt, name ) as JArray;
		}

		public static JObject GetObject( JToken jt, string name )
		{
			return Member( jt, name ) as JObject;
		}

		/// <summary>
		/// The member exists, whatever its value (JSON null included).
		/// </summary>
		public static bool Has( JToken jt, string name )
		{
			JObject jo = jt as JObject;
			return jo != null && name != null && jo.ContainsKey( name );
		}

		/// <summary>
		/// The member exists and is not JSON null.
		/// </summary>
		public static bool NotNull( JToken jt, string name )
		{
			return !IsNull( Member( jt, name ) );
		}

		public static string ToString( JToken jt, string name )
		{
			return ToString( Member( jt, name ) );
		}

		/// <summary>
		/// The first member named name anywhere in the tree, depth first, or null.
		/// </summary>
		public static JToken FirstTokenInTree( JToken root, string name )
		{
			if( root == null || name == null ) return null;
			JObject jo = root as JObject;
			if( jo != null )
			{
				foreach( JProperty p in jo.Properties() )
				{
					if( p.Name == name ) return p.Value;
					JToken found = FirstTokenInTree( p.Value, name );
					if( found != null ) return found;
				}
				return null;
			}
			JArray ja = root as JArray;
			if( ja != null )
			{
				foreach( JToken c in ja )
				{
					JToken found = FirstTokenInTree( c, name );
					if( found != null ) return found;
				}
			}
			return null;
		}

		//------------------------------------------------------------
		// Single tokens (array elements)
		//------------------------------------------------------------
		/// <summary>
		/// A scalar as text (numbers in invariant form); an object or array as compact JSON; null
		/// for null.
		/// </summary>
		public static string ToString( JToken jt )
		{
			if( IsNull( jt ) ) return null;
			JValue jv = jt as JValue;
			if( jv != null )
			{
				return Convert.ToString( jv.Value, CultureInfo.InvariantCulture );
			}
			return jt.ToString( Formatting.None );
		}

		public static long ToInt64( JToken jt )
		{
			long v;
			TryConvert<long>( jt, out v );
			return v;
		}

		public static int ToInt32( JToken jt )
		{
			int v;
			TryConvert<int>( jt, out v );
			return v;
		}

		/// <summary>
		/// true, a non-zero number, or the text "true"/"1" is true.
		/// </summary>
		public static bool ToBoolean( JToken jt )
		{
			if( IsNull( jt ) ) return false;
			switch( jt.Type )
			{
			case JTokenType.Boolean:
				return (bool)jt;
			case JTokenType.Integer:
				return (long)jt != 0;
			case JTokenType.Float:
				return (double)jt != 0;
			case JTokenType.String:
				string s = ( (string)jt ).Trim();
				return s == "1" || string.Equals( s, "true", StringComparison.OrdinalIgnoreCase );
			default:
				return false;
			}
		}

		/// <summary>
		/// The elements as longs (0 for one that does not convert); an empty array for null.
		/// </summary>
		public static long[] ToInt64Array( JArray ja )
		{
			if( ja == null ) return new long[0];
			long[] r = new long[ja.Count];
			for( int i = 0; i < r.Length; i++ )
			{
				r[i] = ToInt64( ja[i] );
			}
			return r;
		}

		private static JToken Path( JToken jt, string name, char separator )
		{
			if( name == null ) return null;
			JToken cur = jt;
			foreach( string key in name.Split( separator ) )
			{
				cur = Member( cur, key );
				if( cur == null ) return null;
			}
			return cur;
		}
	}
}
