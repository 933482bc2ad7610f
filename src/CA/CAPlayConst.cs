/*
 * Holds key/value app settings loaded from the app_setting array of a JSON root, and reads them as
 * strings, integers, comma lists or random picks. Missing keys read as empty, so each feature gate
 * treats an unset research TID as open and otherwise asks CAPlay.user whether that research is
 * done. InitClass must run before reads return anything, and the gates and CheckFlag need
 * CAPlay.user to be set.
 */
using Zenbenia;

namespace CA {
	public class CAPlayConst
	{
		private static Dic<string, string> __dic = new Dic<string, string> ();
		public const string KEY_TidQuestOpening		= "TidQuestOpening";
		public const string KEY_MUS_HAVEN			= "mus_haven_tier";
		public const string KEY_MUS_PUB				= "mus_pub";
		public const string KEY_MUS_TRADE			= "mus_trade";

		public static string	Get( string key )
		{
			// A missing key yields string.Empty.
			return __dic.ContainsKey (key) ? __dic [key] : string.Empty;
		}
		public static int		GetInt( string key )
		{
			int r = 0;
			// int.TryParse writes 0 on failure, so missing or non-numeric values read as 0.
			int.TryParse (Get(key), out r);
			return r;
		}
		public static int[]		GetInts( string key )
		{
			return Zenbenia.Util.GString.StringToInt32Array( Get (key), ',');
		}
		public static bool		CheckFlag( string key )
		{
			int[] a = GetInts (key);
			// True when the user's QuestFlag appears in the comma list stored under key.
			return System.Array.IndexOf (a, CAPlay.user.QuestFlag) >= 0;
		}

		public static string	TidResearchWarEnable
		{
			get { return Get ("TidResearchWarEnable"); }
		}
		public static string	TidResearchHunt
		{
			get { return Get ("TidResearchHunt"); }
		}
		public static string	TidResearchGladia
		{
			get { return Get ("TidResearchGladia"); }
		}
		public static string	TidResearchFriendSend
		{
			get { return Get ("TidResearchFriendSend"); }
		}
		public static string	TidResearchDispatch
		{
			get { return Get ("TidResearchDispatch"); }
		}
		public static string	TidResearchOrbit
		{
			get { return Get ("TidResearchOrbit"); }
		}
		public static string	TidQuestDailyGift
		{
			get { return Get ("TidQuestDailyGift"); }
		}
		public static string	TidResearchFindEnemy
		{
			get { return Get ("TidResearchFindEnemy"); }
		}
		public static string	TidResearchBout
		{
			get { return Get ("TidResearchBout"); }
		}
		public static string	TidResearchHouse
		{
			get { return Get ("TidResearchHouse"); }
		}
		public static string	TidResearchStorage
		{
			get { return Get ("TidResearchStorage"); }
		}
		public static string	TidResearchHangar
		{
			get { return Get ("TidResearchHangar"); }
		}
		public static string	TidItemRefreshAgentShop
		{
			get { return Get ("TidItemRefreshAgentShop"); }
		}
		public static string	TidItemRefreshTrader
		{
			get { return Get ("TidItemRefreshTrader");}
		}

		static string	_TidQuestMainEnd = null;
		public static string	TidQuestMainEnd
		{
			get {
				// Cached on first read, so a later InitClass does not refresh this value, and a
				// read before InitClass caches string.Empty.
				if ( _TidQuestMainEnd == null ) {
					_TidQuestMainEnd = Get("TidQuestMainEnd");
				}
				return _TidQuestMainEnd;
			}
		}

		public static void		InitClass( Newtonsoft.Json.Linq.JToken root )
		{
			// Clears old settings first, so a root without app_setting leaves the store empty.
			__dic.Clear ();

			var jArr = Zenbenia.Json.GJSConvert.GetArray (root, "app_setting");
			if ( jArr == null )
				return;
			for ( int i = 0, count = jArr.Count; i < count; ++i ) {
				// Entries that are not objects are skipped; each object contributes its Key and
				// Value strings.
				if ( jArr [i] == null || jArr [i].Type != Newtonsoft.Json.Linq.JTokenType.Object )
					continue;
				var jo = (Newtonsoft.Json.Linq.JObject)jArr [i];
				string key = Zenbenia.Json.GJSConvert.To<string>(jo, "Key");
				string val = Zenbenia.Json.GJSConvert.To<string>(jo, "Value");
				__dic.Add (key, val);
			}
		}

		public static string	GetMusPub()
		{
			return __dic.ContainsKey (KEY_MUS_PUB) ? __dic [KEY_MUS_PUB] : string.Empty;
		}
		public static string	GetMusTrade()
		{
			return __dic.ContainsKey (KEY_MUS_TRADE) ? __dic [KEY_MUS_TRADE] : string.Empty;
		}
		public static string	GetMusHaven(int iTier)
		{
			// Falls back tier by tier: for tier 3 with only mus_haven_tier1 defined, it tries
			// mus_haven_tier3, then mus_haven_tier2, then picks from mus_haven_tier1. Tier 0 or
			// below returns empty.
			if ( iTier <= 0 )
				return string.Empty;
			string key = KEY_MUS_HAVEN + iTier;
			if ( __dic.ContainsKey (key) )
				return GetRandomString( key );
			return GetMusHaven (iTier - 1);
		}

		public static string	GetRandomString( string s_key, char cDelimeter = ',' )
		{
			if ( __dic.ContainsKey (s_key) == false )
				return string.Empty;
			string s = __dic [s_key];
			// For "a,b,c", one of the three entries is picked with CAPlay.random.
			var splited = s.Split (cDelimeter);
			if ( splited != null && splited.Length > 0 )
				return splited[CAPlay.random.Next(splited.Length)];
			return string.Empty;
		}
		public static string[]	GetStrings( string s_key, char cDelimeter = ',' )
		{
			// Returns null, not an empty array, when the key is missing.
			if ( __dic.ContainsKey (s_key) == false )
				return null;
			string s = __dic [s_key];
			return s.Split (cDelimeter);
		}

		public static bool		isEnableGladia
		{
			get {
				// An empty or missing research TID leaves the feature open; each isEnable gate
				// below follows the same rule for its own TID.
				if ( string.IsNullOrEmpty (TidResearchGladia) )
					return true;
				return CAPlay.user.HasResearch (TidResearchGladia);
			}
		}
		public static bool		isEnableFriendSend
		{
			get {
				if ( string.IsNullOrEmpty (TidResearchFriendSend) )
					return true;
				return CAPlay.user.HasResearch (TidResearchFriendSend);
			}
		}
		public static bool		isEnableWar
		{
			get {
				if ( string.IsNullOrEmpty (TidResearchWarEnable) )
					return true;
				return CAPlay.user.HasResearch (TidResearchWarEnable);
			}
		}
		public static bool		isEnableHunt
		{
			get {
				if ( string.IsNullOrEmpty (TidResearchHunt) )
					return true;
				return CAPlay.user.HasResearch (TidResearchHunt);
			}
		}
		public static bool		isEnableDispatch
		{
			get {
				if ( string.IsNullOrEmpty (TidResearchDispatch) )
					return true;
				return CAPlay.user.HasResearch (TidResearchDispatch);
			}
		}
		public static bool		isEnableBout
		{
			get {
				if ( string.IsNullOrEmpty (TidResearchBout) )
					return true;
				return CAPlay.user.HasResearch (TidResearchBout);
			}
		}
		public static bool		isEnableOrbit
		{
			get {
				if ( string.IsNullOrEmpty (TidResearchOrbit) )
					return true;
				return CAPlay.user.HasResearch (TidResearchOrbit);
			}
		}
		public static bool		isEnableFindEnemy
		{
			get {
				if ( string.IsNullOrEmpty (TidResearchFindEnemy) )
					return true;
				return CAPlay.user.HasResearch (TidResearchFindEnemy);
			}
		}
		public static bool		isEnableBuildHouse
		{
			get {
				if ( string.IsNullOrEmpty (TidResearchHouse) )
					return true;
				return CAPlay.user.HasResearch (TidResearchHouse);
			}
		}
		public static bool		isEnableBuildStorage
		{
			get {
				if ( string.IsNullOrEmpty (TidResearchStorage) )
					return true;
				return CAPlay.user.HasResearch (TidResearchStorage);
			}
		}
		public static bool		isEnableBuildBank
		{
			get {
				if ( string.IsNullOrEmpty (TidResearchStorage) )
					return true;
				return CAPlay.user.HasResearch (TidResearchStorage);
			}
		}
		public static bool		isEnableBuildHangar
		{
			get {
				if ( string.IsNullOrEmpty (TidResearchHangar) )
					return true;
				return CAPlay.user.HasResearch (TidResearchHangar);
			}
		}
	}
}
