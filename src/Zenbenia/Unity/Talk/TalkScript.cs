using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Zenbenia.Xml;

namespace Zenbenia.Unity.Talk
{
	/// <summary>
	/// One row of table_script turned into acts. The "text" markup gives one STRING act per
	/// visible character (NGUI tags ride whole with the next one), "\n" a newline, "{id}" the
	/// sub-script of that id, "{!CMD arg}" a legacy command, "{{" and "}}" literal braces.
	/// </summary>
	public class TalkScript
	{
		// NGUI BBCode: [-], [b] [i] [u] [s] [c] [sub] [sup] and their closers, [url=..], colours.
		static readonly Regex __tag = new Regex( @"\G\[(-|/?(b|i|u|s|c|sub|sup|url)|url=[^\]]*|[0-9a-fA-F]{2}|[0-9a-fA-F]{6}|[0-9a-fA-F]{8})\]" );

		public string name { get; private set; }
		public string textPlain { get; private set; }
		public string chr_on { get; private set; }
		public string voice { get; private set; }
		public bool isSingleSubScript { get; private set; }
		public TalkSubScript.SCType singleSubScriptType { get; private set; }
		public bool isAutoPlayNext { get; private set; }
		public List<TalkScriptAct> script_acts { get; private set; }
		public int max_acts { get { return script_acts.Count; } }

		TalkScript()
		{
			script_acts = new List<TalkScriptAct>();
		}

		public static TalkScript New( XmlNode node, TalkPlayer player )
		{
			TalkScript s = new TalkScript();
			s.name = GXMLConvert.ToString( node, "name" );
			s.chr_on = GXMLConvert.ToString( node, "chr_on" );
			s.voice = GXMLConvert.ToString( node, "voice" );
			s.Parse( GXMLConvert.ToString( node, "text" ), player );

			if( s.max_acts == 1 && s.script_acts[0].type == TalkScriptAct.Type.SUB_SCRIPT && s.script_acts[0].subscript != null )
			{
				s.isSingleSubScript = true;
				s.singleSubScriptType = s.script_acts[0].subscript.type;
			}
			// A line with nothing to read goes on by itself.
			s.isAutoPlayNext = s.textPlain.Length == 0 || GXMLConvert.ToBoolean( node, "auto" );
			return s;
		}

		void Parse( string text, TalkPlayer player )
		{
			StringBuilder plain = new StringBuilder();
			string tags = string.Empty;
			int i = 0;
			while( i < text.Length )
			{
				char c = text[i];
				string ch;
				if( ( c == '{' || c == '}' ) && i + 1 < text.Length && text[i + 1] == c )
				{
					ch = c.ToString();
					i += 2;
				}
				else if( c == '{' && text.IndexOf( '}', i ) > i )
				{
					int end = text.IndexOf( '}', i );
					string body = text.Substring( i + 1, end - i - 1 );
					i = end + 1;
					TalkScriptAct act;
					if( body.StartsWith( "!" ) )
					{
						act = new TalkScriptAct( TalkScriptAct.Type.CUSTOM );
						act.custom = body.Substring( 1 );
					}
					else
					{
						act = new TalkScriptAct( TalkScriptAct.Type.SUB_SCRIPT );
						act.subscript = player.GetSubScript( body );
					}
					script_acts.Add( act );
					continue;
				}
				else if( c == '\\' && i + 1 < text.Length && text[i + 1] == 'n' )
				{
					ch = "\n";
					i += 2;
				}
				else if( c == '[' && __tag.IsMatch( text, i ) )
				{
					string tag = __tag.Match( text, i ).Value;
					tags += tag;
					i += tag.Length;
					continue;
				}
				else
				{
					// A surrogate pair is one visible character.
					int n = ( char.IsHighSurrogate( c ) && i + 1 < text.Length ) ? 2 : 1;
					ch = text.Substring( i, n );
					i += n;
				}
				AddString( tags + ch, plain );
				tags = string.Empty;
			}
			// Tags after the last character close it: they join the last STRING act.
			if( tags.Length > 0 )
			{
				TalkScriptAct last = script_acts.FindLast( a => a.type == TalkScriptAct.Type.STRING );
				if( last != null )
				{
					last.text += tags;
					plain.Append( tags );
				}
				else
				{
					AddString( tags, plain );
				}
			}
			textPlain = plain.ToString();
		}

		void AddString( string s, StringBuilder plain )
		{
			TalkScriptAct act = new TalkScriptAct( TalkScriptAct.Type.STRING );
			act.text = s;
			script_acts.Add( act );
			plain.Append( s );
		}

		public void Dispose()
		{
			script_acts.Clear();
		}
	}
}
