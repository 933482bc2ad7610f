using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Zenbenia.Json;

namespace CA.ServerData
{
	/// <summary>
	/// A quest the haven may start, one row of "JA_DATA_HAVEN_QUEST_REFRESH" (the haven/info part
	/// HAVEN_QUEST). Row members are named like the fields; times are hex seconds. The quests of the
	/// latest reply that carries the block are kept in `list`.
	/// </summary>
	public class CASD_Quest
	{
		/// <summary>The quests of the latest reply that carried them.</summary>
		public static List<CASD_Quest> list { get; private set; } = new List<CASD_Quest>();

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
			CAServerJS.Read( ref Tid, jo, "Tid" );
			CAServerJS.Read( ref Name, jo, "Name" );
			CAServerJS.Read( ref NoAct, jo, "NoAct" );
			CAServerJS.Read( ref isReplay, jo, "isReplay" );
			JObject jo_cost = jo["Cost"] as JObject;
			Cost = jo_cost != null ? new CASvr_Attach( jo_cost ) : null;
			CAServerJS.Read( ref MaxShip, jo, "MaxShip" );
			CAServerJS.Read( ref UseFatigue, jo, "UseFatigue" );
			CAServerJS.Read( ref LimitAgent, jo, "LimitAgent" );
			CAServerJS.Read( ref AgentMin, jo, "AgentMin" );
			RequireAgentTids = GJSConvert.To<string[]>( jo, "RequireAgentTids" );
			Reward_Fix_TidCounts = CATIDCount.NewList( jo["Reward_Fix_TidCounts"] );
			CAServerJS.Read( ref BattleScore, jo, "BattleScore" );

			CAServerJS.Read( ref require_altitude_max, jo, "require_altitude_max" );
			CAServerJS.Read( ref require_altitude_min, jo, "require_altitude_min" );
			require_tid_counts = CATIDCount.NewList( jo["require_tid_counts"] );
			require_hasNextPlayableDt = CAServerJS.Read( ref require_NextPlayableDt, jo, "require_NextPlayableDt" );
			CAServerJS.Read( ref DailyCount, jo, "DailyCount" );
			CAServerJS.Read( ref TodayCount, jo, "TodayCount" );
			CAServerJS.Read( ref Playable, jo, "Playable" );
			CAServerJS.Read( ref _ScriptAtStart, jo, "ScriptAtStart" );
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
			list = l;
		}
	}
}
