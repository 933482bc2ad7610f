/*
 * Keeps one persistent scene object that owns the network, resource, sound and Firebase
 * components, and exposes them, the current user and some shared queues through static members.
 * InitClass instantiates the prefab, and the clone's Awake registers itself as the single
 * instance, so most instance-backed accessors return null until then. Static helpers forward
 * lookups to the current user, route the Android back key to a stack of registered handlers, queue
 * act rewards in arrival order, and keep a server clock built from the last server time plus the
 * local UTC ticks elapsed since it was set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenbenia.Unity;
using CA.ServerData;
using CA.UI;

namespace CA
{
	public class CAPlay : GMonoBehaviour
	{
		public const string	 PREFAB				= "Scenes/Login/CAPlay";
		public const string  EVENT_ACT_START	= "OnActStart";

		private static CAPlay  __instance		= null;
		public static CAUser   user				= null;

	// Desginer
		public UIRoot          root				= null;
		public GameObject      screen_mask		= null;

		public static long		preparedActID	= 0;
		public static string	preparedActTID	= null;

	// Member
		private CANet						_net			= null;
		private App.CAResource				_rsc			= null;
		private Zenbenia.Unity.Sound.GSoundManager	_snd			= null;
		private Service.CASvr_ServiceStatus	_service_status	= null;
		private Zenbenia.Unity.Platform.GGoogleFireBase		_fms			= null;
		private System.Random				_random			= null;
		private PopBasic					_pop_exit_app	= null;

		private static List<Zenbenia.Unity.IBackButton>	_list_back_button = new List<Zenbenia.Unity.IBackButton>();

	// Static
		public static void				InitClass()
		{
			// Returns early once an instance exists, so repeated calls don't load a second prefab.
			if ( __instance != null )
				return;

			UnityEngine.Object obj = Resources.Load (PREFAB);
			if ( obj is GameObject )
			{
				GameObject clone = GameObject.Instantiate<GameObject> (obj as GameObject);
				if ( clone != null )
				{
					clone.name = "CAPlay";
					clone.SetActive (true);
				}
			}
		}

		/// <summary>
		/// Requires an instance, because it reads __instance without a null check.
		/// </summary>
		public static Transform			trans		{ get { return __instance.root.transform; } }
		public static CAPlay			instance	{ get { return __instance; } }
		public static CAHaven			view_haven	{ get {	return user != null ? user.view_haven : null; } }
		public static long				view_haven_Id	{ get {	return user != null ? user.view_haven_Id : 0; } }

		// method
		public static CAHaven			GetHaven( long Id_Haven ) { return user == null ? null : user.GetHaven( Id_Haven ); }
		/// <summary>
		/// Each lookup forwards to the current user and yields null, or 0 for the quest count, when
		/// no user is set.
		/// </summary>
		public static CAUO_Agent		GetAgent( long l_id_agent, long l_id_haven ) { return user == null ? null : user.GetAgent( l_id_agent, l_id_haven ); }
		public static CAUO_Gladia		GetGladia( long l_id_agent, long l_id_haven ) { return user == null ? null : user.GetGladia( l_id_agent, l_id_haven ); }
		public static CAUO_Ship			GetShip( long l_id_ship, long l_id_haven ) { return user == null ? null : user.GetShip( l_id_ship, l_id_haven ); }
		public static CAUO_Building		GetBuild( long id_Build, long l_id_haven ) { return user == null ? null : user.GetBuilding( id_Build, l_id_haven ); }
		public static CAUO_Item			GetItem( long l_id_item, long l_id_haven ) { return user == null ? null : user.GetItem( l_id_item, l_id_haven ); }
		public static CAOP_Acting		GetActing( long l_Id_acting ) { return user == null ? null : user.GetActing( l_Id_acting ); }
		public static CAOP_Transport	GetTransport( long l_Id_transport ) { return user == null ? null : user.GetTransport( l_Id_transport ); }
		public static List<CAUO>		GetObject( List<CATIDID> arr ) { return user == null ? null : user.GetObject( arr ); }
		public static CAUO				GetObject( CATIDID cti ) { return user == null ? null : user.GetObject( cti ); }
		public static int				GetQuestClearCount( string s_tid ) { return user == null ? 0 : user.GetQuestClearCount( s_tid ); }

		public static void	InitUser()
		{
			if ( user == null )
				user = new CAUser ();
		}
		public static void	ResetUser()
		{
			if ( user != null )
			{
				user.Dispose ();
				user = null;
			}
		}

		public static CANet				net			{ get { return __instance != null ? __instance._net : null; } }
		public static CA.App.CAResource	rsc			{ get { return __instance != null ? __instance._rsc : null; } }
		public static Zenbenia.Unity.Sound.GSoundManager	snd	{ get { return __instance != null ? __instance._snd : null; } }
		public static Service.CASvr_ServiceStatus	svr_status { get { return __instance != null ? __instance._service_status : null; } }
		public static Zenbenia.Unity.Platform.GGoogleFireBase fms { get { return __instance != null ? __instance._fms : null; } }
		public static ServerData.CASD_ActEnter.ACT_TYPE		lastActType { get; private set; }
		/// <summary>
		/// Write-only. Null clears the prepared ID and TID but keeps lastActType; a non-null act
		/// records its type, ID and TID and then dispatches EVENT_ACT_START on the instance, which
		/// must exist.
		/// </summary>
		public static ServerData.CASD_ActEnter		preparedAct
		{
			set {
				if ( value == null )
				{
					preparedActID = 0;
					preparedActTID = null;
				}
				else
				{
					lastActType = value.act_type;
					preparedActID = value.actID;
					preparedActTID = value.tid;
					instance.dispatchEvent (EVENT_ACT_START);
				}
			}
		}
		/// <summary>
		/// Without an instance, each read creates a new Random, so no sequence is shared between
		/// calls.
		/// </summary>
		public static System.Random		random		{ get { return __instance != null ? __instance._random : new System.Random (); } }

	// Editor Event
		public override void	Awake()
		{
			// Destroy(this) removes only this component, so the duplicate's GameObject stays in
			// place.
			if ( __instance != null ) {
				Debug.LogWarning ("CAPlay Object는 하나만 존재해야 합니다. (다른데서 쓰거나, Ctrl+CV 금지)");
				Destroy (this);
				return;
			}

			__instance = this;
			_random = new System.Random ();
			_net = this.AddComponent<CANet> ();
			_rsc = this.AddComponent<CA.App.CAResource>();
			_snd = this.AddComponent<Zenbenia.Unity.Sound.GSoundManager>();
			_snd.defaultPath = CAPath.data_path;
			if ( GetComponent<AudioListener>() == null )
				this.AddComponent<AudioListener> ();

			_service_status = new Service.CASvr_ServiceStatus();
			_fms = this.AddComponent<Zenbenia.Unity.Platform.GGoogleFireBase>();

			// Integer division: at 1920x1080, 1920/16*9 = 1080 matches the height and the mask is
			// removed; at 2340x1080 it gives 1314, so the mask stays.
			if (( UnityEngine.Screen.width/16*9 ) == UnityEngine.Screen.height )
				Destroy (screen_mask);
			lastActType = ServerData.CASD_ActEnter.ACT_TYPE.none;
			// Keeps this object and the components added above alive across scene loads.
			DontDestroyOnLoad (this);
		}

		private void	OnBackButton()
		{
			// Walks backwards so RemoveAt doesn't shift entries not yet checked; null entries and
			// disposed GMonoBehaviour handlers are dropped.
			for ( int i = _list_back_button.Count-1; i >= 0; --i ) {
				IBackButton ibb = _list_back_button[i];
				bool b_remove = false;
				if ( ibb == null )
					b_remove = true;
				else if ( ibb is GMonoBehaviour ) {
					GMonoBehaviour m = ibb as GMonoBehaviour;
					if ( m.isDisposed )
						b_remove = true;
				}
				if ( b_remove ) {
					_list_back_button.RemoveAt (i);
				}
			}
			// Index 0 holds the most recently registered handler, and only that handler receives
			// the back press.
			if ( _list_back_button.Count > 0 ) {
				_list_back_button[0].OnBackButton();
			} else {
				// Any open quit popup is disposed before a new one is made, so at most one is
				// shown; its dispose listener clears the field again.
				if ( _pop_exit_app != null ) {
					_pop_exit_app.Dispose ();
				}
				_pop_exit_app = null;
				var pop = CA.UI.PopBasic.Confirm(string.Empty, CA.CAText.Get ("CONFIRM_QUIT_APP"), null, null, null);
				pop.addEventListener (GEvent.EVENT_DISPOSE, (ev) => { _pop_exit_app = null; });
				pop.addEventListener ("OnYes", (evt) => { GUnity.ApplicationQuit (); });
				_pop_exit_app = pop;
			}
		}
		public static void	RegistIBackButton( IBackButton obj )
		{
			// Duplicates are ignored; new handlers go to the front so they answer the back key
			// before older ones.
			if ( _list_back_button.IndexOf (obj) >= 0 )
				return;
			_list_back_button.Insert (0, obj);
		}
		public override void	Update()
		{
			base.Update ();

			// On Android the hardware back key arrives as KeyCode.Escape; on other platforms the
			// key is not handled here.
			if ( Input.GetKeyUp (KeyCode.Escape) && Application.platform == RuntimePlatform.Android ) {
				OnBackButton ();
			}
		}

		static List<ServerData.CASD_ActResult>		__reserved_rewards = null;
		/// <summary>
		/// Rewards form a first-in, first-out queue; null results are not queued, and the list is
		/// created on first use.
		/// </summary>
		public static void			AddReservedReward( ServerData.CASD_ActResult atrlt )
		{
			if ( atrlt == null )
				return;

			if ( __reserved_rewards == null )
				__reserved_rewards = new List<CA.ServerData.CASD_ActResult> ();

			__reserved_rewards.Add (atrlt);
		}
		/// <summary>
		/// Removes and returns the oldest queued result, or null when nothing is queued.
		/// </summary>
		public static ServerData.CASD_ActResult		GetNextReward()
		{
			if ( __reserved_rewards == null )
				return null;

			if ( __reserved_rewards.Count <= 0 )
				return null;

			var atrlt = __reserved_rewards [0];
			__reserved_rewards.RemoveAt (0);
			return atrlt;
		}
		public static void			ToggleCamera(bool b)
		{
			if ( instance == null )
				return;

			// Sets each Camera component found under the CAPlay object to the given state; does
			// nothing without an instance.
			var arr = instance.GetComponentsInChildren<Camera> ();
			foreach ( var cam in arr ) {
				GUnity.SetActive (cam, b);
			}
		}
		private void	OnApplicationQuit()
		{
			GUnity.ClearAllThread ();
		}

	// Handling Time
		//* 서버로 부터 갱신받은 시간 값
		static DateTime			__server_time			= new DateTime();
		//* __server_time을 갱신할 당시의 로컬 Ticks 값
		static long				__tick_server_time_setted = 0;

		public static DateTime	server_time
		{
			// Advances with the local UTC ticks elapsed since SetServerTime: set to 12:00:00 and
			// read 90 s later, it gives 12:01:30. Before any set both fields are zero, so it
			// returns the current local UTC ticks.
			get {
				return __server_time.AddTicks( System.DateTime.UtcNow.Ticks - __tick_server_time_setted );
			}
		}

		public static long		server_tick
		{
			// Same value as server_time, expressed in ticks.
			get { return __server_time.AddTicks (System.DateTime.UtcNow.Ticks - __tick_server_time_setted).Ticks; }
		}

		public static void		SetServerTime( DateTime dt )
		{
			// The local tick is captured together with dt; both have to change together, or the
			// elapsed offset is measured from the wrong moment.
			__tick_server_time_setted = System.DateTime.UtcNow.Ticks;
			__server_time = dt;
		}

		/// <summary>
		/// Reads a hexadecimal count of seconds; an unparseable string leaves 0, which
		/// ConvertServerTime maps to DateTime.MinValue.
		/// </summary>
		public static DateTime	ParseServerTime( string utc )
		{
			long l = 0;
			try {
				l = Convert.ToInt64 (utc, 16);
			} catch {
			}
			return ConvertServerTime (l);
		}

		public static bool	ParseServerTime( ref DateTime dt, Newtonsoft.Json.Linq.JToken jo, string attribName )
		{
			// Returns true only when the attribute is present and its parsed time differs from dt;
			// otherwise dt is left unchanged.
			if ( Zenbenia.Json.GJSConvert.Has(jo, attribName) == false )
				return false;

			DateTime temp = ParseServerTime (Zenbenia.Json.GJSConvert.To<string>(jo, attribName));
			if ( temp != dt ) {
				dt = temp;
				return true;
			}
			return false;
		}
		public static void	ParseServerTime( ref bool bHas, ref DateTime dt, Newtonsoft.Json.Linq.JToken jt, string attribName )
		{
			// bHas is false when the attribute is missing or JSON null, and dt then keeps its
			// value.
			bHas = Zenbenia.Json.GJSConvert.Has(jt, attribName) && Zenbenia.Json.GJSConvert.NotNull(jt, attribName);
			if ( bHas )
				dt = ParseServerTime (Zenbenia.Json.GJSConvert.ToString (jt, attribName));
		}

		public static DateTime	ConvertServerTime( long utc )
		{
			// Seconds are counted from DateTime.MinValue, not from the Unix epoch: an input of 60
			// gives one minute past MinValue, in UTC.
			return new DateTime (utc*TimeSpan.TicksPerSecond, DateTimeKind.Utc);
		}

		public static int GetRemainSecServerTime( DateTime dt )
		{
			// Rounds up and clamps at zero: 2.1 s left returns 3, and a time already passed
			// returns 0.
			return Math.Max( (int)Math.Ceiling( (dt - CAPlay.server_time).TotalSeconds ), 0 );
		}

		/// <summary>
		/// Tracks a nullable time as a flag plus a value, and reports a change when the null state
		/// flips or a non-null value differs. Example: b_is_null true with a remote "3C" sets
		/// b_is_null false, sets dt and returns true. A missing attribute changes nothing and
		/// returns false.
		/// </summary>
		public static bool SetDateTimeSet( ref bool b_is_null, ref DateTime dt, Newtonsoft.Json.Linq.JToken jt, string s_attrib_name )
		{
			bool b_changed = false;
			if ( Zenbenia.Json.GJSConvert.Has(jt, s_attrib_name) ) {
				Newtonsoft.Json.Linq.JToken  jo_cd_remote = jt [s_attrib_name];
				bool b_remote_is_null = jo_cd_remote.Type == Newtonsoft.Json.Linq.JTokenType.Null;

				if ( b_remote_is_null != b_is_null )
					b_changed = true;
				b_is_null = b_remote_is_null;
				if ( b_is_null == false ) {
					DateTime dt_curr = CAPlay.ParseServerTime( Zenbenia.Json.GJSConvert.ToString(jt, s_attrib_name) );
					if ( dt != dt_curr ) {
						dt = dt_curr;
						b_changed = true;
					}
				}
			}
			return b_changed;
		}
	}
}
