using System.Xml;
using Zenbenia.Unity.Motion;

namespace Zenbenia.Unity.Talk
{
	// The TalkSubScript family: one class per SCType that carries parameters. Every member reads
	// the attribute of the same name; has_*/hasScale/hasY tell whether that attribute is present.

	public class TalkSubScriptObjectRemove : TalkSubScript
	{
		public string name;
		/// <summary>Alpha lost per frame; 0 or less removes at once.</summary>
		public float speed;
		internal TalkSubScriptObjectRemove( SCType t, XmlNode n ) : base( t, n )
		{
			name = Str( n, "name" );
			speed = Float( n, "speed" );
		}
	}

	public class TalkSubScriptClearLayer : TalkSubScript
	{
		public string layer;
		public float speed;
		internal TalkSubScriptClearLayer( SCType t, XmlNode n ) : base( t, n )
		{
			layer = Str( n, "layer" );
			speed = Float( n, "speed" );
		}
	}

	public class TalkSubScriptAddChr : TalkSubScript
	{
		public string value_of_chr;
		public string name;
		public bool isDirectApproch;
		public int pos, pos_max;
		public bool hasScale, hasY;
		public float scale, y;
		internal TalkSubScriptAddChr( SCType t, XmlNode n ) : base( t, n )
		{
			value_of_chr = Str( n, "value_of_chr" );
			name = Str( n, "name" );
			isDirectApproch = Bool( n, "isDirectApproch" );
			// Slot 1 of 1 is the centre, as Place's own default.
			pos = Int( n, "pos", 1 );
			pos_max = Int( n, "pos_max", 1 );
			hasScale = Has( n, "scale" );
			scale = Float( n, "scale", 1f );
			hasY = Has( n, "y" );
			y = Float( n, "y" );
		}
	}

	public class TalkSubScriptAddImg : TalkSubScript
	{
		public string layer, file, name;
		public float x, y, scale;
		internal TalkSubScriptAddImg( SCType t, XmlNode n ) : base( t, n )
		{
			layer = Str( n, "layer" );
			file = Str( n, "file" );
			name = Str( n, "name" );
			x = Float( n, "x" );
			y = Float( n, "y" );
			scale = Float( n, "scale", 1f );
		}
	}

	public class TalkSubScriptAddSpine : TalkSubScript
	{
		public string path, animate, layer, name;
		public float x, y, scale, rotation;
		public bool isRepeat;
		internal TalkSubScriptAddSpine( SCType t, XmlNode n ) : base( t, n )
		{
			path = Str( n, "path" );
			animate = Str( n, "animate" );
			layer = Str( n, "layer" );
			name = Str( n, "name" );
			x = Float( n, "x" );
			y = Float( n, "y" );
			scale = Float( n, "scale", 1f );
			rotation = Float( n, "rotation" );
			isRepeat = Bool( n, "isRepeat" );
		}
	}

	public class TalkSubScriptChangeName : TalkSubScript
	{
		public string name, name_new;
		internal TalkSubScriptChangeName( SCType t, XmlNode n ) : base( t, n )
		{
			name = Str( n, "name" );
			name_new = Str( n, "name_new" );
		}
	}

	public class TalkSubScriptSet : TalkSubScript
	{
		public string name;
		public bool has_x, has_y, has_alpha, has_rotation, has_scaleX, has_scaleY, has_visible;
		public float x, y, alpha, rotation, scaleX, scaleY;
		public bool visible;
		internal TalkSubScriptSet( SCType t, XmlNode n ) : base( t, n )
		{
			name = Str( n, "name" );
			has_x = Has( n, "x" );					x = Float( n, "x" );
			has_y = Has( n, "y" );					y = Float( n, "y" );
			has_alpha = Has( n, "alpha" );			alpha = Float( n, "alpha", 1f );
			has_rotation = Has( n, "rotation" );	rotation = Float( n, "rotation" );
			has_scaleX = Has( n, "scaleX" );		scaleX = Float( n, "scaleX", 1f );
			has_scaleY = Has( n, "scaleY" );		scaleY = Float( n, "scaleY", 1f );
			has_visible = Has( n, "visible" );		visible = Bool( n, "visible" );
		}
	}

	public class TalkSubScriptSetSkipable : TalkSubScript
	{
		public bool isSkipable;
		internal TalkSubScriptSetSkipable( SCType t, XmlNode n ) : base( t, n )
		{
			isSkipable = Bool( n, "isSkipable" );
		}
	}

	/// <summary>Tweens from the row's &lt;m&gt; steps (see GMotionDataSet); target is a layer or else a named object.</summary>
	public class TalkSubScriptMotion : TalkSubScript
	{
		public string layer, name;
		public GMotionDataSet motion_set;
		internal TalkSubScriptMotion( SCType t, XmlNode n ) : base( t, n )
		{
			layer = Str( n, "layer" );
			name = Str( n, "name" );
			motion_set = GMotionDataSet.New( n );
		}
	}

	public class TalkSubScriptMotionSlider : TalkSubScript
	{
		public string layer, name;
		public GMotionDataSet motion;
		internal TalkSubScriptMotionSlider( SCType t, XmlNode n ) : base( t, n )
		{
			layer = Str( n, "layer" );
			name = Str( n, "name" );
			motion = GMotionDataSet.New( n );
		}
	}

	public class TalkSubScriptMotionVibrate : TalkSubScript
	{
		public string layer, name;
		public GMotionDataSet motion;
		internal TalkSubScriptMotionVibrate( SCType t, XmlNode n ) : base( t, n )
		{
			layer = Str( n, "layer" );
			name = Str( n, "name" );
			motion = GMotionDataSet.New( n );
		}
	}

	/// <summary>select_texts="Yes|No" indexs="10|20": each option jumps to a script index.</summary>
	public class TalkSubScriptSelection : TalkSubScript
	{
		public string title;
		public int count;
		public string[] select_texts;
		public int[] indexs;
		internal TalkSubScriptSelection( SCType t, XmlNode n ) : base( t, n )
		{
			title = Str( n, "title" );
			string s = Str( n, "select_texts" );
			select_texts = s.Length > 0 ? s.Split( '|' ) : new string[0];
			count = select_texts.Length;
			string[] idx = Str( n, "indexs" ).Split( '|' );
			indexs = new int[count];
			for( int i = 0; i < count && i < idx.Length; i++ )
			{
				int.TryParse( idx[i], out indexs[i] );
			}
		}
	}

	public class TalkSubScriptReserveIDX : TalkSubScript
	{
		public int index;
		internal TalkSubScriptReserveIDX( SCType t, XmlNode n ) : base( t, n )
		{
			index = Int( n, "index" );
		}
	}

	public class TalkSubScriptMus : TalkSubScript
	{
		public bool isPlay;
		public string file;
		public float volume;
		internal TalkSubScriptMus( SCType t, XmlNode n ) : base( t, n )
		{
			isPlay = Bool( n, "isPlay", true );
			file = Str( n, "file" );
			volume = Float( n, "volume", 1f );
		}
	}

	public class TalkSubScriptSnd : TalkSubScript
	{
		public string file;
		public float volume;
		internal TalkSubScriptSnd( SCType t, XmlNode n ) : base( t, n )
		{
			file = Str( n, "file" );
			volume = Float( n, "volume", 1f );
		}
	}

	public class TalkSubScriptMovie : TalkSubScript
	{
		public string file;
		internal TalkSubScriptMovie( SCType t, XmlNode n ) : base( t, n )
		{
			file = Str( n, "file" );
		}
	}

	public class TalkSubScriptBG : TalkSubScript
	{
		public string file;
		internal TalkSubScriptBG( SCType t, XmlNode n ) : base( t, n )
		{
			file = Str( n, "file" );
		}
	}

	public class TalkSubScriptBGDirect : TalkSubScript
	{
		public string file;
		internal TalkSubScriptBGDirect( SCType t, XmlNode n ) : base( t, n )
		{
			file = Str( n, "file" );
		}
	}

	public class TalkSubScriptReverse : TalkSubScript
	{
		public string name;
		internal TalkSubScriptReverse( SCType t, XmlNode n ) : base( t, n )
		{
			name = Str( n, "name" );
		}
	}

	public class TalkSubScriptFocus : TalkSubScript
	{
		public string name;
		internal TalkSubScriptFocus( SCType t, XmlNode n ) : base( t, n )
		{
			name = Str( n, "name" );
		}
	}

	public class TalkSubScriptPlace : TalkSubScript
	{
		public string name;
		public int pos, pos_max, motion_frame;
		internal TalkSubScriptPlace( SCType t, XmlNode n ) : base( t, n )
		{
			name = Str( n, "name" );
			pos = Int( n, "pos", 1 );
			pos_max = Int( n, "pos_max", 1 );
			motion_frame = Int( n, "motion_frame" );
		}
	}

	public class TalkSubScriptCustom : TalkSubScript
	{
		public string cmd, text;
		internal TalkSubScriptCustom( SCType t, XmlNode n ) : base( t, n )
		{
			cmd = Str( n, "cmd" );
			text = Str( n, "text" );
		}
	}
}
