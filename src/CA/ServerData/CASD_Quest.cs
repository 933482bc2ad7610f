using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CA.ServerData
{
	/// <summary>
	/// A quest the haven may start, one row of "JA_DATA_HAVEN_QUEST_REFRESH" (the haven/info part
	/// HAVEN_QUEST). Row members are named like the fields; times are hex seconds. The quests of the
	/// latest reply that carries the block are kept in `list`.
	/// </summary>
	public class CASD_Quest
	{
		public const string KEY_LIST = "JA_DATA_HAVEN_QUEST_REFRESH";

		static List<CASD_Quest> __list = new List<CASD_Quest>();
		/// <summary>The quests of the latest reply that carried them.</summary>
		public static List<CASD_Quest> list { get { return __list; } }

		public string			Tid					= null;
		public string			Name				= null;
		/// <summary>No battle: the quest starts without ships.</summary>
		public bool				NoAct				= false;
		public bool				isReplay			= false;
		/// <summary>What starting costs; null when free.</summary>
		public CASvr_Attach		Cost				= null;
		public int				MaxShip				= 1;
		public bool				UseFatigue			= false;
		/// <summary>Most agents a ship may carry on the quest, 0 for no limit.</summary>
		public int				LimitAgent			= 0;
		/// <summary>Fewest agents a ship must carry.</summary>
		public int				AgentMin			= 0;
		/// <summary>Agents (AG tids) or agent groups (GG tids) that must be aboard.</summary>
		public string[]			RequireAgentTids	= null;
		public List<CATIDCount>	Reward_Fix_TidCounts	= null;
		/// <summary>Ship power the quest expects; 0 for any.</summary>
		public long				BattleScore			= 0;

		public long				require_altitude_max	= 0;
		public long				require_altitude_min	= 0;
		public List<CATIDCount>	require_tid_counts		= null;
		public bool				require_hasNextPlayableDt	= false;
		public DateTime			require_NextPlayableDt	= DateTime.MinValue;
		public int				DailyCount			= 0;
		public int				TodayCount			= 0;
		/// <summary>False when the server closes the quest; true when the row does not say.</summary>
		public bool				Playable			= true;

		string					_ScriptAtStart		= null;

		public CASD_Quest( JObject jo )
		{
			Tid = ReadString( jo, "Tid" );
			Name = ReadString( jo, "Name" );
			NoAct = ReadBool( jo, "NoAct", false );
			isReplay = ReadBool( jo, "isReplay", false );
			JObject jo_cost = jo["Cost"] as JObject;
			Cost = jo_cost != null ? new CASvr_Attach( jo_cost ) : null;
			MaxShip = (int)ReadLong( jo, "MaxShip", 1 );
			UseFatigue = ReadBool( jo, "UseFatigue", false );
			LimitAgent = (int)ReadLong( jo, "LimitAgent", 0 );
			AgentMin = (int)ReadLong( jo, "AgentMin", 0 );
			JArray ja_agents = jo["RequireAgentTids"] as JArray;
			if ( ja_agents != null )
			{
				RequireAgentTids = new string[ja_agents.Count];
				for ( int i = 0; i < ja_agents.Count; i++ )
					RequireAgentTids[i] = ja_agents[i].Type == JTokenType.Null ? null : ja_agents[i].ToString();
			}
			Reward_Fix_TidCounts = CATIDCount.NewList( jo["Reward_Fix_TidCounts"] );
			BattleScore = ReadLong( jo, "BattleScore", 0 );

			require_altitude_max = ReadLong( jo, "require_altitude_max", 0 );
			require_altitude_min = ReadLong( jo, "require_altitude_min", 0 );
			require_tid_counts = CATIDCount.NewList( jo["require_tid_counts"] );
			string s_next = ReadString( jo, "require_NextPlayableDt" );
			require_hasNextPlayableDt = !string.IsNullOrEmpty( s_next );
			if ( require_hasNextPlayableDt )
				require_NextPlayableDt = CAPlay.ParseServerTime( s_next );
			DailyCount = (int)ReadLong( jo, "DailyCount", 0 );
			TodayCount = (int)ReadLong( jo, "TodayCount", 0 );
			Playable = ReadBool( jo, "Playable", true );
			_ScriptAtStart = ReadString( jo, "ScriptAtStart" );
		}

		/// <summary>The talk played when the quest starts; null or empty for none.</summary>
		public string GetScriptAtStart()
		{
			return _ScriptAtStart;
		}

		/// <summary>
		/// Replaces `list` with the rows of the reply's quest block (CAUser.ParseServerData hands
		/// it on). Rows that are not objects or have no Tid are skipped.
		/// </summary>
		public static void ParseList( JArray ja )
		{
			List<CASD_Quest> l = new List<CASD_Quest>();
			foreach ( JToken jt in ja )
			{
				JObject row = jt as JObject;
				if ( row == null )
					continue;
				CASD_Quest q = new CASD_Quest( row );
				if ( !string.IsNullOrEmpty( q.Tid ) )
					l.Add( q );
			}
			__list = l;
		}

		static string ReadString( JObject jo, string key )
		{
			JToken jt = jo[key];
			return ( jt == null || jt.Type == JTokenType.Null ) ? null : jt.ToString();
		}

		static long ReadLong( JObject jo, string key, long def )
		{
			JToken jt = jo[key];
			return ( jt != null && ( jt.Type == JTokenType.Integer || jt.Type == JTokenType.Float ) ) ? (long)jt : def;
		}

		static bool ReadBool( JObject jo, string key, bool def )
		{
			JToken jt = jo[key];
			if ( jt == null )
				return def;
			if ( jt.Type == JTokenType.Boolean )
				return (bool)jt;
			if ( jt.Type == JTokenType.Integer )
				return (long)jt != 0;
			return def;
		}
	}
}
