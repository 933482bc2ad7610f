/*
 * Holds one brush stroke that paints softness properties onto cake vertices, and parses lists of
 * them from XML. Missing attributes default to 0, except the rates, which default to 1 so that the
 * motion is not scaled away. The pivot flag is applied to the whole list, and GCake uses it to
 * flip y.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Zenbenia.Xml;

namespace Zenbenia.Unity.Cake
{
	/// <summary>
	/// Class GCakeBrush.
	/// Started at Sun Nov 19 20:52:58 JST 2017
	/// </summary>
	public class GCakeBrush
	{
		public bool isPivotLeftTop;
		public bool isAdd;
		public float x;
		public float y;
		public float radius;
		public float strength;
		public float elastic;
		public float resist;
		public float rate_v;
		public float rate_h;

		public GCakeBrush()
		{
		}

		public void ParseFromXML( XmlNode tx_brush )
		{
			isAdd = GXMLConvert.ToBoolean( tx_brush, "isAdd" );
			x = GXMLConvert.ToFloat( tx_brush, "x", 0 );
			y = GXMLConvert.ToFloat( tx_brush, "y", 0 );
			radius = GXMLConvert.ToFloat( tx_brush, "radius", 0 );
			strength = GXMLConvert.ToFloat( tx_brush, "strength", 0 );
			elastic = GXMLConvert.ToFloat( tx_brush, "elastic", 0 );
			resist = GXMLConvert.ToFloat( tx_brush, "resist", 0 );
			// A default of 1 leaves the displacement on that axis unscaled; a default of 0 would
			// freeze the axis.
			rate_v = GXMLConvert.ToFloat( tx_brush, "rate_v", 1 );
			rate_h = GXMLConvert.ToFloat( tx_brush, "rate_h", 1 );
		}


		static public List<GCakeBrush> ParseListFromXml( XmlNode nd, String s_node_name, bool bIsPivotLeftTop )
		{
			List<GCakeBrush> l = new List<GCakeBrush>();
			List<XmlNode> list = GXMLConvert.SelectNodes( nd, s_node_name );
			foreach( XmlNode tx_brush in list )
			{
				GCakeBrush o = new GCakeBrush();
				o.ParseFromXML( tx_brush );
				// Every brush in one call shares the same pivot flag.
				o.isPivotLeftTop = bIsPivotLeftTop;
				l.Add(o);
			}
			return l;
		}

	}
}
