using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Zenbenia.Xml
{
	/// <summary>
	/// Reads values from a node's attributes and finds child elements. A missing node, attribute
	/// or unreadable value gives the default; lists are never null.
	/// </summary>
	public static class GXMLConvert
	{
		private static string GetAttribute( XmlNode node, string key )
		{
			if( node == null || node.Attributes == null || key == null ) return null;
			XmlAttribute a = node.Attributes[key];
			return a == null ? null : a.Value;
		}

		/// <summary>
		/// "1" or "true" (any case) is true; anything else, or no attribute, is false.
		/// </summary>
		public static bool ToBoolean( XmlNode node, string key )
		{
			string s = GetAttribute( node, key );
			if( s == null ) return false;
			s = s.Trim();
			return s == "1" || string.Equals( s, "true", StringComparison.OrdinalIgnoreCase );
		}

		public static float ToFloat( XmlNode node, string key, float defaultValue )
		{
			string s = GetAttribute( node, key );
			float f;
			if( s != null && float.TryParse( s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f ) ) return f;
			return defaultValue;
		}

		public static int ToInt32( XmlNode node, string key )
		{
			return ToInt32( node, key, 0 );
		}

		public static int ToInt32( XmlNode node, string key, int defaultValue )
		{
			string s = GetAttribute( node, key );
			int i;
			if( s != null && int.TryParse( s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i ) ) return i;
			return defaultValue;
		}

		/// <summary>
		/// The attribute's text, or "" when it is missing (never null).
		/// </summary>
		public static string ToString( XmlNode node, string key )
		{
			string s = GetAttribute( node, key );
			return s ?? string.Empty;
		}

		/// <summary>
		/// The first child element named name, or null.
		/// </summary>
		public static XmlNode SelectSingleNode( XmlNode parent, string name )
		{
			if( parent == null ) return null;
			foreach( XmlNode n in parent.ChildNodes )
			{
				if( n.NodeType == XmlNodeType.Element && n.Name == name ) return n;
			}
			return null;
		}

		/// <summary>
		/// The child elements named name, in document order.
		/// </summary>
		public static List<XmlNode> SelectNodes( XmlNode parent, string name )
		{
			List<XmlNode> l = new List<XmlNode>();
			if( parent == null ) return l;
			foreach( XmlNode n in parent.ChildNodes )
			{
				if( n.NodeType == XmlNodeType.Element && n.Name == name ) l.Add( n );
			}
			return l;
		}

		/// <summary>
		/// Every child element, whatever its name (no text, comment or whitespace nodes).
		/// </summary>
		public static List<XmlNode> SelectNodesAll( XmlNode parent )
		{
			List<XmlNode> l = new List<XmlNode>();
			if( parent == null ) return l;
			foreach( XmlNode n in parent.ChildNodes )
			{
				if( n.NodeType == XmlNodeType.Element ) l.Add( n );
			}
			return l;
		}
	}
}
