using UnityEngine;
using CA.ServerData;

namespace CA.UI
{
	/// <summary>
	/// The list of quests (prefab PREFAB) of the latest haven reply that carried them
	/// (CASD_Quest.list), built when it wakes. A quest the haven cannot start now
	/// (CAHaven.CheckQuestStart) is listed but its button is off; a pick raises "OnQuestStart" with
	/// the quest. The last quest started is marked.
	/// </summary>
	public class SelectorQuest : CAAppearable
	{
		public const string PREFAB				= "Scenes/Sim/Selector/SelectorQuest";
		const string		EVENT_QUEST_START	= "OnQuestStart";

		public enum MODE
		{
			/// <summary>Every quest of the reply, to be started.</summary>
			QUEST_START,
		}

		static string __last_play_quest_tid = null;

		/// <summary>Marks the quest as the last one started (not for replays).</summary>
		public static void SetLastPlayQuest( CASD_Quest q )
		{
			__last_play_quest_tid = q != null ? q.Tid : null;
		}

		// Designer
		public Transform	list_root	= null;

		public MODE			mode		= MODE.QUEST_START;

		public override void Awake()
		{
			base.Awake();
			CAHaven haven = CAPlay.view_haven;
			foreach ( CASD_Quest q in CASD_Quest.list )
			{
				string s_name = CAText.Get( q.Name );
				if ( q.Tid == __last_play_quest_tid )
					s_name = CAText.Get( "QUEST_LAST_PLAY", s_name );
				CAButton btn = AddItem( "quest_" + q.Tid, list_root, 500, s_name, () => { dispatchEvent( EVENT_QUEST_START, q ); } );
				btn.enabled = haven == null || haven.CheckQuestStart( q );
			}
		}
	}
}
