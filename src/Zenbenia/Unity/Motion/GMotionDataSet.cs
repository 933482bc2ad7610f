using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Zenbenia.Xml;

namespace Zenbenia.Unity.Motion
{
	/// <summary>
	/// Motion data read from the &lt;m&gt; children of an XML node, one step each, played in order:
	/// &lt;m frames="20" x=".." alpha=".."/&gt; for a GMotion (only the attributes given move),
	/// dx/dy (units per frame) for a GMotionSlider, power (units) for a GMotionVibrate.
	/// </summary>
	public class GMotionDataSet
	{
		static readonly string[] __keys = { "x", "alpha", "dx", "dy", "power" };

		public class Step
		{
			public int frames;
			public Dictionary<string, float> values = new Dictionary<string, float>();

			public float Get( string key )
			{
				float v;
				return values.TryGetValue( key, out v ) ? v : 0f;
			}
		}

		public List<Step> steps = new List<Step>();

		/// <summary>Null when the node has no &lt;m&gt; step.</summary>
		public static GMotionDataSet New( XmlNode node )
		{
			List<XmlNode> nodes = GXMLConvert.SelectNodes( node, "m" );
			if( nodes.Count == 0 )
			{
				return null;
			}
			GMotionDataSet data = new GMotionDataSet();
			foreach( XmlNode n in nodes )
			{
				Step st = new Step();
				st.frames = GXMLConvert.ToInt32( n, "frames" );
				foreach( string key in __keys )
				{
					if( n.Attributes[key] != null )
					{
						st.values[key] = GXMLConvert.ToFloat( n, key, 0f );
					}
				}
				data.steps.Add( st );
			}
			return data;
		}

		public static GMotion CreateMotionFromData( GameObject target, GMotionDataSet data )
		{
			GMotion m = null;
			foreach( Step st in data.steps )
			{
				m = ( m == null ) ? GMotion.New( target, st.frames, false ) : m.NextStep( st.frames );
				float v;
				if( st.values.TryGetValue( "x", out v ) )
				{
					m.SetMotionX( v, 0f );
				}
				if( st.values.TryGetValue( "alpha", out v ) )
				{
					m.SetMotionAlpha( v, 0f );
				}
			}
			return m;
		}
	}
}
