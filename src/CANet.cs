/*
 * Builds, encrypts and sends the game client's HTTP requests to the game server, and runs them
 * strictly one at a time. Each Req_ method starts a JSON body with NewClientReq, adds its fields
 * and hands it to Request. Request wraps the body in a CAWebRequest and appends it to a FIFO
 * queue. CheckQueue, called from Request and from every Update, starts the CoroutineNetReq
 * coroutine for the head of the queue whenever no request is in flight. The coroutine sends the
 * request built by CreateWWW, decrypts the reply in ParseResult and applies server-driven state
 * such as server time, service status, user data, toasts and popups. It then notifies listeners
 * and the callbacks the caller added to the list Request returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Zenbenia;
using Zenbenia.Json;
using Zenbenia.Unity;
using Ionic.Zlib;
using CaGameLib;
using CA;
using CA.Act;
using CA.UI;
using CA.Service;
using static CaGameLib.CONSTANT;

/// <summary>
/// The queue and the in-flight flag below are per instance, so requests sent through different
/// CANet components are not serialized against each other.
/// </summary>
public class CANet : GMonoBehaviour
{
	//======================================================================
	// STATIC
	//======================================================================
	public const string EVENT_WEB_RESPONSE = "OnWebResponse";
	/// <summary>
	/// These three events are dispatched only by CoroutineNetReq, for the ACT_DATA, ACT_DATAS and
	/// ACT_CLEAR_AOW request codes. The first carries a string, the second a
	/// CsLoadingManager.ActFiles and the third a CsLoadingManager.AowClear, not a CAWebResult.
	/// </summary>
	public const string EVENT_ACT_RESPONSE_STRING = "onlyForActString";
	public const string EVENT_ACT_RESPONSE_STRINGS = "onlyForActStrings";
	public const string EVENT_ACT_AOW_CLEAR = "onlyForActAowClear";

	/// <summary>
	/// Request codes that tag each queued request. CoroutineNetReq switches on them for special
	/// response handling, and their ToString text labels the networking popup.
	/// </summary>
	public enum REQ : int
	{
		NONE = 0,
		/// <summary>
		/// Only this member has an explicit value. Every later member counts up by one from it, so
		/// inserting, removing or reordering a member renumbers all the members after it.
		/// </summary>
		LOGIN_FIRST_CONNECTION = 1,
		LOGIN_AUTH_LOGIN,
		LOGIN_AUTH_NEW_ACCOUNT,
		LOGIN_NEW_INSTALL_FILE, 

		USER_GET,
		USER_CHANGE_NAME,
		USER_HOI_BUY,
		USER_SET_REPRE_AGENT,
		USER_SCRIPT_READ,
		USER_PVP_ATTACKED_UNSET,
		USER_GAMESETTING_PUSH_SAVE,
		USER_GAMESETTING_PUSH_LOAD,
		USER_CHALLENGE_POINT_RECOVER,
		USER_DAILY_GIFT_LIST,
		USER_DAILY_GIFT_GET,
		USER_GALLERY,

		HAVEN_INFO,
		HAVEN_CHANGE_NAME,
		HAVEN_GET_LIMIT,
		HAVEN_TURN_REFRESH,
		HAVEN_SET_HOI,
		HAVEN_USE_CODE,
		HAVEN_NEUTRAL,
		HAVEN_REDUCE,
		HAVEN_EXTEND_PRICE,
		HAVEN_EXTEND,
		HAVEN_ITEM_USE,

		MAIL_LIST,
		MAIL_SEND,
		MAIL_SEND_FRIEND,
		MAIL_RECEIVE,
		MAIL_DELETE,

		ITEM_DELETE,
		ITEM_EQUIP_ENHANCE_PRICE,
		ITEM_EQUIP_ENHANCE_RUN_CASH,
		ITEM_EQUIP_ENHANCE_RUN_EQUIP,
		COCOON_DELETE,

		GLADIA_SET,
		GLADIA_UNSET_PRICE,
		GLADIA_UNSET,
		GLADIA_UPGRADE,
		GLADIA_DELETE,
		
		AGENT_EQIUP_SLOT_GET_PRICE,
		AGENT_EQIUP_SLOT_ADD,
		AGENT_NAME_CHANGE,
		AGENT_EQUIP_SET,
		AGENT_EQUIP_UNSET,
		AGENT_FIRSTMEDICAL,
		AGENT_UPDATE,
		AGENT_GRADUATE_INFO,
		AGENT_GRADUATE,
		AGENT_RESTORE,
		AGENT_ITEM_USE,
		AGENT_INJURY_GET_PRICE,
		AGENT_INJURY_REMOVE,
		AGENT_ADD_STAT,
		AGENT_CACHE_WRITE,

		SHIP_SET_AGENT,
		SHIP_UNSET_AGENT,
		SHIP_SET_STARTING,
		SHIP_ITEM_USE_SET,
		SHIP_ITEM_USE_UNSET,
		SHIP_NAME_CHANGE,
		SHIP_CANNON_SET,
		SHIP_CANNON_UNSET,
		SHIP_REPAIR_PRICE,
		SHIP_REPAIR,
		SHIP_DELETE,
		SHIP_ITEM_USE,
		
		TRANSPORT_PRICE,
		TRANSPORT_START,
		TRANSPORT_COMPLETE,
		TRANSPORT_TIME_CUT_GETPRICE,
		TRANSPORT_TIME_CUT_EXCUTE,

		BUILD_MANAGER_SET,
		BUILD_MANAGER_UNSET,
		BUILD_MOVE,
		BUILD_DELETE,
		BUILD_REPAIR,

		WORK_BUILD_NEW,
		WORK_BUILD_NEW_ITEM,
		WORK_BUILD_UPGRADE,
		WORK_FORGE_NEW,
		WORK_FORGE_UPGRADE,
		WORK_WORKSHOP_NEW,
		WORK_SHIP_NEW,
		WORK_SHIP_UPGRADE,
		WORK_COCOON_INCUBATE,
		WORK_CANON_NEW,
		WORK_CANON_UPGRADE,
		WORK_COMPLETE,
		WORK_TIME_CUT_GETPRICE,
		WORK_TIME_CUT_EXCUTE,
		
		QUEST_CLEAR_COUNT,
		QUEST_LIST,
		QUEST_REPLAY_LIST,
		QUEST_START,
		QUEST_REPLAY_START,

		ACT_CLEAR_STAGE,
		ACT_CLEAR,
		ACT_CLEAR_AOW,
		ACT_INVASION_START,
		HUNT_LIST,
		HUNT_START,
		HUNT_COMPLETE,
		HUNT_TIME_CUT_GETPRICE,
		HUNT_TIME_CUT_EXCUTE,
		HUNT_ADD_SLOT_GETPRICE,
		HUNT_ADD_SLOT,

		DISPATCH_LIST,
		DISPATCH_START,
		DISPATCH_COMPLETE,
		DISPATCH_TIME_CUT_GETPRICE,
		DISPATCH_TIME_CUT_EXCUTE,
		DISPATCH_ADD_SLOT_GETPRICE,
		DISPATCH_ADD_SLOT,

		RESEARCH_LIST,
		RESEARCH_START,
		RESEARCH_COMPLETE,
		RESEARCH_TIME_CUT_GETPRICE,
		RESEARCH_TIME_CUT_EXCUTE,

		SHOP_AGENT_LIST,
		SHOP_AGENT_PREVIEW,
		SHOP_AGENT_BUY_AGENT,
		SHOP_AGENT_BUY_FAME,
		SHOP_AGENT_BUY_AGENT_DIRECT,

		SHOP_TRADE_SIMPLE,
		SHOP_TRADE_LIST,
		SHOP_TRADE_BUY,
		SHOP_TRADE_SELL,
		SHOP_TRADE_REFRESH_GET_PRICE,
		SHOP_TRADE_REFRESH,

		WORLD_ORBIT_DATA,
		WORLD_ORBIT_DATA_ALL,
		WORLD_PVP_TICKET,
		WORLD_RAID_RANK,
		WORLD_RAID_START,
		WORLD_WAR_SCOUT_PRICE,
		WORLD_WAR_SCOUT_RUN,
		WORLD_WAR_PILLAGE_PRICE,
		WORLD_WAR_PILLAGE_RUN,
		WORLD_WAR_GENERAL_PRICE,
		WORLD_WAR_GENERAL_RUN,
		WORLD_WAR_LOG_DEF,

		BOUT_INFO,
		BOUT_PARTY_SET,
		BOUT_START,
		BOUT_HISTORY,
		BOUT_SHOP_LIST,
		BOUT_SHOP_BUY,

		SVR_IAP_LIST,
		SVR_IAP_CHECK_BUYABLE,
		SVR_IAP_CHECK_PRODUCT,
		SVR_IAP_GOOGLE,
		SVR_IAP_APPLE,
        SVR_SPHERE_LOG,
		SVR_CODE_INPUT,
		
		ACT_DATA,
		ACT_DATAS,
		ACT_INFO,
		ACT_READY
	}
	
	/// <summary>
	/// While this is true, CoroutineNetReq leaves at once without creating a WWW, so dequeued
	/// requests are never sent and their callbacks never run.
	/// </summary>
	public static bool IS_FRD = false;
	
	//======================================================================
	// MEMBER
	//======================================================================
	private class ENC
	{
		/// <summary>
		/// Shape of an encrypted response body such as {"Enc":"..."}. ParseResult deserializes into
		/// this type and decrypts the Enc string.
		/// </summary>
		[SerializeField]
		public string Enc;
	}

	public int max_trace = 20000;
	/// <summary>
	/// Pending requests in arrival order. CheckQueue always takes index 0, so requests go out
	/// first-in, first-out.
	/// </summary>
	private List<CAWebRequest> _queue = new List<CAWebRequest>();
	/// <summary>
	/// True from the moment CheckQueue dequeues a request until CoroutineNetReq has finished
	/// handling its response. While it is true, CheckQueue starts nothing, which keeps one request
	/// in flight at a time.
	/// </summary>
	private bool _isRequsting = false;

	//======================================================================
	// STATIC
	//======================================================================
	public static string GetInt64ArrayToString( List<Int64> arr, string s_delimeter = "," )
	{
		// Joins the values with the delimiter and puts none before the first value, so [3, 5, 8]
		// gives "3,5,8". A null or empty list gives an empty string.
		StringBuilder t_sb = new StringBuilder();
		if ( arr != null && arr.Count > 0 )
		{
			for ( int i = 0, max_i = arr.Count; i < max_i; i++ )
			{
				if ( i > 0 )
				{
					t_sb.Append( s_delimeter );
				}
				t_sb.Append( arr[i] );
			}
		}
		return t_sb.ToString();
	}
	
	public static string NowTick()
	{
		// Divides the server tick by TimeSpan.TicksPerSecond (10,000,000) to get whole seconds and
		// writes them as lowercase hex. A server_tick of 16,000,000,000 gives 1600 seconds, which
		// is "640".
		return (CAPlay.server_tick / TimeSpan.TicksPerSecond).ToString("x");
	}

	public static JObject NewClientReq()
	{
		// Nearly every Req_ method starts its body here, so each body carries the current
		// server-time tick. The methods that pass null instead of a query send no tick.
		JObject jo = new JObject();
		
		jo.Add( "tick", NowTick() );

		return jo;
	}
	//======================================================================
	// PUBLIC
	//======================================================================
	public string GetUniqueID()
	{
		// 다른 사용자와 겹칠 확률이 매우 낮은 유니크 아이디를 하나 만든다.
		var prefix = "UID";

		var str_uid = string.Empty;
		// The identifier is generated once and then persisted through CAEnc under the "UID" key.
		// Later calls only read the stored value back, so it stays stable across sessions.
		if(CA.common.security.CAEnc.LoadStringEnc(prefix) == string.Empty)
		{
			// Four bytes from the cryptographic random generator, read as an unsigned 32-bit
			// number and reduced modulo 1,000,000,000. For example, 3,000,000,005 becomes 5.
			byte[] rnd_bytes = new byte[4];
			using ( var rng = new System.Security.Cryptography.RNGCryptoServiceProvider() )
			{
				rng.GetBytes( rnd_bytes );
			}
			int rnd = (int)( BitConverter.ToUInt32( rnd_bytes, 0 ) % 1000000000u );

			// Whole seconds elapsed since 1970-01-01 08:00 UTC, rounded by Convert.ToInt64 and
			// written in uppercase hex further down.
			System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
			double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;

			// Four dash-separated parts: the system language name, the hex seconds above,
			// Time.time in microseconds as hex (2.5 s gives 2,500,000, which is "2625A0"), and the
			// hex random number.
			str_uid = string.Concat(Application.systemLanguage
				, "-", string.Format("{0:X}",System.Convert.ToInt64(timestamp))
				, "-", string.Format("{0:X}",System.Convert.ToInt64(Time.time * 1000000))
				, "-", string.Format("{0:X}",rnd));

			// Saving here is what makes the identifier permanent. Without it, every call would
			// produce a new identifier.
			CA.common.security.CAEnc.SaveStringEnc(prefix, str_uid);
		}
		else
		{
			str_uid = CA.common.security.CAEnc.LoadStringEnc(prefix);
		}
		return str_uid;
	}

	public static WWW CreateWWW(CAWebRequest req)
    {
        // Every request carries the JSON content type and the device key. The haven header and the
        // auth header are added only under the conditions below.
        Dic<string, string> headers = new Dic<string, string>();
        headers.Add("Content-Type", "application/json; charset=utf-8");
        headers.Add("CA-DeviceKey", CAAccount.UID);
        if (!string.IsNullOrEmpty(CAAccount.accessToken))
        {
            // The haven id is sent encrypted with AES-128 in CBC mode with PKCS7 padding, keyed by
            // the access token and the user id. It is sent only once an access token exists.
            headers.Add("CA-HolId", new Encryptor().AESEncrypt128(req.Id_haven.ToString(), CAAccount.accessToken, CAAccount.userId.ToString(), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7, 128));
        }
        if (req.isUseToken)
        {
            // Plain "userId#accessToken" credentials. They are added only for requests created
            // with token set to true, whether or not the token is empty.
            headers.Add("CA-Auth", CAAccount.userId + "#" + CAAccount.accessToken);
        }

        // The path is appended to the base URL unchanged. Paths below sometimes start with a slash
        // and sometimes not, so the joined URL depends on how CAApp.url ends.
        var url = string.Format( "{0}{1}", CAApp.url, req.path );
		// The query object is serialized to compact JSON only when the request has one. Otherwise
		// an empty string goes through the encryption step below.
		var str_query = req.hasQuery ? JsonConvert.SerializeObject( req.query ).Trim() : string.Empty;

		// The body key depends on the request's isUseToken flag. Token requests use the access
		// token and user id. Others use the fixed arguments "0" and "0". The ciphertext is wrapped
		// in double quotes so that the body is a JSON string literal.
		if(req.isUseToken) {
			str_query = string.Format("\"{0}\"", new Encryptor().AESEncrypt128(str_query, CAAccount.accessToken, CAAccount.userId.ToString(), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7, 128));
		}
		else {
			str_query = string.Format("\"{0}\"", new Encryptor().AESEncrypt128(str_query, "0", "0", System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7, 128));
		}

		var postData = System.Text.Encoding.UTF8.GetBytes(str_query);
			
		// A request without a query sends the literal "{}" as its body, and the encrypted text
		// computed above is discarded.
		return req.hasQuery ? new WWW( url, postData, headers ) : new WWW( url, System.Text.Encoding.UTF8.GetBytes("{}"), headers );
    }

	public static string ParseResult( WWW www )
	{
		var responseString = string.Empty;
		// On a transport error, the function logs a warning and returns an empty string. Callers
		// treat an empty result the same way as a timeout.
		if ( !string.IsNullOrEmpty( www.error ) )
		{
			Debug.LogWarning( string.Format( "{0}", www.error ) );
		}
		else if ( www.isDone )
		{
			responseString = www.text;

			// Only bodies that contain the text "Enc": are treated as encrypted. Any other text is
			// returned exactly as received.
			if(responseString.IndexOf("\"Enc\":") != -1) {
				ENC enc = Newtonsoft.Json.JsonConvert.DeserializeObject<ENC>(responseString);
				// The response key is chosen by whether an access token is present now, while the
				// request key was chosen by the request's isUseToken flag. A token-free request
				// sent after login therefore has its reply decrypted with the token.
				if ( !string.IsNullOrEmpty( CAAccount.accessToken ) )
				{
					responseString = new Encryptor().AESDecrypt128(enc.Enc, CAAccount.accessToken, CAAccount.userId.ToString(), System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7, 128);
				}
				else	
				{
					responseString = new Encryptor().AESDecrypt128(enc.Enc, "0", "0", System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7, 128);
				}
			}
		}
		return responseString;
	}
    
    public List<CAWebResultCallBack> Request(string path, object obj, REQ req_code, bool isDisplayNetworkPopup = true, bool token=true)
    {
        // This convenience overload always targets the haven currently being viewed.
        return this.Request(path, obj, req_code, CAPlay.view_haven_Id, isDisplayNetworkPopup, token);
    }

    public List<CAWebResultCallBack> Request(string path, object obj, REQ req_code, long l_Id_Haven, bool isDisplayNetworkPopup = true, bool token=true)
    {
        // Zero means the caller named no haven, so the currently viewed haven is used instead.
        if (l_Id_Haven == 0)
        {
            l_Id_Haven = CAPlay.view_haven_Id;
        }

		CAWebRequest req = new CAWebRequest(path, obj, req_code, isDisplayNetworkPopup, l_Id_Haven, token );
        // The caller adds its CAWebResultCallBack handlers to the returned list after Request
        // returns. The list is only read once the response has been processed, so handlers added
        // before then are called.
        req.callbacks = new List<CAWebResultCallBack>();
		_queue.Add( req );

		// Calling CheckQueue here starts the request right away when the queue is idle, instead of
		// waiting for the next Update.
		CheckQueue();

        return req.callbacks;
	}
	
	public override void Update()
	{
		base.Update();
		// Polling every frame is what starts the next queued request after CoroutineNetReq clears
		// _isRequsting.
		CheckQueue();
	}

	void CheckQueue()
	{
		if ( _isRequsting )
		{
			return;
		}

		if ( _queue.Count <= 0 )
		{
			return;
		}
				
		// The request is removed from the queue before the coroutine starts, so a request is never
		// sent twice. Setting the flag first stops the same frame's Update from starting a second
		// one.
		var reqeust = _queue[0];
		_queue.RemoveAt(0);
		_isRequsting = true;

		StartCoroutine(CoroutineNetReq(reqeust));
	}

	IEnumerator CoroutineNetReq(CAWebRequest req)
	{
        // Returns before the popup and the WWW are created, so nothing is sent.
        if (IS_FRD == true)
        {
            yield break;
        }
		PopNetworking pop_conn = null;
		// The blocking networking popup is shown only for requests made with isDisplayNetworkPopup
		// true, and the request code's enum name is its label.
		if(req.isViewLoading) {
			pop_conn = PopNetworking.New( req.req_code.ToString() );
		}
		var www = CreateWWW(req);

		bool b_is_timeOut = false;
		var secElapsed = 0.0f;
		// Counts the wait in frame time. After more than 30 accumulated seconds, the loop gives up
		// and the response is treated as empty, while the WWW itself is left running.
		while( www.isDone == false )
		{
			if(secElapsed > 30.0f)
			{
				Debug.LogWarning("[LorviMex] NETWORK - T I M E O U T !");
				b_is_timeOut = true;
				break;
			}

			secElapsed += Time.deltaTime;

			yield return null;
		}
		// A timeout and a transport error both end here as an empty string, which later makes
		// CAWebResult see no result.
		string responseString = b_is_timeOut ? string.Empty : ParseResult( www );

		if(pop_conn != null)
		{
			pop_conn.Dispose();	
		}

		// Raw act files skip the normal result pipeline. They are decompressed, decrypted and
		// delivered through an event instead of CAWebResult callbacks, so callbacks added for
		// ACT_DATA are never called.
		if(req.req_code == REQ.ACT_DATA) 
		{
			// A one-character reply is treated as a request for an act file that does not exist.
			// The file is then reported as an empty string.
			if(responseString.Length == 1)
			{
				Debug.LogError("존재하지 않는 ACT FILE 을 요청했음 (responseString.Length is 1) postString : " + JsonConvert.SerializeObject(req.query).Trim());
				responseString = string.Empty;
			}
			else if(!string.IsNullOrEmpty(responseString)) {
				byte[] decomped = GZipStream.UncompressBuffer(www.bytes); //Ionic Zlib

				var enc = new CaGameLib.Encryptor();
				// The file key is the MD5 hash of the viewed haven id followed by the access
				// token. Both must match the values at the time the file was requested.
				responseString = enc.DecryptFile(decomped, enc.MD5Hash(CAPlay.user.view_haven_Id) + CAAccount.accessToken, false);
				responseString = CorrectJSON(responseString);
			}
			
			this.dispatchEvent( CANet.EVENT_ACT_RESPONSE_STRING, responseString );
			// The flag is cleared before the early exit so the queue keeps moving. Leaving it set
			// would stop CheckQueue from ever sending another request.
			_isRequsting = false;
			yield break;
		}
		else if(req.req_code == REQ.ACT_DATAS)
		{
			// An empty reply still dispatches an ActFiles object, but its actFiles stays unset.
			var af = new CsLoadingManager.ActFiles();
			if(!string.IsNullOrEmpty(responseString)) {
				byte[] decomped = GZipStream.UncompressBuffer(www.bytes); //Ionic Zlib

				var enc = new CaGameLib.Encryptor();
				af.actFiles = enc.DecryptFiles(decomped, enc.MD5Hash(CAPlay.user.view_haven_Id) + CAAccount.accessToken, false);
				try {
					// Iterates over a copy of the keys, because assigning to the dictionary while
					// enumerating its live Keys collection would throw. If one correction throws,
					// the catch keeps the entries already corrected and leaves the rest unchanged.
					foreach (string key in new List<string>(af.actFiles.Keys)) {
						af.actFiles[key] = CorrectJSON(af.actFiles[key]);
					}
				} catch {}
			}

			this.dispatchEvent( CANet.EVENT_ACT_RESPONSE_STRINGS, af );
			_isRequsting = false;
			yield break;
		}
		else if(req.req_code == REQ.ACT_CLEAR_AOW)
		{
			// The stage-clear reply for AOW is announced through its own event first. It then
			// falls through to the normal processing below, so callbacks and user updates still
			// happen.
			var cStage = new CsLoadingManager.AowClear( www, req.req_code, responseString );
			this.dispatchEvent( CANet.EVENT_ACT_AOW_CLEAR, cStage );
		}

		CAWebResult result = new CAWebResult( www, req.req_code, responseString );
		if(result.result != null) {
			// The server clock is synced from APP_VERSION.ServerDt before the status check, so the
			// stop_reserve countdown below is computed against the fresh server time.
			var jo = GJSConvert.GetObject(result.result, "APP_VERSION");
			if(jo != null) {
				var time = GJSConvert.ToString(jo, "ServerDt");
				if(!string.IsNullOrEmpty(time)) {
					CAPlay.SetServerTime(CAPlay.ParseServerTime(time));
				}
			}
		}
		// The status branches run only when Parse returns true for this result.
		if ( result.result != null && CAPlay.svr_status.Parse( result.result ) )
		{
			if ( CAPlay.svr_status.status == CASvr_ServiceStatus.STATUS.stop )
			{
				PopBasic popup = PopBasic.Alert( CAText.Get("TITLE_SVR_STOP"), CAText.Get( "MSG_SVR_STOP", CAPlay.svr_status.EndDtAsText, CAPlay.svr_status.Message ), null, null );
				if ( CAAccount.isLogin )
				{
					// A logged-in player gets a stop popup whose OK button quits the application.
					// The coroutine then ends without parsing user data, notifying listeners or
					// running callbacks. A player who is not logged in sees the popup, and
					// processing continues.
					popup.addEventListener( "OnOK", delegate(GEvent evt_ok)
					{
						GUnity.ApplicationQuit();
					});
					_isRequsting = false;
					yield break;
				}
			}
			else if ( CAPlay.svr_status.status == CASvr_ServiceStatus.STATUS.stop_reserve )
			{
				// Whole minutes until the maintenance start, truncated and clamped to zero. With
				// StartDt 10:30:00 and a server time of 10:05:40, the difference is 24.3 minutes,
				// shown as 24. A start already in the past shows 0.
				var minutes = (int)(CAPlay.svr_status.StartDt - CAPlay.server_time).TotalMinutes;
				if ( minutes < 0 )
				{
					minutes = 0;
				}
				CAToast.New( CAText.Get("MSG_SVR_STOP_RESERVE", minutes, CAPlay.svr_status.EndDtAsText), 600 );
			}
		}
		
		// User data is updated before the event and the callbacks run, so listeners and callbacks
		// already see the new state.
		if ( CAPlay.user != null && result.result != null )
		{
			CAPlay.user.ParseServerData( result.result );
		}

        // Every request that reaches this point is announced, whether it succeeded or failed.
        // Listeners must check the request code in the result themselves.
        this.dispatchEvent(EVENT_WEB_RESPONSE, result);

        if (req.callbacks != null)
        {
            // The count is read once before the loop, so handlers appended during a callback are
            // not called for this response. Null entries are skipped.
            for (int i = 0, max_i = req.callbacks.Count; i < max_i; i++)
            {
                var callback = req.callbacks[i];
                if (callback != null)
                {
                    callback(result);
                }
            }
        }
		
		if ( result.result != null )
		{
			//----------------------------------------
			// TOAST
			List<JToken> arr_toast = new List<JToken>();
			// TOAST may be a single string or an array. Each entry that converts to a non-empty
			// string becomes its own toast with 240 passed as the duration, and entries of other
			// types are ignored.
			var jt_toast = GJSConvert.GetToken( result.result, "TOAST" );
			if(jt_toast != null)
			{
				if(jt_toast.Type == JTokenType.String)
				{
					arr_toast.Add(jt_toast);
				}
				else if(jt_toast.Type == JTokenType.Array)
				{
					var ja = (JArray)jt_toast;
					for(int i = 0; i < ja.Count; i++)
					{
						arr_toast.Add(ja[i]);	
					}
				}
			}

			for(int i = 0; i < arr_toast.Count; i++)
			{
				var s_toast = GJSConvert.ToString(arr_toast[i]);
				if(false == string.IsNullOrEmpty(s_toast))
				{
					CAToast.New(s_toast, 240);
				}
			}


			//----------------------------------------
			// POPUP
			List<JToken> arr_pop = null;
			// POPUP may be a single object or an array. Tokens of other types give an empty list,
			// which DisplayServerPopup ignores.
			var jt_pop = GJSConvert.GetToken( result.result, "POPUP" );
			if ( jt_pop != null )
			{
				arr_pop = new List<JToken>();
				if ( jt_pop.Type == JTokenType.Object )
				{
					arr_pop.Add( jt_pop );
				}
				else if ( jt_pop.Type == JTokenType.Array )
				{
					var jArr = ( JArray )jt_pop;
					for ( int i = 0; i < jArr.Count; i++ )
					{
						arr_pop.Add( jArr[i] );
					}
				}
				// The popups are shown one after another, and this call returns once the first is
				// on screen, not after all have been dismissed.
				DisplayServerPopup( arr_pop );
			}
		}

		_isRequsting = false;
	}

	void DisplayServerPopup( List<JToken> arr_pop )
	{
		// Consumes the list from the front. Each popup's dispose event calls this method again
		// with the same list, so the next popup appears only after the previous one closes, and an
		// empty list ends the chain.
		if ( arr_pop == null || arr_pop.Count <= 0 )
		{
			return;
		}

		JToken jt_pop = arr_pop[0];
		arr_pop.RemoveAt( 0 );

		if(jt_pop != null)
		{
			// Attachment icons are built only for object tokens. Other tokens still show a popup
			// with the Message text read from them and no icons.
			var jo_pop = ( jt_pop.Type == JTokenType.Object ) ? ( JObject )jt_pop : null;
			var attach = jo_pop != null ? new CASvr_Attach( jo_pop ) : null;	
			var server_message = GJSConvert.ToString( jt_pop, "Message" );

			var popup = new CAPopFactory( "", server_message, 34 ).AddIconsAttach( attach ).EndWithAlert();	
			popup.addEventListener(PopBasic.EVENT_DISPOSE, delegate(GEvent evt){
				DisplayServerPopup( arr_pop );
			});
		}
		else
		{
			// Null entries are skipped at once, without showing a popup.
			DisplayServerPopup( arr_pop );
		}
	}

	string CorrectJSON(string s_res) {
		// Drops every character before the first '{' or '['. For example, "xx[1,2]" becomes
		// "[1,2]". Text that starts with a bracket, or has none, is returned unchanged, as are
		// null and empty input.
		if(!string.IsNullOrEmpty(s_res)) {
			var start = 0;
			for(int i = 0, max_i = s_res.Length; i < max_i; i++) {
				if(s_res[i] == '{' || s_res[i] == '[') {
					start = i;
					break;
				}
			}

			if(start > 0) {
				s_res = s_res.Substring(start);
			}
		}

		return s_res;
	}

	//======================================================================
	// USER
	//======================================================================
	public void Req_User_Get( string pushId )
	{
		var query = NewClientReq();
		// Platform and push id are sent only together, and only when a push id is given. The
		// platform is Apple on iOS and Google on every other OS.
		if(!string.IsNullOrEmpty(pushId)) {
			if ( GUnityPlatform.os == GUnityPlatform.OS.IOS ) {
				query.Add( "platform", (byte)DEVICE_PLATFORM.APPLE );
			}
			else {
				query.Add( "platform", (byte)DEVICE_PLATFORM.GOOGLE );
			}
			query.Add( "pushId", pushId);
		}
		// The client build number is a literal in the body, sent next to the data and server
		// versions from CAApp.
		query.Add("clientVersion", 1417);
		query.Add("dataVersion", CAApp.VER_CLIENT_DATA);
		query.Add("serverVersion", CAApp.VER_SERVER);
		Request( "user/info", query, REQ.USER_GET );
	}

	//======================================================================
	// HAVEN
	//======================================================================
    public List<CAWebResultCallBack> Req_Haven_Info_full(long HolId)
    {
        var query = NewClientReq();
        // The path segment 0 requests the haven info with an empty type filter, the same value
        // CreateHavenInfoFilter returns for null.
        query.Add("HolId", HolId);
        return Request("haven/info/0", query, REQ.HAVEN_INFO);
    }


    public List<CAWebResultCallBack> Req_User_HOI_buy(string tid)
	{
		var query = NewClientReq();
		query.Add( "tid", tid );	
		return Request( "haven/hoi/purchase", query, REQ.USER_HOI_BUY );
	}

	public List<CAWebResultCallBack> Req_User_NameChange(string name)
	{
		var query = NewClientReq();
		query.Add( "name", name );
		return Request( "user/rename", query, REQ.USER_CHANGE_NAME );
	}

	public List<CAWebResultCallBack> Req_User_SetRepreAgent(long agentId)
	{
		var query = NewClientReq();
		query.Add( "agentId", agentId );
		return Request( "user/agent/set", query, REQ.USER_SET_REPRE_AGENT );
	}

	public List<CAWebResultCallBack> Req_User_ScriptRead(string ScriptTid)
	{
		var query = NewClientReq();
		query.Add( "tid", ScriptTid );
		return Request( "user/script/set", query, REQ.USER_SCRIPT_READ, false );
	}

	public List<CAWebResultCallBack> Req_User_PvpAttackedUnset()
	{
		var query = NewClientReq();
		return Request( "pvp/attacked/unset", query, REQ.USER_PVP_ATTACKED_UNSET );
	}
    
    public List<CAWebResultCallBack> Req_User_ChallengePointRecover()
	{
		var query = NewClientReq();
		return Request( "user/raidticket/recover", query, REQ.USER_CHALLENGE_POINT_RECOVER );
	}

	#region [USER - GIFT]
	public List<CAWebResultCallBack> Req_User_DailyGift_List()
	{
		var query = NewClientReq();
		return Request( "user/giftrepeat/1/list", query, REQ.USER_DAILY_GIFT_LIST );
	}

	public List<CAWebResultCallBack> Req_User_DailyGift_Get()
	{
		var query = NewClientReq();
		return Request( "user/giftrepeat/1/set", query, REQ.USER_DAILY_GIFT_GET, false );
	}
	#endregion

	#region [USER - GALLERY]
	public List<CAWebResultCallBack> Req_User_Gallery()
	{
		var query = NewClientReq();
		return Request( "user/gallery/list", query, REQ.USER_GALLERY, false );
	}
	#endregion

	#region [HAVEN]
	public List<CAWebResultCallBack> Req_Haven_HOI_Set(long hoiId)
	{
		var query = NewClientReq();
		query.Add( "hoiId", hoiId );
		return Request( "haven/hoi/set", query, REQ.HAVEN_SET_HOI );
	}

	public List<CAWebResultCallBack> Req_UseCode(string code)
	{
		var query = NewClientReq();
		query.Add( "code", code );
		return Request( "haven/code/use", query, REQ.HAVEN_USE_CODE );
	}

	int CreateHavenInfoFilter(DB_DATA_TYPE[] arr_typs)
	{
		// Adds the integer values of the given types to build the filter number in the path. Every
		// repeated type adds its value again. A null array gives 0.
		int i_filter = 0;
		if(arr_typs != null)
		{
			for ( int i = arr_typs.Length - 1; i >=0; i-- )
			{
				i_filter += (int)arr_typs[i];
			}
		}
		return i_filter;
	}

	public List<CAWebResultCallBack> Req_Haven_Info(long HolId, DB_DATA_TYPE[] arr_typs)
	{
		var query = NewClientReq();
		query.Add( "HolId", HolId );

		return Request( string.Format("haven/info/{0}", CreateHavenInfoFilter(arr_typs)), query, REQ.HAVEN_INFO );
	}

	public List<CAWebResultCallBack> Req_Haven_Turn_Refresh(long HolId)
	{
		// A fixed set of six data types is refreshed, and the popup flag is false, so the refresh
		// does not show the blocking networking popup.
		var arr_filter = new DB_DATA_TYPE[]{
			DB_DATA_TYPE.AGENT ,
			DB_DATA_TYPE.MOBJ ,
			DB_DATA_TYPE.SHIP ,
			DB_DATA_TYPE.HUNTING ,
			DB_DATA_TYPE.DISPATCH,
			DB_DATA_TYPE.TIME
		};
		var query = NewClientReq();
		query.Add( "HolId", HolId );

		return Request( string.Format("haven/info/{0}", CreateHavenInfoFilter(arr_filter)), query, REQ.HAVEN_TURN_REFRESH, false );
	}

	public List<CAWebResultCallBack> Req_Haven_NameChange(string name)
	{
		var query = NewClientReq();
		query.Add( "name", name );
		return Request( "haven/name/set", query, REQ.HAVEN_CHANGE_NAME );
	}

	public List<CAWebResultCallBack> Req_Haven_Neutral()
	{
		var query = NewClientReq();
		return Request( "haven/shield/set", query, REQ.HAVEN_NEUTRAL );
	}

	public List<CAWebResultCallBack> Req_Haven_Reduce(CAItemType t, long current, int reduce)
	{
		var query = NewClientReq();
		string type = string.Empty;
		// Only the four raw resource types map to a letter. Any other item type sends "type" as an
		// empty string.
		switch ( t )
		{
			case CAItemType.rscA_raw:
				type = "A";
				break;

			case CAItemType.rscB_raw:
				type = "B";
				break;

			case CAItemType.rscC_raw:
				type = "C";
				break;

			case CAItemType.rscD_raw:
				type = "D";
				break;
		}
		query.Add( "type", type );
		query.Add( "current", current );
		query.Add( "reduce", reduce );
		return Request( "haven/reduce", query, REQ.HAVEN_REDUCE );
	}

	public List<CAWebResultCallBack> Req_Haven_Extend_Price(int i_size_current)
	{
		var query = NewClientReq();
		query.Add( "size", i_size_current );
		return Request( "haven/resize/price", query, REQ.HAVEN_EXTEND_PRICE );
	}

	public List<CAWebResultCallBack> Req_Haven_Extend(int i_size_current, bool bCash)
	{
		var query = NewClientReq();
		query.Add( "size", i_size_current );
		query.Add( "useSphere", bCash ? 1 : 0 );
		return Request( "haven/resize/set", query, REQ.HAVEN_EXTEND );
	}

	public List<CAWebResultCallBack> Req_Haven_ItemUse(long itemId)
	{
		var query = NewClientReq();
		query.Add( "itemId", itemId );
		return Request( string.Format( "item/useitemeffect" ), query, REQ.HAVEN_ITEM_USE );
	}
	#endregion

	//======================================================================
	// MAIL
	//======================================================================
	public List<CAWebResultCallBack> Req_Mail_List()
	{
		// A null query means CreateWWW sends the "{}" body, with no tick and no haven-independent
		// fields.
		return Request(string.Format("mail/list"), null, REQ.MAIL_LIST);
	}

	public List<CAWebResultCallBack> Req_Mail_Send(long toUserId, string message)
	{
		var query = NewClientReq();
		query.Add("toUserId", toUserId);
		query.Add("message", message);
		return Request(string.Format("/mail/send"), query, REQ.MAIL_SEND);
	}

	public List<CAWebResultCallBack> Req_Mail_Send_Friend(long toUserId, string message, long a, long b, long c, long d, long food, long nyang)
	{
		var query = NewClientReq();
		query.Add("toUserId", toUserId);
		query.Add("message", message);
		query.Add("a", a);
		query.Add("b", b);
		query.Add("c", c);
		query.Add("d", d);
		query.Add("food", food);
		query.Add("nyang", nyang);

		return Request(string.Format("/friend/SendMail"), query, REQ.MAIL_SEND_FRIEND);
	}

	public List<CAWebResultCallBack> Req_Mail_Receive(long holId, long l_mail_Id)
	{
		var query = NewClientReq();
		query.Add("holId", holId);
		// The single-mail overload sends mailIds as a number, while the list overload below sends
		// a comma-joined string. Both call mail/delete with the MAIL_RECEIVE code.
		query.Add("mailIds", l_mail_Id);

		return Request(string.Format("mail/delete"), query, REQ.MAIL_RECEIVE);
	}

	public List<CAWebResultCallBack> Req_Mail_Receive(long holId, List<long> arr_mail_ids)
	{
		// Joins the ids with commas and no trailing comma, so [4, 9] gives "4,9". The list must
		// not be null.
		var sb_mail_ids = new StringBuilder();
		for ( int i = 0, max_i = arr_mail_ids.Count; i < max_i; i++ )
		{
			if ( i > 0 )
			{
				sb_mail_ids.Append(",");
			}
			sb_mail_ids.Append(arr_mail_ids[i]);
		}

		var query = NewClientReq();
		query.Add("holId", holId);
		query.Add("mailIds", sb_mail_ids.ToString());

		return Request(string.Format("mail/delete"), query, REQ.MAIL_RECEIVE);
	}

	
	
	#region [ITEM]
	public List<CAWebResultCallBack> Req_Item_DeleteSingle(long l_item_id)
	{
		var query = NewClientReq();
		// The same "items" field takes an item id number here, and "tid#count" text in
		// Req_Item_Delete. For example, tid "x" with count 3 sends "x#3".
		query.Add("items", l_item_id);
		return Request(string.Format("item/delete"), query, REQ.ITEM_DELETE);
	}

	public List<CAWebResultCallBack> Req_Item_Delete(string s_item_tid, int i_cnt)
	{
		var query = NewClientReq();
		query.Add("items", s_item_tid + "#" + i_cnt);
		return Request(string.Format("item/delete"), query, REQ.ITEM_DELETE);
	}

	public List<CAWebResultCallBack> Req_Cocoon_Delete(long l_Id_cocoon)
	{
		var query = NewClientReq();
		query.Add( "cocoonId", l_Id_cocoon );
		return Request(string.Format("cocoon/delete"), query, REQ.COCOON_DELETE);
	}

	public List<CAWebResultCallBack> Req_Item_Equip_Enhance_Price(long itemId, int quality)
	{
		var query = NewClientReq();
		query.Add( "itemId", itemId );
		query.Add( "quality", quality );
		return Request(string.Format("item/enhance/price"), query, REQ.ITEM_EQUIP_ENHANCE_PRICE);
	}

	/// <summary>
	/// 캐쉬로 강화하기
	/// </summary>
	public List<CAWebResultCallBack> Req_Item_Equip_Enhance_Run_Cash(long itemId, int quality)
	{
		var query = NewClientReq();
		query.Add( "itemId", itemId );
		query.Add( "quality", quality );
		// The "s" price type is what separates a cash enhancement from a material one, which uses
		// item/combine with itemIdDel instead.
		query.Add( "priceType", "s" );
		return Request(string.Format("item/enhance/run"), query, REQ.ITEM_EQUIP_ENHANCE_RUN_CASH);
	}

	/// <summary>
	/// 재료 장비로 강화하기,
	/// </summary>
	public List<CAWebResultCallBack> Req_Item_Equip_Enhance_Run_Equip(long itemId, long itemIdDel)
	{
		var query = NewClientReq();
		query.Add( "itemId", itemId );
		query.Add( "itemIdDel", itemIdDel );

		return Request(string.Format("/item/combine"), query, REQ.ITEM_EQUIP_ENHANCE_RUN_EQUIP);
	}

	#region [AGENT]
	public List<CAWebResultCallBack> Req_Agent_EqiupSlot_GetPrice(long agentId)
	{
		var query = NewClientReq();
		query.Add( "agentId", agentId );

		return Request(string.Format("agent/slot/price"), query, REQ.AGENT_EQIUP_SLOT_GET_PRICE);
	}

	public List<CAWebResultCallBack> Req_Agent_EqiupSlot_Add(long agentId)
	{
		var query = NewClientReq();
		query.Add( "agentId", agentId );

		return Request(string.Format("agent/slot/unlock"), query, REQ.AGENT_EQIUP_SLOT_ADD);
	}

	public List<CAWebResultCallBack> Req_Agent_NameChange(long agentId, string name)
	{
		var query = NewClientReq();
		query.Add( "agentId", agentId );
		query.Add( "name", name );

		return Request( "agent/name/set", query, REQ.AGENT_NAME_CHANGE );
	}

	public List<CAWebResultCallBack> Req_Agent_EquipSet(long itemId, long targetId, int slotNo)
	{
		var query = NewClientReq();
		query.Add( "itemId", itemId );
		query.Add( "targetId", targetId );
		query.Add( "slotNo", slotNo );

		return Request(string.Format("item/equip"), query, REQ.AGENT_EQUIP_SET);
	}
	
	public List<CAWebResultCallBack> Req_Agent_EquipUnset(long agentId, int slotNo)
	{
		var query = NewClientReq();
		query.Add( "agentId", agentId );
		query.Add( "slotNo", slotNo );

		return Request(string.Format("item/unequip"), query, REQ.AGENT_EQUIP_UNSET);
	}

	public List<CAWebResultCallBack> Req_Agent_Upgrade(string tid, long agentId)
	{
		var query = NewClientReq();
		query.Add( "agentId", agentId );
		query.Add( "tid", tid );
		
		return Request(string.Format("agent/upgrade"), query, REQ.AGENT_UPDATE);
	}

	public List<CAWebResultCallBack> Req_Agent_FirstMedical(long agentId)
	{
		var query = NewClientReq();
		query.Add( "agentId", agentId );
		return Request(string.Format("agent/queue/start"), query, REQ.AGENT_FIRSTMEDICAL);
	}

	public List<CAWebResultCallBack> Req_Agent_Graduate_Info(long agentId)
	{
		var query = NewClientReq();
		query.Add( "agentId", agentId );

		return Request(string.Format("agent/graduate/info"), query, REQ.AGENT_GRADUATE_INFO);
	}

	public List<CAWebResultCallBack> Req_Agent_Graduate(long agentId)
	{
		var query = NewClientReq();
		query.Add( "agentId", agentId );

		return Request(string.Format("agent/graduate"), query, REQ.AGENT_GRADUATE);
	}

	public List<CAWebResultCallBack> Req_Agent_Restore(long[] arr_agent_Ids)
	{
		// Null or empty input sends no request and returns a new empty list, so callbacks added to
		// it are never called.
		if ( arr_agent_Ids == null || arr_agent_Ids.Length <= 0 )
		{
			return new List<CAWebResultCallBack>();
		}

		var sb = new StringBuilder();
		var cnt = 0;
		for ( int i = 0, max_i = arr_agent_Ids.Length; i < max_i; i++ )
		{
			// Ids below 1 are skipped, and cnt counts only the ids kept, so commas fall only
			// between those ids. For example, [5, 0, 7] gives "5,7". If every id is skipped,
			// agentIds is sent as an empty string.
			if ( arr_agent_Ids[i] < 1 )	// 강력 경고 헛것이 날아옴... 방어코드
			{
				continue;
			}

			if ( cnt > 0 )
			{
				sb.Append( "," );
			}

			sb.Append( arr_agent_Ids[i] );
			cnt++;
		}

		var query = NewClientReq();
		query.Add( "agentIds", sb.ToString() ); 
		return Request(string.Format("agent/repair/complete"), query, REQ.AGENT_RESTORE);
	}
	
	public List<CAWebResultCallBack> Req_Agent_ItemUse(long itemId, string itemTid, long agentId, int useCount)
	{
		var query = NewClientReq();
		query.Add( "itemId", itemId );
		query.Add( "itemTid", itemTid );
		query.Add( "agentId", agentId );
		// A use count of zero or below is sent as 1.
		if ( useCount <= 0 )
		{
			useCount = 1;
		}
		query.Add( "useCount", useCount );

		return Request(string.Format("item/useitemeffect"), query, REQ.AGENT_ITEM_USE);
	}

	public List<CAWebResultCallBack> Req_Agent_Injury_GetPrice(long agentId, CAUO_Agent.INJURY injury)
	{
		// The single-agent overload wraps both values in one-element lists and reuses the list
		// version, so both send the same body shape.
		var ls_agent_id = new List<long>(1){ agentId };
		var ls_injury = new List<CAUO_Agent.INJURY>(1){ injury };
		return Req_Agent_Injury_GetPrice( ls_agent_id, ls_injury );
	}

	public List<CAWebResultCallBack> Req_Agent_Injury_GetPrice(List<long> agentId, List<CAUO_Agent.INJURY> injury)
	{
		var query = NewClientReq();
		var ja = new JArray();
		// Agents and injuries are paired by index, and the loop stops at the shorter list. Each
		// pair becomes a one-key object that maps the agent id text to the injury byte, giving a
		// structure like [{"12":2}].
		for(int i=0, max_i=agentId.Count; i<max_i; i++)
		{
			var aId = agentId[i];
			if(i >= injury.Count)
			{
				break;
			}
			var typ = injury[i];

			JObject jo = new JObject();
			jo.Add(aId.ToString(), (byte)CAG.InjuryToEnum(typ));
			ja.Add(jo);
		}

		// The array goes into the body as JSON text inside a string field, not as a nested array.
		query.Add("agents", ja.ToString());

		return Request(string.Format("agent/injury/check"), query, REQ.AGENT_INJURY_GET_PRICE);
	}
	
	public List<CAWebResultCallBack> Req_Agent_Injury_Remove(long agentId, CAUO_Agent.INJURY injury)
	{
		var ls_agent_id = new List<long>(1){ agentId };
		var ls_injury = new List<CAUO_Agent.INJURY>(1){ injury };
		return Req_Agent_Injury_Remove( ls_agent_id, ls_injury );
	}

	public List<CAWebResultCallBack> Req_Agent_Injury_Remove(List<long> agentId, List<CAUO_Agent.INJURY> injury)
	{
		var query = NewClientReq();
		var ja = new JArray();
		for(int i=0, max_i=agentId.Count; i<max_i; i++)
		{
			var aId = agentId[i];
			if(i >= injury.Count)
			{
				break;
			}
			var typ = injury[i];
			
			JObject jo = new JObject();
			jo.Add(aId.ToString(), (byte)CAG.InjuryToEnum(typ));
			ja.Add(jo);
		}
		query.Add("agents", ja.ToString());

		return Request(string.Format("agent/injury/repair"), query, REQ.AGENT_INJURY_REMOVE);
	}

	public List<CAWebResultCallBack> Req_Agent_AddStat(long agentId, ACTOR_STAT actorStat, int tryCount)
	{
		var query = NewClientReq();
		query.Add( "agentId", agentId );
		query.Add( "actorStat", (byte)actorStat );
		query.Add( "tryCount", tryCount );

		return Request(string.Format("agent/addstat"), query, REQ.AGENT_ADD_STAT);
	}
	#endregion


	#region [SHIP]
	public List<CAWebResultCallBack> Req_Ship_SetAgent(long shipId, int slotNo, long agentId)
	{
		var query = NewClientReq();
		query.Add( "shipId", shipId );
		query.Add( "slotNo", slotNo );
		// 비워지를 의도했는지, 그렇지 않은지 verify 로직이 우선하도록 처리함

		if(agentId != 0) {
			query.Add( "agentId", agentId );
			return Request(string.Format("ship/crew/set"), query, REQ.SHIP_SET_AGENT);
		}
		else {
			return Request(string.Format("ship/crew/unset"), query, REQ.SHIP_UNSET_AGENT);
		}
	}

	public List<CAWebResultCallBack> Req_Ship_SetStarting(long shipId, int slotNo, bool apply)
	{
		var query = NewClientReq();
		query.Add( "shipId", shipId );
		query.Add( "slotNo", slotNo );
		query.Add( "apply", apply ? 1 : 0 );

		return Request("/ship/lazyagentslot/set", query, REQ.SHIP_SET_STARTING);
	}

	public List<CAWebResultCallBack> Req_Ship_NameChange(long shipId, string name)
	{
		var query = NewClientReq();
		query.Add( "shipId", shipId );
		query.Add( "name", name );

		return Request( "ship/name/set", query, REQ.SHIP_NAME_CHANGE );
	}

	public List<CAWebResultCallBack> Req_Ship_ItemUseSet(long itemId, long targetId, int slotNo)
	{
		var query = NewClientReq();
		query.Add( "itemId", itemId );
		query.Add( "targetId", targetId );
		query.Add( "slotNo", slotNo );

		return Request(string.Format("/item/equip"), query, REQ.SHIP_ITEM_USE_SET);
	}

	public List<CAWebResultCallBack> Req_Ship_ItemUseUnset(long shipId, int slotNo)
	{
		var query = NewClientReq();
		query.Add( "shipId", shipId );
		query.Add( "slotNo", slotNo );

		return Request(string.Format("/item/unequip"), query, REQ.SHIP_ITEM_USE_UNSET);
	}

	public List<CAWebResultCallBack> Req_Ship_CanonSet(long shipId, string tid)
	{
		var query = NewClientReq();
		// The cannon shares the item/equip endpoint with ship items. It is told apart by sending a
		// tid with targetId and no itemId or slotNo.
		query.Add( "targetId", shipId );
		query.Add( "tid", tid );

		return Request(string.Format("/item/equip"), query, REQ.SHIP_CANNON_SET);
	}

	public List<CAWebResultCallBack> Req_Ship_CanonUnset(long shipId)
	{
		var query = NewClientReq();
		query.Add( "shipId", shipId );

		return Request(string.Format("/item/unequip"), query, REQ.SHIP_CANNON_UNSET);
	}


	public List<CAWebResultCallBack> Req_Ship_Repair_Price(long shipId)
	{
		var query = NewClientReq();
		// The single-ship overload sends shipIds as a number, and the list overloads send
		// comma-joined text.
		query.Add( "shipIds", shipId );
		
		return Request(string.Format("/ship/repair/price"), query, REQ.SHIP_REPAIR_PRICE);
	}

	public List<CAWebResultCallBack> Req_Ship_Repair_Price(List<long> shipIds)
	{
		var query = NewClientReq();
		query.Add( "shipIds", GetInt64ArrayToString(shipIds) );

		return Request(string.Format("/ship/repair/price"), query, REQ.SHIP_REPAIR_PRICE);
	}

	public List<CAWebResultCallBack> Req_Ship_Repare(long shipId)
	{
		var query = NewClientReq();
		query.Add( "shipIds", shipId );

		return Request(string.Format("/ship/repair"), query, REQ.SHIP_REPAIR);
	}

	public List<CAWebResultCallBack> Req_Ship_Repare(List<long> shipIds)
	{
		var sb_shipIds = new StringBuilder();
		for ( int i = 0, max_i = shipIds.Count; i < max_i; i++ )
		{
			if ( i > 0 )
			{
				sb_shipIds.Append(",");
			}
			sb_shipIds.Append(shipIds[i]);
		}

		var query = NewClientReq();
		query.Add( "shipIds", sb_shipIds.ToString() );

		return Request(string.Format("/ship/repair"), query, REQ.SHIP_REPAIR);
	}

	public List<CAWebResultCallBack> Req_Ship_Delete(long shipId)
	{
		var query = NewClientReq();
		query.Add( "shipId", shipId );

		return Request(string.Format("/ship/delete"), query, REQ.SHIP_DELETE);
	}

	public List<CAWebResultCallBack> Req_Ship_ItemUse(long itemId, long shipId)
	{
		var query = NewClientReq();
		query.Add( "itemId", itemId );
		query.Add( "shipId", shipId );

		return Request(string.Format("item/useitemeffect"), query, REQ.SHIP_ITEM_USE);
	}
	#endregion
	#endregion


	#region [TRANSPORT]
	
	public List<CAWebResultCallBack> Req_Transport_GetPrice(long toHolId)
	{
		var query = NewClientReq();
		query.Add( "toHolId", toHolId );

		return Request(string.Format("/haven/transport/check"), query, REQ.TRANSPORT_PRICE);
	}

	public List<CAWebResultCallBack> Req_Transport_Start(long toHolId,long shipId,long nyang,long food ,string items ,long aRaw ,long bRaw ,long cRaw ,long dRaw ,long a ,long b ,long c ,long d)
	{
		var query = NewClientReq();
		query.Add( "toHolId", toHolId);
		query.Add( "shipId", shipId);

		// Amounts of zero or below are left out of the body, so the server receives only the
		// resources actually being moved. Items are passed through as preformatted text.
		if ( nyang > 0 )
		{
			query.Add("nyang", nyang);
		}
		if ( food > 0 )
		{
			query.Add("food", food);
		}
		
		if ( !string.IsNullOrEmpty(items) )	// ex) tid1#id1,tid2#id2
		{
			query.Add("items", items);
		}

		if ( aRaw > 0 )
		{
			query.Add("aRaw",aRaw);
		}
		if ( bRaw > 0 )
		{
			query.Add("bRaw",bRaw);
		}
		if ( cRaw > 0 )
		{
			query.Add("cRaw",cRaw);
		}
		if ( dRaw > 0 )
		{
			query.Add("dRaw",dRaw);
		}


		if ( a > 0 )
		{
			query.Add("a",a);
		}
		if ( b > 0 )
		{
			query.Add("b",b);
		}
		if ( c > 0 )
		{
			query.Add("c",c);
		}
		if ( d > 0 )
		{
			query.Add("d",d);
		}

		
		return Request(string.Format("/haven/transport/start"), query, REQ.TRANSPORT_START);
	}
	
	public List<CAWebResultCallBack> Req_Transport_Complete(long l_Id_Haven_To ,long transportId)
	{
		var query = NewClientReq();
		query.Add( "transportId", transportId);
		
		// Transport completion is tagged with the destination haven, not the currently viewed
		// haven. Zero still falls back to the viewed haven in Request.
		return Request(string.Format("/haven/transport/complete"), query, REQ.TRANSPORT_COMPLETE , l_Id_Haven_To);
	}

	public List<CAWebResultCallBack> Req_Transport_TimeCut_GetPrice(long l_Id_Haven_To , long transportId)
	{
		var query = NewClientReq();
		query.Add( "transportId", transportId);
		
		return Request(string.Format("/haven/transport/price"), query, REQ.TRANSPORT_TIME_CUT_GETPRICE , l_Id_Haven_To);
	}
	public List<CAWebResultCallBack> Req_Transport_TimeCut_Excute(long l_Id_Haven_To, long transportId, bool bSphere)
	{
		var query = NewClientReq();
		query.Add( "transportId", transportId);
		// The priceType sent is 3 when bSphere is true and 9 otherwise. The same pair is used by
		// every time-cut execution in this class.
		query.Add( "priceType", bSphere ? 3 : 9);
		
		return Request(string.Format("/haven/transport/timecut"), query, REQ.TRANSPORT_TIME_CUT_EXCUTE, l_Id_Haven_To);
	}

	#endregion


	#region [BUILD]
	public List<CAWebResultCallBack> Req_Build_ManagerSet(long buildingId, long agentId)
	{
		var query = NewClientReq();
		query.Add( "buildingId", buildingId );
		query.Add( "agentId", agentId );

		return Request(string.Format("building/manager/set"), query, REQ.BUILD_MANAGER_SET);
	}

	public List<CAWebResultCallBack> Req_Build_ManagerUnset(long buildingId)
	{
		var query = NewClientReq();
		query.Add( "buildingId", buildingId );
		return Request(string.Format("building/manager/unset"), query, REQ.BUILD_MANAGER_UNSET);
	}

	public List<CAWebResultCallBack> Req_Build_Move(long buildingId, int x, int y)
	{
		var query = NewClientReq();
		query.Add( "buildingId", buildingId );
		query.Add( "x", x );
		query.Add( "y", y );

		return Request(string.Format("/building/move"), query, REQ.BUILD_MOVE);
	}

	public List<CAWebResultCallBack> Req_Build_Delete(long buildingId)
	{
		var query = NewClientReq();
		query.Add( "buildingId", buildingId );

		return Request(string.Format("/building/delete"), query, REQ.BUILD_DELETE);
	}

	public List<CAWebResultCallBack> Req_Build_Repair(long buildingId)
	{
		var query = NewClientReq();
		query.Add( "buildingId", buildingId );
		return Request(string.Format("/building/repair"), query, REQ.BUILD_REPAIR);
	}
	#endregion


	#region [WORK]
	public List<CAWebResultCallBack> Req_Work_TimeCut_GetPrice(long workId)
	{
		var query = NewClientReq();
		query.Add( "workId", workId );
		return Request("haven/paywork/info", query, REQ.WORK_TIME_CUT_GETPRICE);
	}

	public List<CAWebResultCallBack> Req_Work_TimeCut_Excute(long workId, bool bSphere)
	{
		var query = NewClientReq();
		query.Add( "workId", workId );
		query.Add( "priceType", bSphere ? 3 : 9);
		return Request("haven/paywork/complete", query, REQ.WORK_TIME_CUT_EXCUTE);
	}
	public List<CAWebResultCallBack> Req_Work_Forge_New(string tid, long forgeId)
	{
		var query = NewClientReq();
		query.Add( "tid", tid );
		query.Add( "workerId", forgeId );

		return Request("item/create/forge", query, REQ.WORK_FORGE_NEW);
	}

	public List<CAWebResultCallBack> Req_Work_Forge_Upgrade(string tid, long forgeId, long itemId)
	{
		var query = NewClientReq();
		query.Add( "tid", tid );
		query.Add( "workerId", forgeId );
		query.Add( "itemId", itemId );

		return Request("item/upgrade/forge", query, REQ.WORK_FORGE_UPGRADE);
	}

	public List<CAWebResultCallBack> Req_Work_Workshop_New(string tid, long workshopId, int count)
	{
		var query = NewClientReq();
		query.Add( "tid", tid );
		query.Add( "workerId", workshopId );
		query.Add( "count", count );

		return Request("item/create/workshop", query, REQ.WORK_WORKSHOP_NEW);
	}
	public List<CAWebResultCallBack> Req_Work_Ship_New(string tid, long workerId)
	{
		var query = NewClientReq();
		query.Add( "workerId", workerId );
		query.Add( "tid", tid );

		return Request("ship/create", query, REQ.WORK_SHIP_NEW);
	}
	
	public List<CAWebResultCallBack> Req_Work_Ship_Upgrade(long workerId, long shipId, string tid)
	{
		var query = NewClientReq();
		query.Add( "workerId", workerId );
		query.Add( "shipId", shipId );
		query.Add( "tid", tid );

		return Request("ship/upgrade", query, REQ.WORK_SHIP_UPGRADE);
	}

	public List<CAWebResultCallBack> Req_Work_Build_New(long workerId, string tid, int x, int y)
	{
		var query = NewClientReq();
		query.Add( "workerId", workerId );
		query.Add( "tid", tid );
		query.Add( "x", x );
		query.Add( "y", y );

		// The viewed haven id is part of the building creation path, in addition to the haven
		// header that CreateWWW adds.
		return Request(string.Format("/building/create/{0}",CAPlay.user.view_haven_Id), query, REQ.WORK_BUILD_NEW);
	}

	public List<CAWebResultCallBack> Req_Work_Build_NewItem(long itemId, int iPosX, int iPosY)
	{
		var query = NewClientReq();
		query.Add( "itemId", itemId );
		query.Add( "x", iPosX );
		query.Add( "y", iPosY );
		return Request("/item/useitemeffect", query, REQ.WORK_BUILD_NEW_ITEM);
	}
	
	public List<CAWebResultCallBack> Req_Work_Build_Upgrade(long buildingId, long workerId, string tid)
	{
		var query = NewClientReq();
		query.Add( "buildingId", buildingId );
		query.Add( "workerId", workerId );
		query.Add( "tid", tid );

		return Request(string.Format("building/upgrade/start"), query, REQ.WORK_BUILD_UPGRADE);
	}

	public List<CAWebResultCallBack> Req_Work_CocoonIncubate(long cocoonId, long workerId)
	{
		var query = NewClientReq();
		query.Add( "cocoonId", cocoonId );
		query.Add( "workerId", workerId );

		return Request("cocoon/open", query, REQ.WORK_COCOON_INCUBATE);
	}

	public List<CAWebResultCallBack> Req_Work_Canon_New(string tid, long workerId)
	{
		var query = NewClientReq();
		query.Add( "workerId", workerId );
		query.Add( "tid", tid );

		return Request("ship/canon/create", query, REQ.WORK_CANON_NEW);
	}
	public List<CAWebResultCallBack> Req_Work_Canon_Upgrade(long workerId, string tid)
	{
		var query = NewClientReq();
		query.Add( "workerId", workerId );
		query.Add( "tid", tid );

		return Request("ship/canon/upgrade", query, REQ.WORK_CANON_UPGRADE);
	}

	public List<CAWebResultCallBack> Req_Work_Complete(long workingId)
	{
		var query = NewClientReq();
		query.Add( "id", workingId );
		// The path is always haven/info/1024. The workingId argument to Format has no placeholder
		// to fill, so the id reaches the server only through the "id" field.
		return Request(string.Format("/haven/info/1024", workingId), query, REQ.WORK_COMPLETE);
	}
	#endregion


	#region [GLADIA]
	public List<CAWebResultCallBack> Req_Gladia_Set(long gladiaId, long targetId, int slotNo)
	{
		var query = NewClientReq();
		query.Add( "gladiaId", gladiaId );
		query.Add( "targetId", targetId );
		query.Add( "slotNo", slotNo );

		return Request(string.Format("gladia/equip"), query, REQ.GLADIA_SET);
	}

	public List<CAWebResultCallBack> Req_Gladia_UnsetPrice(long agentId, int slotNo)
	{
		var query = NewClientReq();
		query.Add( "agentId", agentId );
		query.Add( "slotNo", slotNo );

		return Request(string.Format("gladia/unequip/price"), query, REQ.GLADIA_UNSET_PRICE);
	}


	public List<CAWebResultCallBack> Req_Gladia_Unset(long agentId, int slotNo)
	{
		var query = NewClientReq();
		query.Add( "agentId", agentId );
		query.Add( "slotNo", slotNo );

		return Request(string.Format("gladia/unequip/run"), query, REQ.GLADIA_UNSET);
	}

	public List<CAWebResultCallBack> Req_Gladia_Upgrade(long gladiaId, string tid)
	{
		var query = NewClientReq();
		query.Add( "gladiaId", gladiaId );
		query.Add( "tid", tid );

		return Request(string.Format("gladia/upgrade"), query, REQ.GLADIA_UPGRADE);
	}
	public List<CAWebResultCallBack> Req_Gladia_Delete(long[] arr_Id_gladia)
	{
		var query = NewClientReq();
		var sb = new StringBuilder();
		// A null or empty id array sends "items" as an empty string, and the request is still
		// made.
		if ( arr_Id_gladia != null && arr_Id_gladia.Length > 0 )
		{
			for ( int i = 0; i < arr_Id_gladia.Length; i++ )
			{
				if ( i > 0 )
				{
					sb.Append(",");
				}
				sb.Append(arr_Id_gladia[i]);
			}
		}
		query.Add( "items", sb.ToString() );

		return Request(string.Format("gladia/delete"), query, REQ.GLADIA_DELETE);
	}
	#endregion


	//======================================================================
	// QUEST
	//======================================================================
	public List<CAWebResultCallBack> Req_Quest_List(long tier)
	{
		var query = NewClientReq();
		query.Add( "tier", tier );
		return Request( "/act/quest/list", query, REQ.QUEST_LIST );
	}

	public List<CAWebResultCallBack> Req_Quest_Replay_List(long tier)
	{
		var query = NewClientReq();
		query.Add( "tier", tier );
		// Replay lists and replay starts reuse the normal quest endpoints and differ only by
		// isReplay set to 1.
		query.Add( "isReplay", 1 );
		return Request( "/act/quest/list", query, REQ.QUEST_REPLAY_LIST );
	}

	public List<CAWebResultCallBack> Req_Quest_ClearCount()
	{
		// Sent with a null query, so the body is "{}" and has no tick.
		return Request( "/act/quest/record", null, REQ.QUEST_CLEAR_COUNT );
	}

	
	public List<CAWebResultCallBack> Req_Quest_Start(string questTid, List<long> shipIds)
	{
		var query = NewClientReq();
		query.Add( "tid", questTid );
		// Ship ids go as one comma-joined string, and an empty or null list sends an empty string.
		query.Add( "shipId", GetInt64ArrayToString( shipIds, "," ) );
		return Request( "/act/quest/start", query, REQ.QUEST_START );
	}
	
	public List<CAWebResultCallBack> Req_Quest_Replay_Start(string questTid, List<long> shipIds)
	{
		var query = NewClientReq();
		query.Add( "tid", questTid );
		query.Add( "shipId", GetInt64ArrayToString( shipIds, "," ) );
		query.Add( "isReplay", 1 );
		return Request( "/act/quest/start", query, REQ.QUEST_REPLAY_START );
	}

	//======================================================================
	// ACT
	//======================================================================
	public List<CAWebResultCallBack> Req_Act_Invasion_Start( long invasionId, List<long> shipIds )
	{
		var query = NewClientReq();
		query.Add( "actId", invasionId );
		query.Add( "shipId", GetInt64ArrayToString( shipIds, "," ) );
		return Request( "/act/invasion/start", query, REQ.ACT_INVASION_START );
	}

	//======================================================================
	// HUNT
	//======================================================================
	public List<CAWebResultCallBack> Req_Hunt_List(int tier)
	{
		var query = NewClientReq();
		query.Add( "tier", tier );
		return Request( "act/hunting/list", query, REQ.HUNT_LIST );
	}

	public List<CAWebResultCallBack> Req_Hunt_Start(string tid, long shipId)
	{
		var query = NewClientReq();
		query.Add( "tid", tid );
		query.Add( "shipId", shipId );
		return Request( "act/hunting/start", query, REQ.HUNT_START );
	}

	//======================================================================
	// Dispatch
	//======================================================================
	public List<CAWebResultCallBack> Req_Dispatch_List(int tier)
	{
		var query = NewClientReq();
		query.Add( "tier", tier );
		return Request( "act/dispatch/list", query, REQ.DISPATCH_LIST );
	}

	public List<CAWebResultCallBack> Req_Dispatch_Start(string tid, long shipId)
	{
		var query = NewClientReq();
		query.Add( "tid", tid );
		query.Add( "shipId", shipId );
		return Request( "act/dispatch/start", query, REQ.DISPATCH_START );
	}
	public List<CAWebResultCallBack> Req_Hunt_Complete(long actId, bool bThrow)
	{
		var query = NewClientReq();
		query.Add( "actId", actId );
		// fitReward is 1 when bThrow is true and 0 otherwise.
		query.Add( "fitReward", bThrow ? 1 : 0);
		return Request( "act/hunting/complete", query, REQ.HUNT_COMPLETE );
	}

	public List<CAWebResultCallBack> Req_Dispatch_Complete(long actId, bool bThrow)
	{
		var query = NewClientReq();
		query.Add( "actId", actId );
		query.Add( "fitReward", bThrow ? 1 : 0);
		return Request( "act/dispatch/complete", query, REQ.DISPATCH_COMPLETE );
	}

	public List<CAWebResultCallBack> Req_Hunt_SlotAdd_GetPrice()
	{
		var query = NewClientReq();
		return Request( "user/huntingslot/price", query, REQ.HUNT_ADD_SLOT_GETPRICE );
	}

	public List<CAWebResultCallBack> Req_Dispatch_SlotAdd_GetPrice()
	{
		var query = NewClientReq();
		return Request( "user/dispatchslot/price", query, REQ.DISPATCH_ADD_SLOT_GETPRICE );
	}


	public List<CAWebResultCallBack> Req_Hunt_SlotAdd()
	{
		var query = NewClientReq();
		return Request( "user/huntingslot/purchase", query, REQ.HUNT_ADD_SLOT );
	}
	public List<CAWebResultCallBack> Req_Dispatch_SlotAdd()
	{
		var query = NewClientReq();
		return Request( "user/dispatchslot/purchase", query, REQ.DISPATCH_ADD_SLOT );
	}

	/// <summary>
	/// 타임캇 가격을 조회합니다.
	/// </summary>
	/// <returns>
	/// result = a,b,c,d 와 같은 형태의 아이템 ID 가 넘어옵니다. <br/>
	/// 복수템 사용가능합니다.
	/// </returns>
	/// <param name="actId">Act identifier.</param>
	public List<CAWebResultCallBack> Req_Hunt_TimeCut_GetPrice(long actId)
	{
		var query = NewClientReq();
		query.Add( "actId", actId );
		return Request( "act/hunting/check", query, REQ.HUNT_TIME_CUT_GETPRICE );
	}

	public List<CAWebResultCallBack> Req_Dispatch_TimeCut_GetPrice(long actId)
	{
		var query = NewClientReq();
		query.Add( "actId", actId );
		return Request( "act/dispatch/check", query, REQ.DISPATCH_TIME_CUT_GETPRICE );
	}

	/// <summary>
	/// 타임컷을 실행.
	/// </summary>
	/// <returns>
	/// result = a,b,c,d 와 같은 형태의 아이템 ID 가 넘어옵니다. <br/>
	/// 복수템 사용가능합니다.
	/// </returns>
	/// <param name="actId">Act identifier.</param>
	/// <param name="bSphere">Pay with sphere.</param>
	public List<CAWebResultCallBack> Req_Hunt_TimeCut_Excute(long actId, bool bSphere)
	{
		var query = NewClientReq();
		query.Add( "actId", actId );
		query.Add( "priceType", bSphere ? 3 : 9);
		// The hunting and dispatch time-cut calls share the complete endpoints with normal
		// completion. A body with priceType and no fitReward marks a paid time cut.
		return Request( "act/hunting/complete", query, REQ.HUNT_TIME_CUT_EXCUTE );
	}

	public List<CAWebResultCallBack> Req_Dispatch_TimeCut_Excute(long actId, bool bSphere)
	{
		var query = NewClientReq();
		query.Add( "actId", actId );
		query.Add( "priceType", bSphere ? 3 : 9);
		return Request( "act/dispatch/complete", query, REQ.DISPATCH_TIME_CUT_EXCUTE );
	}
	
	public List<CAWebResultCallBack> Req_Research_Start(string tid)
	{
		var query = NewClientReq();
		query.Add( "tid", tid );
		return Request("/user/research/start", query, REQ.RESEARCH_START);
	}

	public List<CAWebResultCallBack> Req_Research_Complete(string tid)
	{
		var query = NewClientReq();
		query.Add( "tid", tid );

		return Request(string.Format("/user/research/complete", tid), query, REQ.RESEARCH_COMPLETE);
	}
	public List<CAWebResultCallBack> Req_Research_TimeCut_GetPrice(string tid)
	{
		var query = NewClientReq();
		query.Add( "tid", tid );
		
		return Request(string.Format("/user/research/check", tid), query, REQ.RESEARCH_TIME_CUT_GETPRICE);
	}

	public List<CAWebResultCallBack> Req_Research_TimeCut_Excute(string tid, bool bSphere)
	{
		var query = NewClientReq();
		query.Add( "tid", tid );
		query.Add( "priceType", bSphere ? 3 : 9);

		return Request("/user/research/complete", query, REQ.RESEARCH_TIME_CUT_EXCUTE);
	}
	#region [ AGENT SHOP ]
	public List<CAWebResultCallBack> Req_Agent_ShopList(int tier, bool bIgnoreFameList)
	{
		var query = NewClientReq();
		query.Add( "tier", tier );
		// shopType is 1 when bIgnoreFameList is true, and 3 otherwise.
		query.Add( "shopType", bIgnoreFameList ? 1 : 3 );
		
		return Request(string.Format("agent/shop/list"), query, REQ.SHOP_AGENT_LIST);
	}

	public List<CAWebResultCallBack> Req_Agent_Shop_Preview()
	{
		var query = NewClientReq();
		return Request(string.Format("agent/shop/preview"), query, REQ.SHOP_AGENT_PREVIEW, false);
	}
	public List<CAWebResultCallBack> Req_Agent_Shop_BuyAgent(long id_agentshop, REWARD_TYPE type)
	{
		var query = NewClientReq();
		query.Add( "id", id_agentshop );
		query.Add( "priceType", (int)type );
		
		return Request(string.Format("agent/shop/purchase"), query, REQ.SHOP_AGENT_BUY_AGENT);
	}
	public List<CAWebResultCallBack> Req_Agent_Shop_BuyAgentDirect(long id_agentshop)
	{
		var query = NewClientReq();
		query.Add( "id", id_agentshop );
		// A direct purchase sends shopType 2 and no priceType, and uses the same request code as
		// Req_Agent_Shop_BuyAgent, so response handlers cannot tell the two apart by code.
		query.Add( "shopType", (byte)2 );
		
		return Request(string.Format("agent/shop/purchase"), query, REQ.SHOP_AGENT_BUY_AGENT);
	}

	public List<CAWebResultCallBack> Req_Agent_Shop_BuyFame(bool bWithItem)
	{
		var query = NewClientReq();
		if(bWithItem) {
			// The refresh item tid is added only when the refresh pays with the item.
			query.Add("itemTid", CAPlayConst.TidItemRefreshAgentShop );
		}
		return Request(string.Format("user/famepoint/purchase"), query, REQ.SHOP_AGENT_BUY_FAME);
	}
	#endregion

	

	#region [ SHOP TRADE ]
	public List<CAWebResultCallBack> Req_Shop_Trade_Simple()
	{
		return Request(string.Format("item/shop/info"), null, REQ.SHOP_TRADE_SIMPLE);
	}
	public List<CAWebResultCallBack> Req_Shop_Trade_List()
	{
		return Request(string.Format("item/shop/list"), null, REQ.SHOP_TRADE_LIST);
	}

	public List<CAWebResultCallBack> Req_Shop_Trade_Buy(long itemShopId, string tid, int amount)
	{
		var query = NewClientReq();
		query.Add( "itemShopId", itemShopId );
		query.Add( "tid", tid );
		query.Add( "amount", amount );
		return Request(string.Format("item/shop/purchase"), query, REQ.SHOP_TRADE_BUY);
	}

	public List<CAWebResultCallBack> Req_Shop_Trade_Sell_Item(long itemShopId, string tid, int amount)
	{
		var query = NewClientReq();
		query.Add( "itemShopId", itemShopId );
		query.Add( "tid", tid );
		query.Add( "amount", amount );
		return Request(string.Format("item/shop/sell"), query, REQ.SHOP_TRADE_SELL);
	}

	public List<CAWebResultCallBack> Req_Shop_Trade_Sell_ItemEquip(long itemShopId, Int64 itemId)
	{
		var query = NewClientReq();
		query.Add( "itemShopId", itemShopId );
		query.Add( "itemId", itemId );
		return Request(string.Format("item/shop/sell"), query, REQ.SHOP_TRADE_SELL);
	}

	public List<CAWebResultCallBack> Req_Shop_Trade_Sell_Gladia(long itemShopId, long gladiaId)
	{
		var query = NewClientReq();
		query.Add( "itemShopId", itemShopId );
		query.Add( "gladiaId", gladiaId );
		return Request(string.Format("item/shop/sell"), query, REQ.SHOP_TRADE_SELL);
	}

	public List<CAWebResultCallBack> Req_Shop_Trade_Refresh_GetPrice()
	{
		var query = NewClientReq();
		return Request(string.Format("item/shop/price"), query, REQ.SHOP_TRADE_REFRESH_GET_PRICE);
	}
	public List<CAWebResultCallBack> Req_Shop_Trade_Refresh(bool bWithItem)
	{
		var query = NewClientReq();
		// Uses the same item/shop/list endpoint as Req_Shop_Trade_List. Sending refresh set to 1
		// turns the call into a refresh request.
		query.Add("refresh", 1);
		if(bWithItem) {
			query.Add("itemTid", CAPlayConst.TidItemRefreshTrader );
		}
		return Request(string.Format("item/shop/list"), query, REQ.SHOP_TRADE_REFRESH);
	}
	#endregion


	//======================================================================
	// WORLD
	//======================================================================
	/// <summary>
	/// 궤도의 데이터를 요청합니다.
	/// </summary>
	/// <returns>궤도 데이터</returns>
	/// <param name="X">궤도의 X 위치</param>
	/// <param name="Y">궤도의 Y 위치</param>
	public List<CAWebResultCallBack> Req_World_Orbit_Data(int X, long Y)
	{
		var query = NewClientReq();
		query.Add( "x",			X );
		query.Add( "y",			Y );

		return Request(string.Format("raid/list"), query, REQ.WORLD_ORBIT_DATA);
	}
	public List<CAWebResultCallBack> Req_World_Orbit_DataAll()
	{
		var query = NewClientReq();
		return Request(string.Format("raid/mylist"), query, REQ.WORLD_ORBIT_DATA_ALL);
	}

	/// <summary>
	/// PVP 티켓 정보를 요청합니다.
	/// </summary>
	/// <returns>PVP 티켓 데이터</returns>
	public List<CAWebResultCallBack> Req_World_PVP_Ticket()
	{
		var query = NewClientReq();
		return Request(string.Format("user/pvpticket/list"), query, REQ.WORLD_PVP_TICKET);
	}


	/// <summary>
	/// 레이드 기여도 순위 정보를 요청합니다.
	/// </summary>
	/// <returns>레이드 기여도 순위 데이터</returns>
	/// <param name="raidId">몬스터 궤도 고유번호</param>
	public List<CAWebResultCallBack> Req_World_Rank(long raidId)
	{
		var query = NewClientReq();
		query.Add( "raidId",		raidId );
		return Request(string.Format("raid/score"), query, REQ.WORLD_RAID_RANK);
	}

	/// <summary>
	/// 몬스터레이드를 시작합니다.
	/// </summary>
	/// <param name="raidId">몬스터 궤도 고유번호</param>
	/// <param name="shipIds">선박 리스트</param>
	public List<CAWebResultCallBack> Req_World_Raid_Start(long raidId, List<long> shipIds)
	{
		var query = NewClientReq();
		query.Add( "raidId", raidId );
		query.Add( "shipId", GetInt64ArrayToString( shipIds, "," ) );
		return Request(string.Format("raid/act/start"), query, REQ.WORLD_RAID_START);
	}


	public List<CAWebResultCallBack> Req_World_War_ScoutPrice(long agentId, long holId)
	{
		var query = NewClientReq();
		query.Add( "agentId", agentId );
		query.Add( "holId", holId );
		return Request(string.Format("pvp/scout/price"), query, REQ.WORLD_WAR_SCOUT_PRICE);
	}

	public List<CAWebResultCallBack> Req_World_War_ScoutRun(long agentId, long holId)
	{
		var query = NewClientReq();
		query.Add( "agentId", agentId );
		query.Add( "holId", holId );
		return Request(string.Format("pvp/scout"), query, REQ.WORLD_WAR_SCOUT_RUN);
	}


	public List<CAWebResultCallBack> Req_World_War_PillagePrice(long holId)
	{
		var query = NewClientReq();
		query.Add( "holId", holId );
		return Request(string.Format("pvp/combat/price"), query, REQ.WORLD_WAR_PILLAGE_PRICE);
	}

	public List<CAWebResultCallBack> Req_World_War_PillageRun(long holId, long shipId)
	{
		var query = NewClientReq();
		query.Add( "shipId", shipId );
		query.Add( "holId", holId );
		return Request(string.Format("pvp/combat/start"), query, REQ.WORLD_WAR_PILLAGE_RUN);
	}
	
	public List<CAWebResultCallBack> Req_World_War_GeneralPrice(long holId)
	{
		var query = NewClientReq();
		query.Add( "holId", holId );
		return Request(string.Format("pvp/battle/price"), query, REQ.WORLD_WAR_GENERAL_PRICE);
	}

	public List<CAWebResultCallBack> Req_World_War_GeneralRun(long holId, List<long> shipIds)
	{
		var query = NewClientReq();
		query.Add( "shipIds", GetInt64ArrayToString( shipIds, "," ) );
		query.Add( "holId", holId );
		return Request(string.Format("pvp/battle/start"), query, REQ.WORLD_WAR_GENERAL_RUN);
	}

	public List<CAWebResultCallBack> Req_Bout_Info()
	{
		var query = NewClientReq();
		return Request(string.Format("pvp/party/info"), query, REQ.BOUT_INFO);
	}

	public List<CAWebResultCallBack> Req_Bout_Party_Set(int partySeq, long[] agentIds, string partyName)
	{
		var query = NewClientReq();
		query.Add( "partySeq", partySeq );

		var sb = new StringBuilder();
		// Always writes eight comma-separated slots and leaves an empty string for missing agents.
		// For example, [11, 22] gives "11,22,,,,,,". Entries past the eighth are ignored, and a
		// null array gives seven commas.
		for ( int i = 0; i < 8; i++ )
		{
			if ( i > 0 )
			{
				sb.Append(",");
			}
			if ( agentIds != null && i < agentIds.Length )
			{
				sb.Append( agentIds[i] );
			}
		}
		query.Add( "agentIds", sb.ToString() );
		query.Add( "partyName", partyName );
		
		return Request(string.Format("pvp/party/set"), query, REQ.BOUT_PARTY_SET);
	}

	public List<CAWebResultCallBack> Req_Bout_Start(int partySeq)
	{
		var query = NewClientReq();
		query.Add( "partySeq", partySeq );
		return Request(string.Format("pvp/party/start"), query, REQ.BOUT_START);
	}

	public List<CAWebResultCallBack> Req_Bout_History()
	{
		var query = NewClientReq();
		return Request(string.Format("pvp/party/history"), query, REQ.BOUT_HISTORY);
	}
	//======================================================================
	// SVR
	//======================================================================
	#region [SVR IAP]
	public List<CAWebResultCallBack> Req_Svr_IAP_List(DEVICE_PLATFORM pf)
	{
		var query = NewClientReq();
		query.Add( "platform", (byte)pf );
		return Request(string.Format("user/inapppurchase/list"), query, REQ.SVR_IAP_LIST);
	}

	public List<CAWebResultCallBack> Req_Svr_IAP_CheckBuyable(DEVICE_PLATFORM pf, string productId)
	{
		var query = NewClientReq();
		query.Add( "platform", (byte)pf );
		query.Add( "productId", productId );
		return Request(string.Format("user/inapppurchase/list"), query, REQ.SVR_IAP_CHECK_BUYABLE);
	}

	public List<CAWebResultCallBack> Req_Svr_IAP_CheckProduct(DEVICE_PLATFORM pf, string productId)
	{
		var query = NewClientReq();
		query.Add( "platform", (byte)pf );
		query.Add( "productId", productId );
		return Request(string.Format("user/inapppurchase/check"), query, REQ.SVR_IAP_CHECK_PRODUCT);
	}

	/// <summary>
	/// 서버로 원스토어 영수증 쏜다.
	/// </summary>
	/// <param name="receipt">Receipt.</param>
	public List<CAWebResultCallBack> Req_Svr_IAP_Buy_Onestore(string txid, string receipt)
	{
		var query = NewClientReq();
		// The OneStore receipt also sends its order id. It uses the same purchase endpoint and the
		// SVR_IAP_GOOGLE request code as the Google path.
		query.Add( "platform", (byte)DEVICE_PLATFORM.ONESTORE );
		query.Add( "orderId", txid );
		query.Add( "receipt", receipt );

		return Request(string.Format("user/inapppurchase/purchase"), query, REQ.SVR_IAP_GOOGLE);
	}

	/// <summary>
	/// 서버로 구글 영수증 쏜다.
	/// </summary>
	/// <param name="receipt">Receipt.</param>
	public List<CAWebResultCallBack> Req_Svr_IAP_Buy_Google(string receipt)
	{
		var query = NewClientReq();
		query.Add( "platform", (byte)DEVICE_PLATFORM.GOOGLE );
		query.Add( "receipt", receipt );

		return Request(string.Format("user/inapppurchase/purchase"), query, REQ.SVR_IAP_GOOGLE);
	}

	/// <summary>
	/// 서버로 애플 영수증 쏜다.
	/// </summary>
	/// <param name="receipt">Receipt.</param>
	public List<CAWebResultCallBack> Req_Svr_IAP_Buy_Apple(string receipt)
	{
		var query = NewClientReq();
		query.Add( "platform", (byte)DEVICE_PLATFORM.APPLE );
		query.Add( "receipt", receipt );

		return Request(string.Format("user/inapppurchase/purchase"), query, REQ.SVR_IAP_APPLE);
	}
	#endregion


	#region [SVR DATA]
	public List<CAWebResultCallBack> Req_Act_DataFile(long HolId, string path)
	{
		var query = NewClientReq();
		query.Add( "HolId", HolId );
		query.Add( "path", path );
		// Requested with the popup flag false, so no networking popup is shown. The reply is
		// handled by the ACT_DATA branch of CoroutineNetReq and arrives through
		// EVENT_ACT_RESPONSE_STRING, not through callbacks.
		return Request( "file/actdata", query, REQ.ACT_DATA, false );
	}

	public List<CAWebResultCallBack> Req_Act_DataFiles(long HolId, string path)
	{
		var query = NewClientReq();
		query.Add( "HolId", HolId );
		query.Add( "path", path );
		// The reply is handled by the ACT_DATAS branch and arrives as an ActFiles object through
		// EVENT_ACT_RESPONSE_STRINGS. Callbacks added to the returned list are never called.
		return Request( "file/actdatas", query, REQ.ACT_DATAS, false );
	}
	#endregion

	
	#region[v.1.4]
	public List<CAWebResultCallBack> Req_Act_Quest_Info(long actId, string tid)
	{
		var query = NewClientReq();
		query.Add( "actId", actId );
		query.Add( "tid", tid );
		return Request(string.Format("/act/play/info"), query, REQ.ACT_INFO, false);
	}

	public List<CAWebResultCallBack> Req_Act_Ready(long actId, string tid)
	{
		var query = NewClientReq();
		query.Add( "actId", actId );
		query.Add( "tid", tid );
		return Request(string.Format("/act/play/ready"), query, REQ.ACT_READY, false);
	}
	
	public List<CAWebResultCallBack> Req_Act_StageClear(long actId, string actTid, int stageSeq)
	{
		var query = NewClientReq();
		query.Add( "actId", actId );
		query.Add( "tid", actTid );
		query.Add( "stageSeq", stageSeq );
		// Uses the same act/play/stage endpoint as Req_Act_Clear_AOW, but without playSecond,
		// items or injury, and with a code that gets no extra event.
		return Request(string.Format("/act/play/stage"), query, REQ.ACT_CLEAR_STAGE);
	}
	
	public List<CAWebResultCallBack> Req_Act_Clear(long actId, string actTid, int time, string injury, string usedItem="")
	{
		var query = NewClientReq();
		query.Add( "actId", actId );
		query.Add( "tid", actTid );
		query.Add( "playSecond", time );
		query.Add( "items", usedItem );
		query.Add( "injury", injury );
		return Request(string.Format("/act/play/complete"), query, REQ.ACT_CLEAR);
	}	
	public List<CAWebResultCallBack> Req_Act_Clear_AOW(long actId, string actTid, int stageSeq, int time, string injury, string usedItem="")
	{
		var query = NewClientReq();
		query.Add( "actId", actId );
		query.Add( "tid", actTid );
		query.Add( "stageSeq", stageSeq );
		query.Add( "playSecond", time );
		query.Add( "items", usedItem );
		query.Add( "injury", injury );
		// The ACT_CLEAR_AOW code makes CoroutineNetReq dispatch EVENT_ACT_AOW_CLEAR before the
		// normal result handling and callbacks.
		return Request(string.Format("act/play/stage"), query, REQ.ACT_CLEAR_AOW);
	}
	#endregion
}
