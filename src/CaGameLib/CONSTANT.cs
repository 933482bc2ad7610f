using System;

namespace CaGameLib
{
	/// <summary>
	/// Codes shared by the client and the game server. Every enum the game names lives here, nested,
	/// so that one `using static CaGameLib.CONSTANT;` brings them all in. Numbers of the enums that
	/// travel as numbers start at 1 where no member is given 0, so a missing value never reads as a
	/// member.
	/// </summary>
	public static class CONSTANT
	{
		/// <summary>
		/// Top-level keys of a server reply. JO_ blocks hold an object, JA_ blocks an array;
		/// X_MODIFY rows merge into the held list by Id, X_REFRESH rows replace it. Any other key
		/// (APP_VERSION, TOAST, POPUP, ...) is NONE.
		/// </summary>
		public enum PACKET_CODE
		{
			NONE = 0,

			JO_DATA_USER,
			JA_DATA_HOI_MODIFY,
			JA_DATA_HOI_REFRESH,
			JA_DATA_ITEM_USER_MODIFY,
			JA_DATA_ITEM_USER_REFRESH,
			JA_DATA_QUEST_CLEAR_MODIFY,
			JA_DATA_QUEST_CLEAR_REFRESH,
			JA_DATA_RESEARCH_MODIFY,
			JA_DATA_RESEARCH_REFRESH,
			JA_DATA_OP_ACTING_MODIFY,
			JA_DATA_OP_ACTING_REFRESH,
			JA_DATA_OP_TRANSPORT_MODIFY,
			JA_DATA_OP_TRANSPORT_REFRESH,
			JA_DATA_HAVEN_QUEST_REFRESH,

			JO_DATA_HAVEN,
			JO_DATA_STORAGE,
			JO_DATA_SPY,
			JO_DATA_INVASION_PANEALTY,
			JA_DATA_AGENT_MODIFY,
			JA_DATA_AGENT_REFRESH,
			JA_DATA_BUILD_MODIFY,
			JA_DATA_BUILD_REFRESH,
			JA_DATA_COCOON_MODIFY,
			JA_DATA_COCOON_REFRESH,
			JA_DATA_GLADIA_MODIFY,
			JA_DATA_GLADIA_REFRESH,
			JA_DATA_ITEM_MODIFY,
			JA_DATA_ITEM_REFRESH,
			JA_DATA_SHIP_MODIFY,
			JA_DATA_SHIP_REFRESH,
			JA_DATA_OP_AGENT_MEDICAL_QUEUE_MODIFY,
			JA_DATA_OP_AGENT_MEDICAL_QUEUE_REFRESH,
			JA_DATA_OP_WORK_MODIFY,
			JA_DATA_OP_WORK_REFRESH,
			JA_DATA_INVASION_MODIFY,
			JA_DATA_INVASION_REFRESH,
			JA_DATA_DISASTER,
			JA_DATA_USER_MSG,
			JA_DATA_MANAGER_ACTIVITY_LIST,

			ACQUISITIONED_REWARD,
		}

		/// <summary>
		/// Parts of a haven the `haven/info/{filter}` request asks for; the filter is the sum of the
		/// flags, 0 asks for all of them. 1024 (WORK_COMPLETE's `haven/info/1024`) is the work part.
		/// </summary>
		[Flags]
		public enum DB_DATA_TYPE
		{
			AGENT = 1,
			MOBJ = 2,
			SHIP = 4,
			HUNTING = 8,
			DISPATCH = 16,
			TIME = 32,
			HAVEN_QUEST = 64,
			USER_ITEM = 128,
			USER_HISTORY_QUEST = 256,
		}

		/// <summary>Store of an in-app purchase; `user/info` sends 1 for Android and 2 for iOS.</summary>
		public enum DEVICE_PLATFORM : byte
		{
			GOOGLE = 1,
			APPLE = 2,
			ONESTORE = 3,
		}

		/// <summary>What a price is paid with ("priceType"; the requests send 3 for sphere, 9 for the other payment).</summary>
		public enum REWARD_TYPE : byte
		{
		}

		/// <summary>A stat of an actor (agent) that `agent/addstat` raises.</summary>
		public enum ACTOR_STAT : byte
		{
		}

		/// <summary>Group of a ship config (Tgroup); the groups are numbers of the config data.</summary>
		public enum SHIP_GROUP
		{
		}

		/// <summary>Kind of act a ship is out on (CAOP_Acting.ActType).</summary>
		public enum ACT_TYPE
		{
			QUEST = 1,
		}

		/// <summary>Kind of building that runs a work (CAOP_Work.WorkerType).</summary>
		public enum WORKER_TYPE
		{
			AGENT_MEDICAL = 1,
			BUILDER,
			DOCK,
			FORGE,
			WORKSHOP,
		}

		/// <summary>What a work does (CAOP_Work.WorkType): CURE cures an agent, CURE_2 releases a cocoon.</summary>
		public enum WORK_TYPE
		{
			NEW = 1,
			UPGRADE,
			CURE,
			CURE_2,
		}

		/// <summary>The code named exactly `key` (case counts), NONE for anything else; never throws.</summary>
		public static PACKET_CODE GetPacketCode(string key)
		{
			if(string.IsNullOrEmpty(key) || !Enum.IsDefined(typeof(PACKET_CODE), key)) return PACKET_CODE.NONE;
			PACKET_CODE pc;
			return Enum.TryParse(key, false, out pc) ? pc : PACKET_CODE.NONE;
		}
	}
}
