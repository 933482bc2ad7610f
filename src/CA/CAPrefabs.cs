using UnityEngine;
using CA.UI;

namespace CA
{
	/// <summary>
	/// Stands in for the game's prefab assets that the code opens by path (Resources.Load in
	/// CAPlay.InitClass, GMonoBehaviour.New&lt;T&gt;(path, …)): each builder makes the inactive GameObject the asset
	/// holds, components and wired fields included. The host registers them with the engine
	/// stand-in before the game opens them. Windows the game builds in code are not here.
	/// </summary>
	public static class CAPrefabs
	{
		public static void RegisterAll()
		{
			StandIn.RegisterPrefab( CAPlay.PREFAB, BuildCAPlay );
			StandIn.RegisterPrefab( PopQuestList.PREFAB, BuildPopQuestList );
			StandIn.RegisterPrefab( SelectorQuest.PREFAB, BuildSelectorQuest );
		}

		/// <summary>The game controller: CAPlay with its UI root, UI camera and screen mask wired.</summary>
		static GameObject BuildCAPlay()
		{
			GameObject go = new GameObject( "CAPlay" );
			go.SetActive( false );
			CAPlay play = go.AddComponent<CAPlay>();
			play.root = CAUIBuild.Child( "UIRoot", go.transform ).AddComponent<UIRoot>();
			CAUIBuild.Child( "Camera", go.transform ).AddComponent<Camera>();
			play.screen_mask = CAUIBuild.Child( "screen_mask", go.transform );
			return go;
		}

		/// <summary>The quest list window: title, close button and background wired.</summary>
		static GameObject BuildPopQuestList()
		{
			GameObject go = new GameObject( "PopQuestList" );
			go.SetActive( false );
			go.AddComponent<UIPanel>();
			PopQuestList pop = go.AddComponent<PopQuestList>();
			pop.tx_bg = CAUIBuild.Texture( "tx_bg", go.transform, 0, 0, 1280, 720 );
			pop.lb_title = CAUIBuild.Label( "lb_title", go.transform, 0, 300, CAText.Get( "POP_TITLE_QUEST" ) );
			pop.btn_close = CAButton.New( "btn_close", go.transform, 560, 300, 80, 80, "X" );
			return go;
		}

		/// <summary>The quest selector: its list root wired.</summary>
		static GameObject BuildSelectorQuest()
		{
			GameObject go = new GameObject( "SelectorQuest" );
			go.SetActive( false );
			go.AddComponent<UIPanel>();
			SelectorQuest sel = go.AddComponent<SelectorQuest>();
			sel.list_root = CAUIBuild.Child( "list", go.transform ).transform;
			return go;
		}
	}
}
