using System;
using System.Reflection;
using System.Xml;
using Zenbenia.Unity.Motion;
using Zenbenia.Xml;

namespace Zenbenia.Unity.Talk
{
	/// <summary>
	/// One row of table_sub_script: a stage command a script line calls by its cd_subID. New picks
	/// the subclass from the "type" attribute (an SCType name) and fills every public field from
	/// the attribute of the same name. DELAY, HIDE_BASE_UI and VIEW_BASE_UI need only this base.
	/// </summary>
	public class TalkSubScript
	{
		public enum SCType
		{
			REMOVE, CLEAR_LAYER, ADD_CHR, ADD_IMG, ADD_SPINE, CHANGE_NAME, SET, DELAY, HIDE_BASE_UI,
			VIEW_BASE_UI, SET_SKIPABLE, MOTION, MOTION_SLIDER, MOTION_VIBRATE, SELECTION, RESERVE_IDX,
			MUSIC, SND, MOVIE, BG, BG_DIRECT, REVERSE, FOCUS, PLACE, CUSTOM,
		}

		public SCType type { get; private set; }
		/// <summary>Frames the script waits after this sub-script.</summary>
		public int delay { get; private set; }

		/// <summary>
		/// Null for a missing node or an unknown type, which the player skips.
		/// </summary>
		public static TalkSubScript New( XmlNode node )
		{
			SCType t;
			if( node == null || !Enum.TryParse( GXMLConvert.ToString( node, "type" ), out t ) || !Enum.IsDefined( t ) )
			{
				return null;
			}
			TalkSubScript ss;
			switch( t )
			{
			case SCType.REMOVE:			ss = new TalkSubScriptObjectRemove(); break;
			case SCType.CLEAR_LAYER:	ss = new TalkSubScriptClearLayer(); break;
			case SCType.ADD_CHR:		ss = new TalkSubScriptAddChr(); break;
			case SCType.ADD_IMG:		ss = new TalkSubScriptAddImg(); break;
			case SCType.ADD_SPINE:		ss = new TalkSubScriptAddSpine(); break;
			case SCType.CHANGE_NAME:	ss = new TalkSubScriptChangeName(); break;
			case SCType.SET:			ss = new TalkSubScriptSet(); break;
			case SCType.SET_SKIPABLE:	ss = new TalkSubScriptSetSkipable(); break;
			case SCType.MOTION:			ss = new TalkSubScriptMotion(); break;
			case SCType.MOTION_SLIDER:	ss = new TalkSubScriptMotionSlider(); break;
			case SCType.MOTION_VIBRATE:	ss = new TalkSubScriptMotionVibrate(); break;
			case SCType.SELECTION:		ss = new TalkSubScriptSelection(); break;
			case SCType.RESERVE_IDX:	ss = new TalkSubScriptReserveIDX(); break;
			case SCType.MUSIC:			ss = new TalkSubScriptMus(); break;
			case SCType.SND:			ss = new TalkSubScriptSnd(); break;
			case SCType.MOVIE:			ss = new TalkSubScriptMovie(); break;
			case SCType.BG:				ss = new TalkSubScriptBG(); break;
			case SCType.BG_DIRECT:		ss = new TalkSubScriptBGDirect(); break;
			case SCType.REVERSE:		ss = new TalkSubScriptReverse(); break;
			case SCType.FOCUS:			ss = new TalkSubScriptFocus(); break;
			case SCType.PLACE:			ss = new TalkSubScriptPlace(); break;
			case SCType.CUSTOM:			ss = new TalkSubScriptCustom(); break;
			default:					ss = new TalkSubScript(); break;
			}
			ss.type = t;
			ss.delay = GXMLConvert.ToInt32( node, "delay" );
			ss.Read( node );
			return ss;
		}

		/// <summary>
		/// A missing attribute keeps the field's initial value. has_k and hasK tell whether
		/// attribute k is there; lists are "|"-separated; motion data comes from the &lt;m&gt; children.
		/// </summary>
		void Read( XmlNode node )
		{
			foreach( FieldInfo f in GetType().GetFields( BindingFlags.Public | BindingFlags.Instance ) )
			{
				string key = f.Name;
				if( key.StartsWith( "has" ) )
				{
					key = key.StartsWith( "has_" ) ? key.Substring( 4 ) : char.ToLowerInvariant( key[3] ) + key.Substring( 4 );
					f.SetValue( this, node.Attributes[key] != null );
					continue;
				}
				if( f.FieldType == typeof( GMotionDataSet ) )
				{
					f.SetValue( this, GMotionDataSet.New( node ) );
					continue;
				}
				if( f.FieldType == typeof( string ) )
				{
					f.SetValue( this, GXMLConvert.ToString( node, key ) );
					continue;
				}
				if( node.Attributes[key] == null )
				{
					continue;
				}
				if( f.FieldType == typeof( int ) )
				{
					f.SetValue( this, GXMLConvert.ToInt32( node, key ) );
				}
				else if( f.FieldType == typeof( float ) )
				{
					f.SetValue( this, GXMLConvert.ToFloat( node, key, 0f ) );
				}
				else if( f.FieldType == typeof( bool ) )
				{
					f.SetValue( this, GXMLConvert.ToBoolean( node, key ) );
				}
				else if( f.FieldType == typeof( string[] ) )
				{
					f.SetValue( this, GXMLConvert.ToString( node, key ).Split( '|' ) );
				}
				else if( f.FieldType == typeof( int[] ) )
				{
					f.SetValue( this, Array.ConvertAll( GXMLConvert.ToString( node, key ).Split( '|' ), s => { int i; int.TryParse( s, out i ); return i; } ) );
				}
			}
		}
	}
}
