using System;
using System.Xml;
using Zenbenia.Xml;

namespace Zenbenia.Unity.Talk
{
	/// <summary>
	/// One row of table_sub_script: a stage command a script line calls by its cd_subID. New picks
	/// the subclass from the "type" attribute (an SCType name); the other attributes are named like
	/// the subclass members. DELAY, HIDE_BASE_UI and VIEW_BASE_UI need only this base.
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

		protected TalkSubScript( SCType t, XmlNode node )
		{
			type = t;
			delay = GXMLConvert.ToInt32( node, "delay" );
		}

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
			switch( t )
			{
			case SCType.REMOVE:			return new TalkSubScriptObjectRemove( t, node );
			case SCType.CLEAR_LAYER:	return new TalkSubScriptClearLayer( t, node );
			case SCType.ADD_CHR:		return new TalkSubScriptAddChr( t, node );
			case SCType.ADD_IMG:		return new TalkSubScriptAddImg( t, node );
			case SCType.ADD_SPINE:		return new TalkSubScriptAddSpine( t, node );
			case SCType.CHANGE_NAME:	return new TalkSubScriptChangeName( t, node );
			case SCType.SET:			return new TalkSubScriptSet( t, node );
			case SCType.SET_SKIPABLE:	return new TalkSubScriptSetSkipable( t, node );
			case SCType.MOTION:			return new TalkSubScriptMotion( t, node );
			case SCType.MOTION_SLIDER:	return new TalkSubScriptMotionSlider( t, node );
			case SCType.MOTION_VIBRATE:	return new TalkSubScriptMotionVibrate( t, node );
			case SCType.SELECTION:		return new TalkSubScriptSelection( t, node );
			case SCType.RESERVE_IDX:	return new TalkSubScriptReserveIDX( t, node );
			case SCType.MUSIC:			return new TalkSubScriptMus( t, node );
			case SCType.SND:			return new TalkSubScriptSnd( t, node );
			case SCType.MOVIE:			return new TalkSubScriptMovie( t, node );
			case SCType.BG:				return new TalkSubScriptBG( t, node );
			case SCType.BG_DIRECT:		return new TalkSubScriptBGDirect( t, node );
			case SCType.REVERSE:		return new TalkSubScriptReverse( t, node );
			case SCType.FOCUS:			return new TalkSubScriptFocus( t, node );
			case SCType.PLACE:			return new TalkSubScriptPlace( t, node );
			case SCType.CUSTOM:			return new TalkSubScriptCustom( t, node );
			}
			return new TalkSubScript( t, node );
		}

		protected static bool Has( XmlNode node, string key )
		{
			return node.Attributes != null && node.Attributes[key] != null;
		}

		protected static string Str( XmlNode node, string key )
		{
			return GXMLConvert.ToString( node, key );
		}

		protected static float Float( XmlNode node, string key, float def = 0f )
		{
			return GXMLConvert.ToFloat( node, key, def );
		}

		protected static int Int( XmlNode node, string key, int def = 0 )
		{
			return GXMLConvert.ToInt32( node, key, def );
		}

		protected static bool Bool( XmlNode node, string key, bool def = false )
		{
			return Has( node, key ) ? GXMLConvert.ToBoolean( node, key ) : def;
		}
	}
}
