using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;
using Zenbenia.Unity;
using Zenbenia.Unity.IO;
using Zenbenia.Unity.Sound;
using Zenbenia.Unity.SpineUtil;
using Zenbenia.Unity.Talk;

namespace CA.UI.Talk
{
	/// <summary>
	/// The game's dialogue player: plays the talk file CAPath.data_path + "talk/&lt;tid&gt;.xml" over the
	/// UI root and disposes itself at the end (EVENT_DISPOSE). File names in the talk (images,
	/// characters, backgrounds, Spine skeletons, sounds) are paths under CAPath.data_path; an
	/// image without extension is looked up as .png, then .jpg, and missing art shows blank.
	/// </summary>
	public class CATalk : TalkPlayer
	{
		// Frames between two characters of the text.
		private const int FRAME_TEXT_TERM = 2;
		// Frames a movie holds the talk; there is no movie decoder, so its length is this.
		private const int FRAME_MOVIE = 60;
		private const float STAGE_W = 1024f;

		private UILabel			_lb_log			= null;

		/// <summary>
		/// Never null. bSkipToEnd: the skip button ends the whole talk at once (isSkipToEnd). A talk
		/// that cannot be read or has no line disposes on the next frame.
		/// </summary>
		public static CATalk	New( string tid, bool bSkipToEnd )
		{
			GameObject go = new GameObject( "CATalk_" + tid );
			GUnity.AddChildTo( go, CAPlay.trans.gameObject );
			CATalk talk = go.AddComponent<CATalk>();
			talk.Init();
			talk.isSkipToEnd = bSkipToEnd;
			talk.isAutoDispose = true;
			talk.BuildUI();

			XmlDocument doc = null;
			try {
				string path = CAPath.data_path + "talk/" + tid + ".xml";
				if ( File.Exists (path) ) {
					doc = new XmlDocument ();
					doc.Load (path);
				}
			} catch ( System.Exception e ) {
				Debug.LogWarning ("CATalk: cannot read talk " + tid + ": " + e.Message);
				doc = null;
			}
			if ( doc != null )
				talk.SetTalkXML (doc.DocumentElement);
			if ( talk.__scripts_len <= 0 ) {
				// Callers listen for EVENT_DISPOSE after New returns, so it comes a frame later.
				talk.StartCoroutine (talk.DisposeLater ());
				return talk;
			}
			talk.StartTalk ();
			return talk;
		}

		private IEnumerator		DisposeLater()
		{
			yield return null;
			Dispose ();
		}

		/// <summary>
		/// Text box and name box at the bottom, the next button over the text box, skip and log
		/// at the top right.
		/// </summary>
		private void			BuildUI()
		{
			GameObject bg_text = CAUIBuild.Texture ("bg_text", null, 0, -200, (int)STAGE_W - 24, 160).gameObject;
			UILabel lb_text = CreateTextField ();
			GameObject bg_name = CAUIBuild.Texture ("bg_name", null, -380, -100, 220, 40).gameObject;
			UILabel lb_name = CAUIBuild.Label ("lb_name", null, -380, -100, string.Empty);
			GSimpleButton btn_next = CAButton.New ("btn_next", null, 0, -200, STAGE_W, 176, string.Empty);
			GameObject touch_help = CAUIBuild.Label ("touch_help", null, 480, -260, "▼").gameObject;
			GSimpleButton btn_skip = CAButton.New ("btn_skip", null, 440, 250, 120, 50, CAText.Get ("TALK_SKIP"));
			GSimpleButton btn_log = CAButton.New ("btn_log", null, 300, 250, 120, 50, CAText.Get ("TALK_LOG"));
			SetPlayerUI (bg_text, lb_text, bg_name, lb_name, btn_next, touch_help, btn_skip, btn_log, FRAME_TEXT_TERM);
		}

		protected override UILabel		CreateTextField()
		{
			return CAUIBuild.Label ("lb_text", null, 0, -200, string.Empty);
		}

		//------------------------------------------------------------
		// Stage objects
		//------------------------------------------------------------
		/// <summary>
		/// The file under the data folder; without extension the first of .png and .jpg found.
		/// </summary>
		private static string	DataFile( string file, params string[] exts )
		{
			string path = CAPath.data_path + file;
			if ( File.Exists (path) || Path.HasExtension (file) )
				return path;
			foreach ( string ext in exts ) {
				if ( File.Exists (path + ext) )
					return path + ext;
			}
			return path;
		}

		private static GameObject	NewImage( string file )
		{
			GLoaderTexture gtx = new GLoaderTexture (DataFile (file, ".png", ".jpg"));
			return GTextureObject.NewWith (gtx, file).gameObject;
		}

		protected override GameObject	CreateCharacter( string value_of_chr )
		{
			return NewImage (value_of_chr);
		}

		protected override GameObject	CreateImg( string fileName )
		{
			return NewImage (fileName);
		}

		protected override GameObject	GetTexture( string s_filename )
		{
			return NewImage (s_filename);
		}

		protected override GSpine		CreateSpine( string filePath, string animate )
		{
			return GSpine.New (DataFile (filePath, ".json"), animate);
		}

		//------------------------------------------------------------
		// Sound, movie
		//------------------------------------------------------------
		protected override GSound		CreateVoice( string voice )
		{
			return CAPlay.snd.CreateSound (voice);
		}

		protected override void			MusicPlay( string fileName, float volume )
		{
			base.MusicPlay (fileName, volume);
			CAPlay.snd.MusicPlay (fileName, volume);
		}

		protected override void			MusicStop()
		{
			CAPlay.snd.MusicStop ();
		}

		protected override void			MusicSetVolume( float f )
		{
			CAPlay.snd.MusicSetVolume (f);
		}

		protected override void			SoundPlay( string fileName, float volume )
		{
			CAPlay.snd.SoundPlay (fileName, volume);
		}

		/// <summary>
		/// Shows the movie's screen over the stage and holds the talk while it plays.
		/// </summary>
		protected override void			MoviePlay( string fileName )
		{
			GameObject movie = CAUIBuild.Texture ("movie", _layer_pop.transform, 0, 0, (int)STAGE_W, 576).gameObject;
			_isWaitingCoroutine = true;
			StartCoroutine (PlayMovie (movie));
		}

		private IEnumerator		PlayMovie( GameObject movie )
		{
			for ( int i = 0; i < FRAME_MOVIE; ++i )
				yield return null;
			Destroy (movie);
			_isWaitingCoroutine = false;
		}

		//------------------------------------------------------------
		// Log, selection
		//------------------------------------------------------------
		protected override void			ShowLog()
		{
			if ( _lb_log == null )
				_lb_log = CAUIBuild.Label ("lb_log", _layer_pop.transform, 0, 0, string.Empty);
			StringBuilder sb = new StringBuilder ();
			foreach ( TalkLog l in _log ) {
				if ( l.Name.Length > 0 )
					sb.Append (l.Name).Append (": ");
				sb.Append (l.Text).Append ('\n');
			}
			GNGUI.SetText (_lb_log, sb.ToString ());
			GUnity.SetActive (_lb_log, true);
			_isShowLog = true;
		}

		protected override void			HideLog()
		{
			GUnity.SetActive (_lb_log, false);
			_isShowLog = false;
		}

		/// <summary>
		/// The title over one button per option, stacked from the top.
		/// </summary>
		protected override TalkUISelection	CreateSelectionUI( string sTitle, int count, string[] select_texts, int[] indexs )
		{
			GameObject go = new GameObject ("selection");
			go.AddComponent<UIPanel> ();
			TalkUISelection sel = go.AddComponent<TalkUISelection> ();
			sel.indexs = indexs;
			float top = 40f * count;
			CAUIBuild.Label ("title", go.transform, 0, top + 40f, sTitle);
			for ( int k = 0; k < count; ++k ) {
				int pick = k;
				CAButton btn = CAButton.New ("select_" + k, go.transform, 0, top - 80f * k, 480, 60, select_texts[k]);
				sel.eventManager.AddEventListener (btn, EVENT_CLICK, (e) => { sel.Select (pick); });
			}
			return sel;
		}
	}
}
