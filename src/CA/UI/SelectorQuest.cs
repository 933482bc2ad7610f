using System.Collections.Generic;
using UnityEngine;
using Zenbenia.Unity;
using CA.ServerData;

namespace CA.UI
{
	/// <summary>
	/// The list of quests (prefab PREFAB) of the latest haven reply that carried them
	/// (CASD_Quest.list). A quest the haven cannot start now (CAHaven.CheckQuestStart) is listed
	/// but its button does nothing; a pick raises "OnQuestStart" with the quest. The last quest
	/// started is marked.
	/// </summary>
	public class SelectorQuest : CAAppearable
	{
		public const string PREFAB				= "Scenes/Sim/Selector/SelectorQuest";
		public const string EVENT_QUEST_START	= "OnQuestStart";

		const float ITEM_GAP	= 90;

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
		public Transform		list_root	= null;

		/// <summary>The quests listed, in list order.</summary>
		public List<CASD_Quest>	quests		= new List<CASD_Quest>();

		MODE			_mode		= MODE.QUEST_START;
		List<CAButton>	_items		= new List<CAButton>();

		public MODE		mode
		{
			get { return _mode; }
			set {
				_mode = value;
				RefreshList();
			}
		}

		public override void Awake()
		{
			base.Awake();
			RefreshList();
		}

		public void RefreshList()
		{
			foreach ( CAButton b in _items )
			{
				if ( b != null )
				{
					eventManager.RemoveEventListener( b );
					Destroy( b.gameObject );
				}
			}
			_items.Clear();
			quests.Clear();
			if ( list_root == null )
				return;

			quests.AddRange( CASD_Quest.list );
			CAHaven haven = CAPlay.view_haven;
			for ( int i = 0; i < quests.Count; i++ )
			{
				CASD_Quest q = quests[i];
				string s_name = CAText.Get( q.Name );
				if ( q.Tid == __last_play_quest_tid )
					s_name = CAText.Get( "QUEST_LAST_PLAY", s_name );
				CAButton btn = CAButton.New( "quest_" + q.Tid, list_root, 0, 180 - i * ITEM_GAP, 500, 80, s_name );
				btn.enabled = haven == null || haven.CheckQuestStart( q );
				eventManager.AddEventListener( btn, EVENT_CLICK, ( e ) => { SelectQuest( q ); } );
				_items.Add( btn );
			}
		}

		/// <summary>A quest's button: raises "OnQuestStart" with it.</summary>
		public void SelectQuest( CASD_Quest q )
		{
			if ( isDisposed || q == null )
				return;
			dispatchEvent( EVENT_QUEST_START, q );
		}
	}
}
