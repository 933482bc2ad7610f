/*
 * Plays a scripted talk scene loaded from XML: each script node becomes a TalkScript whose acts
 * run one per frame, or several per frame when they have no delay, showing text, placing and
 * moving characters and images, playing sound and opening choices. The call order is Init to build
 * the layer tree, SetPlayerUI to attach widgets under the UI layer, SetTalkXML to load the
 * scripts, then StartTalk. After that, Update drives RunScript, which pulls acts through
 * SetNextScriptAct and RunSubScript. Taps on the next, skip and log buttons, together with
 * selection events, change shared flags that decide whether the player advances, jumps to a
 * reserved index, fast-forwards or exits. Subclasses supply every asset, sound, log view and
 * selection UI through the abstract hooks.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Zenbenia;
using Zenbenia.Xml;
using Zenbenia.Unity.Talk;
using Zenbenia.Unity;
using Zenbenia.Unity.Sound;
using Zenbenia.Unity.SpineUtil;
using Zenbenia.Unity.Motion;

namespace Zenbenia.Unity.Talk
{
	/// <summary>
	/// Base for concrete talk players. This class only sequences scripts and lays out objects; it
	/// never loads assets itself.
	/// </summary>
	public abstract class TalkPlayer : GMonoBehaviour
	{
		/// <summary>
		/// Dispatched once by StartTalk, and by ExitTalkPlayer when isAutoDispose is false.
		/// </summary>
		public const string EVENT_TALK_START = "OnTalkStart";
		public const string EVENT_TALK_END = "OnTalkEnd";

		private const string TABLE_SCRIPT = "table_script";

		/// <summary>
		/// UIPanel depths for the front, UI and pop layers and for selection panels, so a choice
		/// draws above everything else. The front value is also used as the Z offset: +1000 for the
		/// bg layer and -1000 for the front layer.
		/// </summary>
		protected const int DEPTH_LAYER_FRONT = 1000;
		protected const int DEPTH_LAYER_UI = 2000;
		protected const int DEPTH_LAYER_POP = 3000;
		protected const int DEPTH_SELECTION = 4000;

		/// <summary>
		/// Built by Init under this object. GetLayer maps the LAYER_* names onto these fields.
		/// </summary>
		protected GameObject _layer_root;
		protected GameObject _layer_bg;
		protected GameObject _layer_chr;
		protected GameObject _layer_front;
		protected GameObject _layer_ui;
		protected GameObject _layer_pop;

		/// <summary>
		/// Supplied by SetPlayerUI and parented under _layer_ui, so BaseUIHide and BaseUIView fade
		/// them all together.
		/// </summary>
		protected GameObject _bg_text;
		protected GSimpleButton _button_next;
		protected GameObject _touch_help;
		UILabel _label_text;

		GameObject _bg_name;
		UILabel _label_name;

		GSimpleButton _button_skip;
		GSimpleButton _button_log;

		/// <summary>
		/// _isSkipable lets the skip button turn skip mode on. isSkipToEnd makes the same button
		/// end and exit the whole talk at once.
		/// </summary>
		protected bool _isSkipable;
		public bool isSkipToEnd = false;

		/// <summary>
		/// Frames to wait after a text act that has no delay of its own. SetPlayerUI keeps this at
		/// 1 or more.
		/// </summary>
		protected int _config_frame_display_text_term;

		/// <summary>
		/// The running script, the index of its next act, the frames left before that act may run,
		/// and the act that ran last.
		/// </summary>
		protected TalkScript _display_script;
		protected int _display_script_index;
		protected int _display_script_delay;
		protected TalkScriptAct _display_script_act;

		/// <summary>
		/// Counts StartScript calls; every 21st call runs Resources.UnloadUnusedAssets and resets
		/// the count.
		/// </summary>
		int _count_for_clear_memory;

		/// <summary>
		/// Filled by SetTalkXML from the table_files entries and the voice of each script. It stays
		/// as it was (null at first) when there are none.
		/// </summary>
		protected string[] _files_download;
		/// <summary>
		/// The script "index" value to jump to on the next StartNextScript. A value of 0 or less
		/// means no jump is reserved.
		/// </summary>
		protected int _reserved_script_index;

		/// <summary>
		/// Place spreads slots across this width, centered on x = 0.
		/// </summary>
		protected float _screen_w = 1024f;
		protected float _screen_h = 512f;

		/// <summary>
		/// Fade speed used when the REMOVE custom command removes an object and when SetBG clears
		/// the old background.
		/// </summary>
		protected float _speed_disappear = 0.05f;

		/// <summary>
		/// _objects holds every named object GetObject can find. _chrs is the character subset that
		/// Focus tints.
		/// </summary>
		private List<UnityEngine.GameObject> _objects = new List<UnityEngine.GameObject>();
		private List<UnityEngine.GameObject> _chrs = new List<UnityEngine.GameObject>();


		public const string LAYER_ROOT = "root";
		public const string LAYER_BG = "bg";
		public const string LAYER_CHR = "chr";
		public const string LAYER_FRONT = "front";
		public const string LAYER_POP = "pop";

		/// <summary>
		/// When true, ExitTalkPlayer disposes this player instead of dispatching EVENT_TALK_END.
		/// </summary>
		[HideInInspector] public bool isAutoDispose;

		/// <summary>
		/// Voice of the current script. It is stopped and disposed when the next non-sub-script
		/// script starts, and on Dispose.
		/// </summary>
		GSound _voice;

		/// <summary>
		/// Parallel arrays: __scripts_indexs[i] is the "index" attribute of __scripts[i], and
		/// __sub_scripts_ids[i] is the cd_subID of __sub_scripts[i].
		/// </summary>
		protected List<XmlNode> __scripts;
		protected int[] __scripts_indexs;
		protected int __scripts_len;
		protected List<XmlNode> __sub_scripts;
		protected string[] __sub_scripts_ids;
		protected int __sub_scripts_len;

		/// <summary>
		/// Position in __scripts. It is -1 before the first script, and equal to __scripts_len once
		/// the talk has ended.
		/// </summary>
		int __index_playing_script;
		/// <summary>
		/// _isTalking runs from StartNextScript until EndTalk. _isScriptActRunning stays true while
		/// the current script still has acts. _isFastText makes the remaining text acts run without
		/// delay.
		/// </summary>
		bool _isTalking;
		bool _isSkipMode;
		bool _isFastText;
		protected bool _isWaitingCoroutine;
		protected bool _isShowLog;
		/// <summary>
		/// Frame of the last handled button event. The buttons listen to both click and OnGTouchUp,
		/// and this lets only the first event in a frame take effect.
		/// </summary>
		protected int _frame_last_click_ui;
		protected bool _isShowSelection;
		bool _isScriptActRunning;

		/// <summary>
		/// One entry for each script that has plain text, appended in StartNextScript in play
		/// order.
		/// </summary>
		protected List<TalkLog> _log = new List<TalkLog>();
		/// <summary>
		/// Read-only name and text pair. A null or empty name is stored as an empty string.
		/// </summary>
		public class TalkLog
		{
			public TalkLog(string s_Name,string s_Text)
			{
				Name = string.IsNullOrEmpty(s_Name) ? string.Empty : s_Name;
				Text = s_Text;
			}

			public string Name {
				get;
				private set;
			}
			public string Text{
				get;
				private set;
			}
		}

		protected TalkPlayer()
			: base()
		{
		}

		public int add_text_term
		{
			get
			{
				return _config_frame_display_text_term;
			}
		}


		/// <summary>
		/// Clears the labels first, while they are still referenced. It then releases the script
		/// lists, the current script and the UI references, and stops the voice.
		/// </summary>
		public override void Dispose(EventManager evtm = null)
		{
			ClearTexts();
			base.Dispose(evtm);
			if(_log != null)
			{
				_log.Clear();
			}
			_log = null;
			if(__scripts != null)
			{
				__scripts.Clear();
			}
			__scripts = null;
			__scripts_len = 0;
			if(__sub_scripts != null)
			{
				__sub_scripts.Clear();
			}
			__sub_scripts = null;
			__sub_scripts_len = 0;
			if(_display_script != null)
			{
				_display_script.Dispose();
			}
			_display_script = null;
			_layer_root = null;
			_layer_bg = null;
			_bg_name = null;
			_label_name = null;
			_bg_text = null;
			if(_voice != null)
			{
				_voice.Stop();
			}
			_voice = null;
		}

		/// <summary>
		/// Builds root -&gt; bg, chr, front, ui and pop under this object. bg sits at Z +1000 and
		/// front at Z -1000. front, ui and pop get UIPanels with depths 1000, 2000 and 3000. This
		/// must run before SetPlayerUI and before any sub-script that targets a layer.
		/// </summary>
		protected virtual void Init()
		{
			_layer_root = new GameObject("layer_root");
			GUnity.AddChildTo(_layer_root, base.gameObject, true, true);

			_layer_bg = new GameObject("layer_bg");
			GUnity.AddChildTo(_layer_bg, _layer_root, true, true);
			GUnity.SetZ(_layer_bg, DEPTH_LAYER_FRONT);

			_layer_chr = new GameObject("layer_chr");
			GUnity.AddChildTo(_layer_chr, _layer_root, true, true);

			_layer_front = new GameObject("layer_front");
			UIPanel layer_p_front = _layer_front.AddComponent<UIPanel>();
			layer_p_front.depth = DEPTH_LAYER_FRONT;
			GUnity.AddChildTo(_layer_front, _layer_root, true, true);
			GUnity.SetZ(_layer_front, -DEPTH_LAYER_FRONT);

			_layer_ui = new GameObject("layer_ui");
			UIPanel layer_p_ui = _layer_ui.AddComponent<UIPanel>();
			layer_p_ui.depth = DEPTH_LAYER_UI;
			GUnity.AddChildTo(_layer_ui, _layer_root, true, true);

			_layer_pop = new GameObject("layer_pop");
			UIPanel layer_p_pop = _layer_pop.AddComponent<UIPanel>();
			layer_p_pop.depth = DEPTH_LAYER_POP;
			GUnity.AddChildTo(_layer_pop, _layer_root, true, true);
		}



		protected bool isSkipMode
		{
			get
			{
				return _isSkipMode;
			}
		}

		protected bool isFastText
		{
			get
			{
				return _isFastText;
			}
		}

		/// <summary>
		/// Reads the table_script children in document order along with their "index" values, the
		/// table_sub_script children keyed by cd_subID, and the download list. Setting the position
		/// to -1 makes the next StartNextScript start at script 0.
		/// </summary>
		public void SetTalkXML(XmlNode xml)
		{
			XmlNode xml_scripts = GXMLConvert.SelectSingleNode(xml, TABLE_SCRIPT);
			__scripts = GXMLConvert.SelectNodesAll(xml_scripts);
			__scripts_len = __scripts.Count;
			__scripts_indexs = new int[__scripts_len];
			for (int i = 0;i < __scripts_len;i++)
			{
				__scripts_indexs[i] = GXMLConvert.ToInt32(__scripts[i], "index");
			}
			XmlNode xml_sub_scripts = GXMLConvert.SelectSingleNode(xml, "table_sub_script");
			__sub_scripts = GXMLConvert.SelectNodesAll(xml_sub_scripts);
			__sub_scripts_len = __sub_scripts.Count;
			__sub_scripts_ids = new string[__sub_scripts_len];
			for (int i = 0; i < __sub_scripts_len; i++)
			{
				XmlNode subscript = __sub_scripts[i];
				__sub_scripts_ids[i] = GXMLConvert.ToString(subscript, "cd_subID");
			}

			List<string> l_files_download = new List<string>();

			XmlNode xml_files = GXMLConvert.SelectSingleNode(xml, "table_files");
			List<XmlNode> l_file = GXMLConvert.SelectNodes(xml_files, "fr");
			int l_file_i_len = l_file.Count;
			for (int l_file_i = 0;l_file_i < l_file_i_len;l_file_i++)
			{
				XmlNode l_file_node = l_file[l_file_i];
				if(l_file_node == null)
				{
					continue;
				}
				string sFilePath = GXMLConvert.ToString(l_file_node, "file");
				// Only non-empty paths are listed. Voices are appended after the table_files
				// entries.
				if(sFilePath.Length > 0)
				{
					l_files_download.Add(sFilePath);
				}
			}

			for (int i = 0; i < __scripts_len; i++)
			{
				XmlNode script = __scripts[i];
				if (script == null)
				{
					continue;
				}
				string vc = GXMLConvert.ToString(script, "voice");
				if(vc.Length > 0)
				{
					l_files_download.Add(vc);
				}
			}

			if(l_files_download.Count > 0)
			{
				_files_download = l_files_download.ToArray();
			}

			__index_playing_script = -1;
		}

		/// <summary>
		/// Reparents each supplied widget under _layer_ui. The next, skip and log buttons are wired
		/// to both click and touch-up. The touch hint starts hidden, and so does the skip button
		/// until SetSkipable shows it.
		/// </summary>
		public void SetPlayerUI(GameObject bg_text, UILabel lb_text, GameObject bg_name, UILabel label_name, GSimpleButton btn_next
			, GameObject bm_touch_help, GSimpleButton btn_skip, GSimpleButton btn_log, int frameDisplayTextTerm)
		{
			_bg_text = bg_text;
			GUnity.AddChildTo(bg_text, _layer_ui, true, false);

			_label_text = lb_text;
			if(_label_text != null)
			{
				GUnity.AddChildTo(_label_text.gameObject, _layer_ui, true, false);
			}

			_button_next = btn_next;
			if(_button_next != null)
			{
				GUnity.AddChildTo(_button_next.gameObject, _layer_ui, true, false);
				eventManager.AddEventListener(_button_next, EVENT_CLICK, OnClickNext);
				eventManager.AddEventListener(_button_next, "OnGTouchUp", OnClickNext);
			}


			_touch_help = bm_touch_help;
			if(_touch_help != null)
			{
				GUnity.AddChildTo(_touch_help.gameObject, _layer_ui, true, false);
			}
			GUnity.ActiveOff(_touch_help);


			_bg_name = bg_name;
			GUnity.AddChildTo(_bg_name, _layer_ui, true, false);

			_label_name = label_name;
			if(_label_name != null)
			{
				GUnity.AddChildTo(_label_name.gameObject, _layer_ui, true, false);
			}


			_button_skip = btn_skip;
			if(_button_skip != null)
			{
				GUnity.AddChildTo(_button_skip.gameObject, _layer_ui, true, false);
				GUnity.ActiveOff(_button_skip);
				eventManager.AddEventListener(_button_skip, EVENT_CLICK, EFOnDownSkip);
				eventManager.AddEventListener(_button_skip, "OnGTouchUp", EFOnDownSkip);
			}

			_button_log = btn_log;
			if(_button_log != null)
			{
				GUnity.AddChildTo(_button_log.gameObject, _layer_ui, true, false);
				eventManager.AddEventListener(_button_log, EVENT_CLICK, EFOnDownLog);
				eventManager.AddEventListener(_button_log, "OnGTouchUp", EFOnDownLog);
			}

			// A term below 1 becomes 1. For example, 0 makes each text act without its own delay
			// wait one frame.
			_config_frame_display_text_term = frameDisplayTextTerm;
			if(_config_frame_display_text_term < 1)
			{
				_config_frame_display_text_term = 1;
			}
		}

		/// <summary>
		/// Shows or hides the skip button to match. Turning skipping off also ends any skip mode
		/// already running.
		/// </summary>
		public void SetSkipable(bool b)
		{
			_isSkipable = b;
			if(_button_skip != null)
			{
				GUnity.SetActive(_button_skip, _isSkipable);
			}
			if(!_isSkipable)
			{
				_isSkipMode = false;
			}
		}

		/// <summary>
		/// Ignored while the log or a selection is open, and for a second event in the same frame.
		/// With isSkipToEnd set, the talk ends and exits at once. Otherwise the tap toggles skip
		/// mode, but it can only switch it on while _isSkipable is true.
		/// </summary>
		void EFOnDownSkip(GEvent e)
		{
			if(_isShowLog || _isShowSelection)
			{
				return;
			}
			if(_frame_last_click_ui == Time.frameCount)
			{
				return;
			}
			_frame_last_click_ui = Time.frameCount;

			if (isSkipToEnd)
			{
				EndTalk();
				ExitTalkPlayer();
			}
			else
			{
				if (_isSkipMode)
				{
					_isSkipMode = false;
					return;
				}
				if (_isSkipable)
				{
					_isSkipMode = true;
				}
			}
		}

		/// <summary>
		/// Toggles the log. It is blocked only by an open selection, so the log stays closable by
		/// this button.
		/// </summary>
		void EFOnDownLog(GEvent e)
		{
			if(_isShowSelection)
			{
				return;
			}
			if(_frame_last_click_ui == Time.frameCount)
			{
				return;
			}
			_frame_last_click_ui = Time.frameCount;
			if(_isShowLog)
			{
				HideLog();
			}
			else
			{
				ShowLog();
			}
		}

		/// <summary>
		/// Called when a selection opens, so skip mode stops at the choice.
		/// </summary>
		void OnReleseSkip()
		{
			_isSkipMode = false;
		}


		/// <summary>
		/// Needs SetTalkXML first, since StartNextScript reads the loaded scripts.
		/// </summary>
		public void StartTalk()
		{
			dispatchEvent(EVENT_TALK_START);
			SetSkipable(true);
			StartNextScript();
		}

		/// <summary>
		/// Handles three states in order. While acts are still running, the tap only turns on fast
		/// text. Once the acts are done, it advances to the next script. After EndTalk has set the
		/// position to __scripts_len, it exits. Before StartTalk none of these match and the tap
		/// does nothing.
		/// </summary>
		void OnClickNext(GEvent e = null)
		{
			if(_isShowLog || _isShowSelection)
			{
				return;
			}
			if(_frame_last_click_ui == Time.frameCount)
			{
				return;
			}
			_frame_last_click_ui = Time.frameCount;

			if (_isScriptActRunning)
			{
				_isFastText = true;
			}
			else if (_isTalking)
			{
				StartNextScript();
			}
			else if (__index_playing_script >= __scripts_len)
			{
				ExitTalkPlayer();
			}
		}

		/// <summary>
		/// Either disposes this player through StartDispose or tells listeners the talk is over,
		/// depending on isAutoDispose.
		/// </summary>
		void ExitTalkPlayer()
		{
			if(isAutoDispose)
			{
				StartDispose();
			}
			else
			{
				dispatchEvent(EVENT_TALK_END);
			}
		}

		/// <summary>
		/// Hook for subclasses that need to do work before or instead of Dispose.
		/// </summary>
		protected virtual void StartDispose()
		{
			Dispose();
		}

		/// <summary>
		/// Does nothing while a selection is open. A reserved jump looks for the first script whose
		/// "index" matches, and the reservation is cleared whether or not it matches. For example,
		/// with indexes [10, 20, 30], reserving 30 moves to position 2, while reserving 99 falls
		/// back to the next position. Past the last script the talk ends.
		/// </summary>
		protected void StartNextScript()
		{
			if(_isShowSelection)
			{
				return;
			}

			_isTalking = true;

			bool l_SCRIPT_JUMPED = false;
			if (_reserved_script_index > 0)
			{
				for (int i = 0;i < __scripts_len;i++)
				{
					if(__scripts_indexs[i] == _reserved_script_index)
					{
						__index_playing_script = i;
						l_SCRIPT_JUMPED = true;
						break;
					}
				}
				_reserved_script_index = 0;
			}

			if(!l_SCRIPT_JUMPED)
			{
				__index_playing_script++;
			}

			if (__index_playing_script < __scripts_len)
			{
				XmlNode script = __scripts[__index_playing_script];
				TalkScript talk_script = TalkScript.New(script, this);
				if (!string.IsNullOrEmpty(talk_script.textPlain))
				{
					_log.Add(new TalkLog(talk_script.name, talk_script.textPlain));
				}
				StartScript(talk_script);
			}
			else
			{
				EndTalk();
			}
		}

		/// <summary>
		/// Setting the position to __scripts_len is what lets OnClickNext take its exit branch.
		/// Skipping is also turned off.
		/// </summary>
		protected void EndTalk()
		{
			_isTalking = false;
			__index_playing_script = __scripts_len;
			SetSkipable(false);
		}

		/// <summary>
		/// A script made of one SELECTION sub-script keeps the previous text visible under the
		/// choice; any other script clears the text. Scripts made of a single sub-script skip
		/// focus, name and voice handling. Focus goes to chr_on when it is set, otherwise to the
		/// speaker name. Errors while creating or playing the voice are swallowed.
		/// </summary>
		protected void StartScript(TalkScript script)
		{
			bool isClear = true;
			if(script.isSingleSubScript)
			{
				if(script.singleSubScriptType == TalkSubScript.SCType.SELECTION)
				{
					isClear = false;
				}
			}
			if(isClear)
			{
				ClearTexts();
			}

			if (_display_script != null)
			{
				_display_script.Dispose();
			}
			_count_for_clear_memory++;
			if(_count_for_clear_memory > 20)
			{
				_count_for_clear_memory = 0;
				Resources.UnloadUnusedAssets();
			}

			_display_script = script;
			_display_script_delay = 0;
			_display_script_index = 0;

			if(!script.isSingleSubScript)
			{
				if(!string.IsNullOrEmpty(script.chr_on))
				{
					Focus(script.chr_on);
				}
				else
				{
					Focus(script.name);
				}

				SetNameText(script.name);

				try
				{
					if(_voice != null)
					{
						_voice.Stop();
						_voice.Dispose();
						_voice = null;
					}
					if(!string.IsNullOrEmpty(script.voice))
					{
						_voice = CreateVoice(script.voice);
						if(_voice != null)
						{
							_voice.loop = false;
							_voice.volume = 1f;
							_voice.Play();
						}
					}
				}
				catch
				{
				}
			}

			// Marks the acts as running for Update. It resets fast text and hides the touch hint
			// until EndScript shows it again.
			_isScriptActRunning = true;
			_isFastText = false;
			GUnity.SetActive(_touch_help, false);
		}

		void EndScript()
		{
			_isScriptActRunning = false;
			GUnity.SetActive(_touch_help, true);
			// Read here, before EndTalk may change the flags the branch below depends on.
			bool isAutoPlayNext = (_display_script != null && _display_script.isAutoPlayNext);
			// EndTalk runs while the last script is still shown, so the next tap (or auto-play)
			// exits instead of advancing, unless the script reserved a jump or shows a choice.
			if (__index_playing_script + 1 >= __scripts_len && _reserved_script_index <= 0 && !_isShowSelection)
			{
				EndTalk();
			}

			// On the last script EndTalk has just cleared _isTalking, so auto-play exits instead
			// of advancing.
			if(isAutoPlayNext)
			{
				if(_isTalking)
				{
					StartNextScript();
				}
				else
				{
					ExitTalkPlayer();
				}
			}
		}

		protected abstract UILabel CreateTextField();

		protected abstract GameObject CreateCharacter(string value_of_chr);

		protected abstract GameObject CreateImg(string fileName);

		protected abstract GSpine CreateSpine(string filePath, string animate);

		/// <summary>
		/// May return null; StartScript then plays no voice.
		/// </summary>
		protected abstract GSound CreateVoice(string voice);

		protected abstract void MusicStop();

		protected abstract void MusicSetVolume(float f);

		protected abstract void SoundPlay(string fileName, float volume);

		protected abstract void MoviePlay(string fileName);

		protected abstract void ShowLog();

		protected abstract void HideLog();

		protected abstract GameObject GetTexture(string s_filename);

		/// <summary>
		/// May return null, in which case no selection is shown. The UI must raise OnSelect with an
		/// int value, which becomes the reserved script index.
		/// </summary>
		protected abstract TalkUISelection CreateSelectionUI(string sTitle, int count, string[] select_texts, int[] indexs);

		/// <summary>
		/// Appends to the current label text, so successive text acts build up one line.
		/// </summary>
		protected virtual void AddText(string s)
		{
			if (isDisposed || _label_text == null)
				return;

			GNGUI.SetText(_label_text, _label_text.text + s);
		}
		/// <summary>
		/// Set by the base MusicPlay, so an override keeps it accurate only if it calls base.
		/// </summary>
		public bool hasMusicFromTalkPlayer{get; protected set;}
		protected virtual void MusicPlay(string fileName, float volume)
		{
			hasMusicFromTalkPlayer = true;
		}

		/// <summary>
		/// Takes a value of the form "chr/locate/max". For example, name "a" with "hero/2/3"
		/// creates character "hero", names it "a", and places it in slot 2 of 3. Any exception is
		/// swallowed and dp is returned as it stands at that point.
		/// </summary>
		protected GameObject CreateCharacterCustom(string name, string value_of_chr)
		{
			GameObject dp = null;
			try
			{
				string[] arr = value_of_chr.Split('/');
				string chr = arr[0];

				dp = CreateCharacter(chr);
				if(dp == null)
				{
					return null;
				}
				dp.name = name;

				AddChr(dp, false);
				Place(dp, arr, 1);
				BringForward(dp);
				_objects.Add(dp);
				_chrs.Add(dp);
			}
			catch
			{
			}
			return dp;
		}

		/// <summary>
		/// Takes a value of the form "name/locate[/max]". It moves an existing object and ignores
		/// unknown names.
		/// </summary>
		protected virtual void PlaceChr(string value_of_place)
		{
			try
			{
				string[] arr = value_of_place.Split('/');
				string name = arr[0];

				if(string.IsNullOrEmpty(name))
				{
					return;
				}

				GameObject dp = GetObject(name);
				if(dp == null)
				{
					return;
				}
				Place(dp, arr, 1);
			}
			catch
			{
			}
		}

		protected virtual void Place(string name, int iLocate, int iMax, int i_motion_frame = 0)
		{
			Place(GetObject(name), iLocate, iMax, i_motion_frame);
		}

		/// <summary>
		/// Reads the slot and the maximum from arr starting at idxbase. With no fields the object
		/// goes to slot 1 of 1, which is the center. One field means a slot out of 4, and two
		/// fields give the slot and the maximum. A parse error leaves the object where it is.
		/// </summary>
		void Place(GameObject go, string[] arr, int idxbase, int i_motion_frame = 0)
		{
			try
			{
				int locate = 1;
				int max = 1;
				if(arr.Length == idxbase){
					// AVOID ERR
				}
				else if (arr.Length == idxbase + 1){
					locate = int.Parse(arr[idxbase]);
					max = 4;
				}
				else if (arr.Length >= idxbase + 2){
					locate = int.Parse(arr[idxbase]);
					max = int.Parse(arr[idxbase + 1]);
				}
				
				Place(go, locate, max, i_motion_frame);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Computes x = -w/2 + idx * w/(max+1). With w = 1024 and max = 4 the gap is 204.8, so slot
		/// 1 is at -307.2 and slot 2 at -102.4. With max = 1, slot 1 is at 0. A positive motion
		/// frame count animates X instead of setting it.
		/// </summary>
		protected void Place(GameObject dp, int idx, int idx_max, int i_motion_frame = 0)
		{
			if(dp == null)
			{
				return;
			}
			float gap = _screen_w / (idx_max + 1);
			float v = _screen_w / -2 + gap * idx;
			if(i_motion_frame > 0)
			{
				GMotion.New(dp, i_motion_frame, false).SetMotionX(v, 0.5f);
			}
			else
			{
				GUnity.SetX(dp, v);
			}
		}

		/// <summary>
		/// Needs at least four "/" fields, but reads only the name, index and max.
		/// </summary>
		protected virtual void PlaceObject(string value_of_place)
		{
			try
			{
				string[] arr = value_of_place.Split('/');
				if(arr.Length < 4)
				{
					return;
				}
				string name = arr[0];

				if(string.IsNullOrEmpty(name))
				{
					return;
				}

				GameObject dp = GetObject(name);
				if(dp == null)
				{
					return;
				}
				int posIndex = int.Parse(arr[1]);
				int posMax = int.Parse(arr[2]);

				Place(dp, posIndex, posMax);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Brings the object forward. When it is a tracked character, it gets full color and every
		/// other character is dimmed to 0.6 grey, each keeping its own alpha. Objects without a
		/// parent are ignored.
		/// </summary>
		protected virtual void Focus(string obj_chr_name)
		{
			if(string.IsNullOrEmpty(obj_chr_name))
			{
				return;
			}
			GameObject focus = GetObject(obj_chr_name);
			if(focus == null)
			{
				return;
			}
			if(focus.transform.parent == null)
			{
				return;
			}
			BringForward(focus);

			if((_chrs != null) && _chrs.IndexOf(focus) >= 0)
			{
				for (int i = 0,i_len = _chrs.Count;i < i_len;i++)
				{
					GameObject chr = _chrs[i];
					if(chr == null)
					{
						continue;
					}
					GMonoBehaviour mchr = chr.GetComponent<GMonoBehaviour>();
					if(mchr == null)
					{
						continue;
					}
					mchr.SetColor((chr == focus) ?
					              new Color(1,1,1,mchr.alpha)
					              : new Color(0.6f,0.6f,0.6f,mchr.alpha)
					              , false);
				}
			}
		}

		void ClearTexts()
		{
			GNGUI.SetText(_label_name, string.Empty);
			GNGUI.SetText(_label_text, string.Empty);
		}

		/// <summary>
		/// An empty name hides both the name background and the name label.
		/// </summary>
		public void SetNameText(string s)
		{
			if(isDisposed)
			{
				return;
			}
			bool isSetv = !string.IsNullOrEmpty(s);
			GUnity.SetActive(_bg_name, isSetv);
			GUnity.SetActive(_label_name, isSetv);

			if(isSetv)
			{
				GNGUI.SetText(_label_name, s);
			}
		}

		public override void Update()
		{
			base.Update();
			if(_isTalking)
			{
				if(_isSkipMode && !_isScriptActRunning)
				{
					// Fast text is set after StartNextScript because StartScript resets it to
					// false. In skip mode this runs a new script on every frame whose acts have
					// finished.
					StartNextScript();
					_isFastText = true;
				}
				if (_isScriptActRunning)
				{
					RunScript();
				}
			}
		}
		
		/// <summary>
		/// Returns while a coroutine wait is flagged, and counts a pending delay down by one each
		/// frame. Otherwise it runs acts back to back until one sets a delay or the script ends,
		/// with at most 999 acts per frame. For example, acts with delays 0, 0 and 5 all run in one
		/// frame, and the next five frames only count down.
		/// </summary>
		void RunScript()
		{
			if (_display_script == null)
				return;

			if(_isWaitingCoroutine)
				return;

			if(_display_script_delay > 0)
			{
				_display_script_delay--;
				return;
			}

			int act_proc_count = 0;
			while (_display_script_delay <= 0 && ++act_proc_count < 1000)
			{
				if (isDisposed)
				{
					return;
				}

				if(_display_script_index >= _display_script.max_acts)
				{
					EndScript();		
					break;
				}
				
				SetNextScriptAct();
			}
		}

		/// <summary>
		/// Forces skip and fast text whether or not the talk is skipable.
		/// </summary>
		public void SkipScript()
		{
			if (_display_script == null)
				return;
			_isSkipMode = true;
			_isFastText = true;
		}

		/// <summary>
		/// The act index is advanced before the act runs, so an act that throws is skipped rather
		/// than retried. For a text act, fast text or skip mode gives it no delay, and otherwise a
		/// missing delay becomes the configured term; with a term of 3, such an act waits 3 frames.
		/// A custom act adds the frames its handler returns.
		/// </summary>
		void SetNextScriptAct()
		{
			int i = _display_script_index;
			_display_script_index ++;

			TalkScriptAct script_act = _display_script.script_acts[i];
			_display_script_act = script_act;
			_display_script_delay = script_act.delay;

			try
			{
				switch(script_act.type)
				{
				case TalkScriptAct.Type.STRING:
					AddText(script_act.text);
					if (_isFastText)
					{
						_display_script_delay = 0;
					}
					else if (_display_script_delay <= 0)
					{
						_display_script_delay = _config_frame_display_text_term;
					}
					if (_isSkipMode || _isFastText)
					{
						if (_display_script_delay > 0)
						{
							_display_script_delay = 0;
						}
					}
					break;
				case TalkScriptAct.Type.SUB_SCRIPT:
					RunSubScript(script_act);
					// Runs the next acts right away inside the sub-script step when the sub-script
					// set no delay, so the act after it shows in the same frame. A delay is left
					// whole for the next frames to count.
					if (_display_script_delay <= 0)
					{
						RunScript();
					}
					break;
				case TalkScriptAct.Type.CUSTOM:
					_display_script_delay += RunScriptActCustom(script_act.custom);
					break;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The sub-script delay replaces the current delay first. Actions that add to it afterward,
		/// such as AddChr's fade, stack on top of it, while MOVIE overwrites it with 60 frames.
		/// DELAY does nothing except set the delay.
		/// </summary>
		void RunSubScript(TalkScriptAct act)
		{
			if(act == null || act.subscript == null)
			{
				return;
			}
			TalkSubScript ssc = act.subscript;

			_display_script_delay = ssc.delay;

			switch(ssc.type)
			{
			case TalkSubScript.SCType.REMOVE:
				TalkSubScriptObjectRemove ss_remove = (TalkSubScriptObjectRemove)ssc;
				RemoveObject(ss_remove.name, ss_remove.speed);
				break;
			case TalkSubScript.SCType.CLEAR_LAYER:
				TalkSubScriptClearLayer ss_clear = (TalkSubScriptClearLayer)ssc;
				GameObject dp_clear = GetLayer(ss_clear.layer);
				ClearLayer(dp_clear, ss_clear.speed);
				break;
			// A new character is named for GetObject, placed, optionally scaled and moved in Y,
			// and registered in both lists.
			case TalkSubScript.SCType.ADD_CHR:
				TalkSubScriptAddChr ss_add_chr = (TalkSubScriptAddChr)ssc;
				GameObject dp_chr = CreateCharacter(ss_add_chr.value_of_chr);
				dp_chr.name = ss_add_chr.name;

				AddChr(dp_chr, ss_add_chr.isDirectApproch);
				Place(dp_chr, ss_add_chr.pos, ss_add_chr.pos_max);
				if(ss_add_chr.hasScale)
				{
					GUnity.SetScales(dp_chr, ss_add_chr.scale);
				}
				if(ss_add_chr.hasY)
				{
					GUnity.SetY(dp_chr, ss_add_chr.y);
				}
				BringForward(dp_chr);
				_objects.Add(dp_chr);
				_chrs.Add(dp_chr);
				break;
			case TalkSubScript.SCType.ADD_IMG:
				TalkSubScriptAddImg ss_add_img = (TalkSubScriptAddImg)ssc;
				GameObject dp_layer = GetLayer(ss_add_img.layer);
				if(dp_layer == null)
				{
					return;
				}
				GameObject dp_img = CreateImg(ss_add_img.file);
				if(dp_img == null)
				{
					return;
				}
				dp_img.name = ss_add_img.name;
				GUnity.AddChildTo(dp_img, dp_layer);
				GUnity.SetXY(dp_img, ss_add_img.x, ss_add_img.y);
				GUnity.SetScales(dp_img, ss_add_img.scale);
				BringForward(dp_img);
				_objects.Add(dp_img);
				break;
			case TalkSubScript.SCType.ADD_SPINE:
				TalkSubScriptAddSpine ss_add_spine = (TalkSubScriptAddSpine)ssc;
				ProcScript_ADD_SPINE(ss_add_spine);
				break;
			case TalkSubScript.SCType.CHANGE_NAME:
				TalkSubScriptChangeName ss_changename = (TalkSubScriptChangeName)ssc;
				GameObject dp_name = GetObject(ss_changename.name);
				if(dp_name != null && !string.IsNullOrEmpty(ss_changename.name_new))
				{
					dp_name.name = ss_changename.name_new;
				}
				break;
			case TalkSubScript.SCType.SET:
				TalkSubScriptSet ss_set = (TalkSubScriptSet)ssc;
				GameObject dp_target_to_set = GetObject(ss_set.name);
				if(dp_target_to_set != null)
				{
					if(ss_set.has_x)
					{
						GUnity.SetX(dp_target_to_set, ss_set.x);
					}
					if(ss_set.has_y)
					{
						GUnity.SetY(dp_target_to_set, ss_set.y);
					}
					if(ss_set.has_alpha)
					{
						GNGUI.SetAlpha(dp_target_to_set, ss_set.alpha);
					}
					if(ss_set.has_rotation)
					{
						GUnity.SetRotation(dp_target_to_set, ss_set.rotation);
					}
					if(ss_set.has_scaleX)
					{
						GUnity.SetScale(dp_target_to_set, ss_set.scaleX, GUnity.scaleY(dp_target_to_set));
					}
					if(ss_set.has_scaleY)
					{
						GUnity.SetScale(dp_target_to_set, GUnity.scaleX(dp_target_to_set), ss_set.scaleY);
					}
					if(ss_set.has_visible)
					{
						GUnity.SetActive(dp_target_to_set, ss_set.visible);
					}
				}
				break;
			case TalkSubScript.SCType.DELAY:
				break;
			case TalkSubScript.SCType.HIDE_BASE_UI:
				BaseUIHide();
				break;
			case TalkSubScript.SCType.VIEW_BASE_UI:
				BaseUIView();
				break;
			case TalkSubScript.SCType.SET_SKIPABLE:
				TalkSubScriptSetSkipable ss_setskipable = (TalkSubScriptSetSkipable)ssc;
				SetSkipable(ss_setskipable.isSkipable);
				break;
			case TalkSubScript.SCType.MOTION:
				TalkSubScriptMotion ss_motion = (TalkSubScriptMotion)ssc;
				ProcScript_MOTION(ss_motion);
				break;
			case TalkSubScript.SCType.MOTION_SLIDER:
				TalkSubScriptMotionSlider ss_motion_slider = (TalkSubScriptMotionSlider)ssc;
				ProcScript_MOTION_SLIDER(ss_motion_slider);
				break;
			case TalkSubScript.SCType.MOTION_VIBRATE:
				TalkSubScriptMotionVibrate ss_motion_vibrate = (TalkSubScriptMotionVibrate)ssc;
				ProcScript_MOTION_VIBRATE(ss_motion_vibrate);
				break;
			case TalkSubScript.SCType.SELECTION:
				TalkSubScriptSelection ss_selection = (TalkSubScriptSelection)ssc;
				ProcScript_SELECTION(ss_selection);
				break;
			case TalkSubScript.SCType.RESERVE_IDX:
				TalkSubScriptReserveIDX ss_reserve_idx = (TalkSubScriptReserveIDX)ssc;
				ProcScript_RESERVE_IDX(ss_reserve_idx);
				break;
			case TalkSubScript.SCType.MUSIC:
				TalkSubScriptMus ss_music = (TalkSubScriptMus)ssc;
				ProcScript_MUS(ss_music);
				break;
			case TalkSubScript.SCType.SND:
				TalkSubScriptSnd ss_snd = (TalkSubScriptSnd)ssc;
				ProcScript_SND(ss_snd);
				break;
			case TalkSubScript.SCType.MOVIE:
				TalkSubScriptMovie ss_movie = (TalkSubScriptMovie)ssc;
				ProcScript_MOVIE(ss_movie);
				_display_script_delay = 60;
				break;
			case TalkSubScript.SCType.BG:
				TalkSubScriptBG ss_bg = (TalkSubScriptBG)ssc;
				SetBG(ss_bg.file);
				break;
			case TalkSubScript.SCType.BG_DIRECT:
				TalkSubScriptBGDirect ss_bg_direct = (TalkSubScriptBGDirect)ssc;
				SetBGDirect(ss_bg_direct.file);
				break;
			case TalkSubScript.SCType.REVERSE:
				TalkSubScriptReverse ss_reverse = (TalkSubScriptReverse)ssc;
				ReverseObject(ss_reverse.name);
				break;
			case TalkSubScript.SCType.FOCUS:
				TalkSubScriptFocus ss_focus = (TalkSubScriptFocus)ssc;
				Focus(ss_focus.name);
				break;
			case TalkSubScript.SCType.PLACE:
				TalkSubScriptPlace ss_place = (TalkSubScriptPlace)ssc;
				Place(ss_place.name, ss_place.pos, ss_place.pos_max, ss_place.motion_frame);
				break;
			case TalkSubScript.SCType.CUSTOM:
				TalkSubScriptCustom ss_custom = (TalkSubScriptCustom)ssc;
				_display_script_delay += RunScriptActCustom(ss_custom.cmd, ss_custom.text);
				break;
			}
		}

		protected void OnAddUIObject()
		{
			GUnity.ActiveOff(this);
			GUnity.ActiveOn(this);
		}
		/// <summary>
		/// Cancels any motion already running on the UI layer so two fades don't conflict, then
		/// fades it to alpha 0 over 20 frames.
		/// </summary>
		protected virtual void BaseUIHide()
		{
			if(_layer_ui == null)
			{
				return;
			}
			GMotion.RemoveAllMotion(_layer_ui);
			GMotion.New(_layer_ui, 20, false).SetMotionAlpha(0f, 0f);
		}
		protected virtual void BaseUIView()
		{
			if(_layer_ui == null)
			{
				return;
			}
			GMotion.RemoveAllMotion(_layer_ui);
			GMotion.New(_layer_ui, 20, false).SetMotionAlpha(1f, 0f);
		}

		protected void RemoveObject(string s_name, float speed)
		{
			RemoveObject(GetObject(s_name), speed);
		}

		/// <summary>
		/// Unregisters the object first, so GetObject stops finding it even while it fades. In skip
		/// mode, or with a speed of 0 or less, it is destroyed now; otherwise it fades out and is
		/// destroyed by the fade.
		/// </summary>
		protected void RemoveObject(GameObject dp, float speed)
		{
            if (dp == null)
            {
                return;
            }
            RemoveObjectFromList(dp);

            if (_isSkipMode)
			{
				UnityEngine.Object.Destroy(dp);
			}
			else if(speed <= 0)
			{
				UnityEngine.Object.Destroy(dp);
			}
			else
			{
				GMotionFadeout.New(dp, speed, true);
			}
		}

		protected void RemoveObjectFromList(GameObject dp)
		{
			if(_objects != null)
			{
				_objects.Remove(dp);
			}
			if(_chrs != null)
			{
				_chrs.Remove(dp);
			}
		}

		/// <summary>
		/// Flips the object horizontally by negating X scale. Calling it twice restores the
		/// original.
		/// </summary>
		protected void ReverseObject(string s_name)
		{
			GameObject dp = GetObject(s_name);
			if(dp != null)
			{
				GUnity.SetScale(dp, GUnity.scaleX(dp) * -1f, GUnity.scaleY(dp));
			}
		}

		/// <summary>
		/// Unless skipping or told to appear directly, it fades in from 0.1 alpha over 20 frames
		/// and adds those 20 frames to the current delay, so the next act waits for the fade to
		/// finish.
		/// </summary>
		protected void AddChr(GameObject dp, bool isDirectApproch)
		{
			if(dp == null)
			{
				return;
			}
			if(_isSkipMode)
			{
			}
			else if(isDirectApproch)
			{
			}
			else
			{
				GNGUI.SetAlpha(dp, 0.1f);
				GMotion m = GMotion.New(dp, 20, false);
				m.SetMotionAlpha(1f, 0f);
				_display_script_delay += 20;
			}
			Vector3 sc = dp.transform.localScale;
			GUnity.AddChildTo(dp, _layer_chr);
			//SCALE IS CHANGED IN ADDCHILD
			dp.transform.localScale = sc;	
		}

		/// <summary>
		/// Each command is a prefix, one separator character, then an argument. For example,
		/// "CHRADD a/hero/2/3" gives name "a" and path "hero/2/3". BGDIRECT is tested before BG
		/// because it also starts with "BG". An unparsable MUSVOL sets volume 0, an unparsable
		/// RESERVE clears the jump, and SKIP enables skipping only for "1". All commands add no
		/// delay.
		/// </summary>
		protected virtual int RunScriptActCustom(string custom)
		{
			if(custom == null)
			{
				return 0;
			}
			if(custom.StartsWith("SND"))
			{
				try
				{
					string snd_filename = custom.Substring(4);
					SoundPlay(snd_filename, 1f);
				}
				catch
				{
				}
			}
			else if(custom.StartsWith("MUSON"))
			{
				try
				{
					string mus_filename = custom.Substring(6);
					MusicPlay(mus_filename, 1f);
				}
				catch
				{
				}
			}
			else if(custom.StartsWith("MUSOFF"))
			{
				try
				{
					MusicStop();
				}
				catch
				{
				}
			}
			else if(custom.StartsWith("MUSVOL"))
			{
				try
				{
					string f = custom.Substring(7);
					float fV = 0F;
					float.TryParse(f, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fV);
					MusicSetVolume(fV);
				}
				catch
				{
				}
			}
			else if(custom.StartsWith("BGDIRECT"))
			{
				try
				{
					string bg_filename = custom.Substring(9);
					SetBGDirect(bg_filename);
				}
				catch
				{
				}
			}
			else if(custom.StartsWith("BG"))
			{
				try
				{
					string bg_filename = custom.Substring(3);
					SetBG(bg_filename);
				}
				catch
				{
				}
			}
			else if(custom.StartsWith("CHRADD"))
			{
				try
				{
					string arg = custom.Substring(7);
					int idx = arg.IndexOf("/");
					string name = arg.Substring(0, idx);
					string path = arg.Substring(idx + 1);
					CreateCharacterCustom(name, path);
				}
				catch
				{
				}
			}
			else if(custom.StartsWith("SKIP"))
			{
				try
				{
					string arg = custom.Substring(5);
					bool b = arg.Equals("1");
					SetSkipable(b);
				}
				catch
				{
				}
			}
			else if(custom.StartsWith("REVERSE"))
			{
				try
				{
					string arg = custom.Substring(8);
					ReverseObject(arg);
				}
				catch
				{
				}
			}
			else if(custom.StartsWith("PLACE"))
			{
				try
				{
					string arg = custom.Substring(6);
					PlaceObject(arg);
				}
				catch
				{
				}
			}
			else if(custom.StartsWith("REMOVE"))
			{
				try
				{
					string arg = custom.Substring(7);
					RemoveObject(arg, _speed_disappear);
				}
				catch
				{
				}
			}
			else if(custom.StartsWith("FOCUS"))
			{
				try
				{
					string arg = custom.Substring(6);
					Focus(arg);
				}
				catch
				{
				}
			}
			else if(custom.StartsWith("RESERVE"))
			{
				try
				{
					string s_i = custom.Substring(8);
					int i = 0;
					int.TryParse(s_i, out i);
					ReserveScriptIndex(i);
				}
				catch
				{
				}
			}
			else if(custom.StartsWith("HIDEUI"))
			{
				BaseUIHide();
			}
			else if(custom.StartsWith("VIEWUI"))
			{
				BaseUIView();
			}
			return 0;
		}

		/// <summary>
		/// Hook for the CUSTOM sub-script; the return value is added to the current delay. The base
		/// adds none.
		/// </summary>
		protected virtual int RunScriptActCustom(string cmd, string text)
		{
			return 0;
		}

		

		/// <summary>
		/// Gives the object a Z one below the smallest Z among its parent's children, itself
		/// included. For example, with siblings at 0 and -1 it moves to -2.
		/// </summary>
		protected void BringForward(GameObject dp)
		{
			if(dp == null)
			{
				return;
			}
			Transform parent = dp.transform.parent;
			GUnity.SetZ(dp, GetZMin(parent) - 1);
		}

		/// <summary>
		/// Returns 0 when there is no parent or the parent has no children. Otherwise it sorts the
		/// children by Z ascending and takes the first.
		/// </summary>
		public float GetZMin(Transform parent)
		{
			if(parent == null)
			{
				return 0;
			}
			List<Transform> children = new List<Transform>();
			for (int i = 0,imax = parent.childCount;i < imax;i ++) 
			{
				children.Add(parent.GetChild(i));
			}
			
			if (children.Count <= 0)
			{
				return 0;
			}
			
			children.Sort(delegate(Transform s1,Transform s2) 
			                   {
				return GUnity.z(s1).CompareTo(GUnity.z(s2));
			});
			return GUnity.z(children[0]);
		}

		protected void ClearLayer(string s_layer, float speed)
		{
			GameObject dp = GetLayer(s_layer);
			ClearLayer(dp, speed);
		}

		/// <summary>
		/// Visits the children from last to first and removes each through RemoveObject. With skip
		/// mode or a speed of 0 or less they are destroyed immediately; otherwise each one fades at
		/// the given speed.
		/// </summary>
		protected void ClearLayer(GameObject target, float speed)
		{
			if(target == null)
			{
				return;
			}
			
			if(_isSkipMode || speed <= 0f)
			{
				for (int i = target.transform.childCount - 1;i >= 0;i --)
				{
					Transform dp = target.transform.GetChild(i);
					if(dp == null)
					{
						continue;
					}
					RemoveObject(dp.gameObject, 0);
				}
			}
			else 
			{
				for (int i = target.transform.childCount - 1;i >= 0;i --)
				{
					Transform dp = target.transform.GetChild(i);
					if(dp == null)
					{
						continue;
					}
					RemoveObject(dp.gameObject, speed);
				}
			}
		}

		/// <summary>
		/// A null name gives null, and any unknown name gives this player's own object.
		/// </summary>
		protected GameObject GetLayer(string s_layer)
		{
			if(s_layer == null)
			{
				return null;
			}
			switch(s_layer)
			{
			case LAYER_ROOT:
				return _layer_root;
			case LAYER_BG:
				return _layer_bg;
			case LAYER_CHR:
				return _layer_chr;
			case LAYER_FRONT:
				return _layer_front;
			case LAYER_POP:
				return _layer_pop;
			}
			return gameObject;
		}

		protected void AddObject(GameObject go)
		{
			if(_objects == null)
			{
				return;
			}
			_objects.Add(go);
		}

		/// <summary>
		/// First drops entries whose objects have been destroyed. If several objects share a name,
		/// the one added first is returned.
		/// </summary>
		protected GameObject GetObject(string s_name)
		{
			if(_objects == null)
			{
				return null;
			}
			_objects.RemoveAll(obj => obj == null);
			return _objects.Find(obj => obj.name == s_name);
		}

		/// <summary>
		/// Removes the old background at once and adds the new texture as "background" with no
		/// fade.
		/// </summary>
		private void SetBGDirect(string s_filename)
		{
			GameObject dp_bg = GetLayer(LAYER_BG);
			ClearLayer(dp_bg, 0);
			
			GameObject dp_bgimg = GetTexture(s_filename);
			dp_bgimg.name = "background";


			GUnity.AddChildTo(dp_bgimg, dp_bg);
			_objects.Add(dp_bgimg);
		}
		
		/// <summary>
		/// Fades the old background out at _speed_disappear while the new one fades in from 0.1
		/// alpha over 30 frames.
		/// </summary>
		private void SetBG(string s_filename)
		{
			GameObject dp_bg = GetLayer(LAYER_BG);
			ClearLayer(dp_bg, _speed_disappear);

			GameObject dp_bgimg = GetTexture(s_filename);
			dp_bgimg.name = "background";
			GUnity.AddChildTo(dp_bgimg, dp_bg);
			GNGUI.SetAlpha(dp_bgimg, 0.1f);
			GMotion m = GMotion.New(dp_bgimg, 30, false);
			m.SetMotionAlpha(1f, 0f);
			
			_objects.Add(dp_bgimg);
		}

		protected virtual void ProcScript_ADD_SPINE(TalkSubScriptAddSpine ssc)
		{
			GSpine sp = CreateSpine(ssc.path, ssc.animate);
            AddSpine(sp, ssc);
		}

        /// <summary>
        /// Registers and places the spine on the requested layer. A non-repeating spine removes
        /// itself and disposes when its track completes.
        /// </summary>
        protected void AddSpine(GSpine sp, TalkSubScriptAddSpine ssc)
        {
            if (sp == null)
            {
                return;
            }
            GameObject dp_layer = GetLayer(ssc.layer);
            if (dp_layer == null)
            {
                return;
            }
            _objects.Add(sp.gameObject);
            sp.name = ssc.name;
            GUnity.AddChildTo(sp.gameObject, dp_layer);
            GUnity.SetXY(sp, ssc.x, ssc.y);
            GUnity.SetScales(sp, ssc.scale);
            if (ssc.rotation != 0)
            {
                GUnity.SetRotation(sp, ssc.rotation);
            }
            BringForward(sp.gameObject);
            if (!ssc.isRepeat)
            {
                eventManager.AddEventListener(sp, "OnTrackComplete", delegate (GEvent ev)
                {
                    if (sp != null)
                    {
                        RemoveObject(sp.gameObject, 0);
                    }
                    sp.Dispose();
                });
            }
        }

		/// <summary>
		/// A layer target is reset to (0, 0) before its motion starts, and the whole step is
		/// skipped in skip mode. A named object always gets the motion, which is disposed right
		/// away in skip mode. The slider and vibrate variants below follow the same rules.
		/// </summary>
		private void ProcScript_MOTION(TalkSubScriptMotion ssc_motion)
		{
			if(ssc_motion.motion_set == null)
			{
				return;
			}
			
			GameObject dp_target = null;
			if(!string.IsNullOrEmpty(ssc_motion.layer))//LAYER
			{
				if(!_isSkipMode)
				{
					dp_target = GetLayer(ssc_motion.layer);
					if(dp_target == null)
					{
						return;
					}
					GUnity.SetXY(dp_target, 0, 0);
					GMotionDataSet.CreateMotionFromData(dp_target, ssc_motion.motion_set);
				}
			}
			else
			{
				dp_target = GetObject(ssc_motion.name);
				if(dp_target == null)
				{
					return;
				}
				GMotion dp_m = GMotionDataSet.CreateMotionFromData(dp_target, ssc_motion.motion_set);
				if(_isSkipMode)
				{
					dp_m.Dispose();
				}
			}
		}
		
		private void ProcScript_MOTION_SLIDER(TalkSubScriptMotionSlider ssc_motion_slider)
		{
			if(ssc_motion_slider.motion == null)
			{
				return;
			}
			
			GameObject dp_target = null;
			if(!string.IsNullOrEmpty(ssc_motion_slider.layer))//LAYER
			{
				if(!_isSkipMode)
				{
					dp_target = GetLayer(ssc_motion_slider.layer);
					if(dp_target == null)
					{
						return;
					}
					GUnity.SetXY(dp_target, 0, 0);
					GMotionSlider.CreateMotionFromData(dp_target, ssc_motion_slider.motion);
				}
			}
			else
			{
				dp_target = GetObject(ssc_motion_slider.name);
				if(dp_target == null)
				{
					return;
				}
				GMotionSlider m_slider = GMotionSlider.CreateMotionFromData(dp_target, ssc_motion_slider.motion);
				if(_isSkipMode)
				{
					m_slider.DisposeComponent();
				}
			}
		}
		
		private void ProcScript_MOTION_VIBRATE(TalkSubScriptMotionVibrate ssc_motion_vibrate)
		{
			if(ssc_motion_vibrate.motion == null)
			{
				return;
			}
			
			GameObject dp_target = null;
			if(!string.IsNullOrEmpty(ssc_motion_vibrate.layer))//LAYER
			{
				if(!_isSkipMode)
				{
					dp_target = GetLayer(ssc_motion_vibrate.layer);
					if(dp_target == null)
					{
						return;
					}
					GUnity.SetXY(dp_target, 0, 0);
					GMotionVibrate.CreateMotionFromData(dp_target, ssc_motion_vibrate.motion);
				}
			}
			else
			{
				dp_target = GetObject(ssc_motion_vibrate.name);
				if(dp_target == null)
				{
					return;
				}
				GMotionVibrate m_vib = GMotionVibrate.CreateMotionFromData(dp_target, ssc_motion_vibrate.motion);
				if(_isSkipMode)
				{
					m_vib.DisposeComponent();
				}
			}
		}

		/// <summary>
		/// Puts the selection above the pop layer and stops skip mode. While the selection is open,
		/// next, skip and StartNextScript are all blocked; the flag clears when the UI is selected
		/// or disposed.
		/// </summary>
		private void ProcScript_SELECTION(TalkSubScriptSelection ssc_selection)
		{
			TalkUISelection ui = CreateSelectionUI(ssc_selection.title, ssc_selection.count, ssc_selection.select_texts, ssc_selection.indexs);
			if(ui != null)
			{
                UIPanel ui_p = ui.GetComponent<UIPanel>();
                if (ui_p != null)
				{
                    ui_p.depth = DEPTH_SELECTION;
				}

                _isShowSelection = true;
                OnReleseSkip();
                eventManager.AddEventListener(ui, EVENT_DISPOSE, delegate (GEvent ev_dispose)
				{
					OnDisposeTarget(ev_dispose);
                    _isShowSelection = false;
				});
				eventManager.AddEventListener(ui, "OnSelect", EFOnSelectFromSelection);
				GUnity.AddChildTo(ui, this, true);
			}
		}

		private void ProcScript_RESERVE_IDX(TalkSubScriptReserveIDX ssc_reserve_idx)
		{
			ReserveScriptIndex(ssc_reserve_idx.index);
		}

		protected void ReserveScriptIndex(int i)
		{
			_reserved_script_index = i;
		}

		private void ProcScript_SND(TalkSubScriptSnd ssc_snd)
		{
			SoundPlay(ssc_snd.file, ssc_snd.volume);
		}

		private void ProcScript_MOVIE(TalkSubScriptMovie ssc_movie)
		{
			MoviePlay(ssc_movie.file);
		}

		private void ProcScript_MUS(TalkSubScriptMus ssc_mus)
		{
			if(ssc_mus.isPlay)
			{
				MusicPlay(ssc_mus.file, ssc_mus.volume);
			}
			else
			{
				MusicStop();
			}
		}
		
		/// <summary>
		/// Finds the first sub-script with a matching cd_subID and builds a new TalkSubScript on
		/// each call. It returns null when there is no match.
		/// </summary>
		public TalkSubScript GetSubScript(string subScriptID)
		{
			for (int i = 0; i < __sub_scripts_len; i++)
			{
				if (__sub_scripts_ids[i] == subScriptID)
				{
					return TalkSubScript.New(__sub_scripts[i]);
				}
			}
			return null;
		}

		/// <summary>
		/// Clears the selection flag before StartNextScript, which would otherwise return early.
		/// The chosen value becomes the reserved index that StartNextScript jumps to.
		/// </summary>
		private void EFOnSelectFromSelection(GEvent e)
		{
			eventManager.RemoveEventListener(e.currentTarget);
			e.DisposeCurrentTarget();
            _isShowSelection = false;
			_reserved_script_index = e.GetValue<int>();
			StartNextScript();
		}
	}
}
