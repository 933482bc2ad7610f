using Zenbenia.Unity.Motion;

namespace Zenbenia.Unity.Talk
{
	// The TalkSubScript family: one class per SCType that carries parameters. TalkSubScript.New
	// fills each public field from the attribute of the same name; initial values are the defaults.

	public class TalkSubScriptObjectRemove : TalkSubScript
	{
		public string name;
		/// <summary>Alpha lost per frame; 0 or less removes at once.</summary>
		public float speed;
	}

	public class TalkSubScriptClearLayer : TalkSubScript
	{
		public string layer;
		public float speed;
	}

	public class TalkSubScriptAddChr : TalkSubScript
	{
		public string value_of_chr, name;
		public bool isDirectApproch;
		// Slot 1 of 1 is the centre, as Place's own default.
		public int pos = 1, pos_max = 1;
		public bool hasScale, hasY;
		public float scale = 1f, y;
	}

	public class TalkSubScriptAddImg : TalkSubScript
	{
		public string layer, file, name;
		public float x, y, scale = 1f;
	}

	public class TalkSubScriptAddSpine : TalkSubScript
	{
		public string path, animate, layer, name;
		public float x, y, scale = 1f, rotation;
		public bool isRepeat;
	}

	public class TalkSubScriptChangeName : TalkSubScript
	{
		public string name, name_new;
	}

	public class TalkSubScriptSet : TalkSubScript
	{
		public string name;
		public bool has_x, has_y, has_alpha, has_rotation, has_scaleX, has_scaleY, has_visible;
		public float x, y, alpha, rotation, scaleX, scaleY;
		public bool visible;
	}

	public class TalkSubScriptSetSkipable : TalkSubScript
	{
		public bool isSkipable;
	}

	/// <summary>Target: a layer when set, else the named object.</summary>
	public class TalkSubScriptMotion : TalkSubScript
	{
		public string layer, name;
		public GMotionDataSet motion_set;
	}

	public class TalkSubScriptMotionSlider : TalkSubScript
	{
		public string layer, name;
		public GMotionDataSet motion;
	}

	public class TalkSubScriptMotionVibrate : TalkSubScript
	{
		public string layer, name;
		public GMotionDataSet motion;
	}

	/// <summary>select_texts="Yes|No" indexs="10|20": each option jumps to a script index.</summary>
	public class TalkSubScriptSelection : TalkSubScript
	{
		public string title;
		public string[] select_texts = new string[0];
		public int[] indexs = new int[0];
		public int count { get { return select_texts.Length; } }
	}

	public class TalkSubScriptReserveIDX : TalkSubScript
	{
		public int index;
	}

	public class TalkSubScriptMus : TalkSubScript
	{
		public bool isPlay = true;
		public string file;
		public float volume = 1f;
	}

	public class TalkSubScriptSnd : TalkSubScript
	{
		public string file;
		public float volume = 1f;
	}

	public class TalkSubScriptMovie : TalkSubScript
	{
		public string file;
	}

	public class TalkSubScriptBG : TalkSubScript
	{
		public string file;
	}

	public class TalkSubScriptBGDirect : TalkSubScript
	{
		public string file;
	}

	public class TalkSubScriptReverse : TalkSubScript
	{
		public string name;
	}

	public class TalkSubScriptFocus : TalkSubScript
	{
		public string name;
	}

	public class TalkSubScriptPlace : TalkSubScript
	{
		public string name;
		public int pos = 1, pos_max = 1, motion_frame;
	}

	public class TalkSubScriptCustom : TalkSubScript
	{
		public string cmd, text;
	}
}
