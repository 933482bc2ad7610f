namespace Zenbenia.Unity.Talk
{
	/// <summary>
	/// One step of a script line: a piece of text to show, a sub-script to run, or a legacy
	/// command line. delay counts frames after the act (0 on a STRING means the player's term).
	/// </summary>
	public class TalkScriptAct
	{
		public enum Type
		{
			STRING,
			SUB_SCRIPT,
			CUSTOM,
		}

		public Type type;
		public string text;
		public int delay;
		public TalkSubScript subscript;
		public string custom;

		public TalkScriptAct(Type t)
		{
			type = t;
		}
	}
}
