using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Zenbenia.Xml;

namespace Zenbenia.Unity.Motion
{
	/// <summary>
	/// Motion data read from the &lt;m&gt; children of an XML node, one step each, played in order:
	/// &lt;m frames="20" ease="0.5" x=".." y=".." alpha=".." scale=".." rotation=".."/&gt; for a
	/// GMotion (only the attributes given move), dx/dy (units per frame) for a GMotionSlider, power
	/// (units) for a GMotionVibrate. frames="0" makes a slider or vibration step run until removed.
	/// </summary>
	public class GMotionDataSet
	{
		static readonly string[] __keys = { "x", "y", "alpha", "scale", "rotation", "dx", "dy", "power" };
		static readonly GMotion.Prop[] __props = { GMotion.Prop.X, GMotion.Prop.Y, GMotion.Prop.ALPHA, GMotion.Prop.SCALE, GMotion.Prop.ROTATION };

		public class Step
		{
			public int frames;
			public float ease;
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
				st.ease = GXMLConvert.ToFloat( n, "ease", 0f );
				foreach( string key in __keys )
				{
					if( n.Attributes != null && n.Attributes[key] != null )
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
				for( int i = 0; i < __props.Length; i++ )
				{
					float v;
					if( st.values.TryGetValue( __keys[i], out v ) )
					{
						m.SetMotion( __props[i], v, st.ease );
					}
				}
			}
			return m;
		}
	}
}
