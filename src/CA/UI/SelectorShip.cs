using System.Collections.Generic;
using UnityEngine;
using Zenbenia.Unity;

namespace CA.UI
{
	/// <summary>
	/// Picks ships of a haven for an act. It lists the haven's free ships (not on an act, not on a
	/// transport); a ship can be picked when its crew is between AgentMin and LimitAgent (0: no
	/// limit). In act_start_single a pick raises "OnShipCommand" (the ship); after
	/// SetToMultiSelect picks toggle up to the max and the send button raises "OnShipSelectMulti"
	/// (the list). OnBackbutton raises "OnStartDispose" and closes it.
	/// </summary>
	public class SelectorShip : CAAppearable, IBackButton
	{
		public const string EVENT_SHIP_COMMAND		= "OnShipCommand";
		public const string EVENT_SHIP_SELECT_MULTI	= "OnShipSelectMulti";
		public const string EVENT_START_DISPOSE		= "OnStartDispose";

		const float ITEM_GAP	= 90;

		public ViewListShip.LIST_MODE	mode		= ViewListShip.LIST_MODE.act_start_single;
		public bool						UseFatigue	= false;
		public int						LimitAgent	= 0;
		public int						AgentMin	= 0;

		public UILabel			lb_fatigue		= null;
		public CAButton			btn_multi		= null;
		public Transform		list_root		= null;
		/// <summary>The ships listed by the last RefreshList.</summary>
		public List<CAUO_Ship>	ships			= new List<CAUO_Ship>();
		/// <summary>The ships picked in multi mode, in pick order.</summary>
		public List<CAUO_Ship>	selected		= new List<CAUO_Ship>();

		long			_Id_Haven		= 0;
		int				_max_select		= 1;
		List<CAButton>	_items			= new List<CAButton>();

		public static SelectorShip New( long Id_Haven, Transform parent )
		{
			GameObject go = CAUIBuild.Child( "SelectorShip", parent );
			go.AddComponent<UIPanel>();
			SelectorShip sel = go.AddComponent<SelectorShip>();
			sel._Id_Haven = Id_Haven;
			sel.lb_fatigue = CAUIBuild.Label( "lb_fatigue", go.transform, 0, 220, string.Empty );
			sel.list_root = CAUIBuild.Child( "list", go.transform ).transform;
			CAPlay.RegistIBackButton( sel );
			return sel;
		}

		/// <summary>Switches to picking up to maxCount ships, sent by a button captioned buttonLabel.</summary>
		public void SetToMultiSelect( string buttonLabel, int maxCount )
		{
			mode = ViewListShip.LIST_MODE.act_start_multi;
			_max_select = maxCount;
			if ( btn_multi == null )
			{
				btn_multi = CAButton.New( "btn_multi", transform, 0, -260, 220, 70, buttonLabel );
				eventManager.AddEventListener( btn_multi, EVENT_CLICK, ( e ) => { SendMultiSelect(); } );
			}
			else
			{
				btn_multi.lb_text.text = buttonLabel;
			}
		}

		/// <summary>Lists the haven's free ships again and drops picks of ships no longer free.</summary>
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
			ships.Clear();

			CAHaven haven = CAPlay.GetHaven( _Id_Haven );
			if ( haven != null )
			{
				ships.AddRange( haven.GetShipsFree() );
			}
			selected.RemoveAll( ( sh ) => !ships.Contains( sh ) );
			lb_fatigue.text = UseFatigue ? CAText.Get( "MSG_ACT_USE_FATIGUE" ) : string.Empty;

			for ( int i = 0; i < ships.Count; i++ )
			{
				CAUO_Ship sh = ships[i];
				int crew = haven.GetAgentsInShip( sh ).Count;
				CAButton btn = CAButton.New( "ship_" + sh.Id, list_root, 0, 180 - i * ITEM_GAP, 400, 80, string.Format( "{0} ({1})", CAText.Get( sh.Tid ), crew ) );
				btn.enabled = IsPickable( sh );
				eventManager.AddEventListener( btn, EVENT_CLICK, ( e ) => { SelectShip( sh ); } );
				_items.Add( btn );
			}
		}

		/// <summary>Listed, and its crew within AgentMin..LimitAgent.</summary>
		public bool IsPickable( CAUO_Ship sh )
		{
			if ( sh == null || !ships.Contains( sh ) )
				return false;
			CAHaven haven = CAPlay.GetHaven( _Id_Haven );
			if ( haven == null )
				return false;
			int crew = haven.GetAgentsInShip( sh ).Count;
			if ( crew < AgentMin )
				return false;
			if ( LimitAgent > 0 && crew > LimitAgent )
				return false;
			return true;
		}

		/// <summary>
		/// A ship's button: sends it (single) or toggles it (multi, up to the max). Ships that cannot
		/// be picked are ignored.
		/// </summary>
		public void SelectShip( CAUO_Ship sh )
		{
			if ( isDisposed || !IsPickable( sh ) )
				return;
			if ( mode == ViewListShip.LIST_MODE.act_start_multi )
			{
				if ( selected.Contains( sh ) )
					selected.Remove( sh );
				else if ( selected.Count < _max_select )
					selected.Add( sh );
			}
			else
			{
				dispatchEvent( EVENT_SHIP_COMMAND, sh );
			}
		}

		/// <summary>The multi-pick button: sends the picked ships, if any.</summary>
		public void SendMultiSelect()
		{
			if ( isDisposed || selected.Count <= 0 )
				return;
			dispatchEvent( EVENT_SHIP_SELECT_MULTI, new List<CAUO_Ship>( selected ) );
		}

		public void OnBackbutton()
		{
			if ( isDisposed )
				return;
			dispatchEvent( EVENT_START_DISPOSE );
			Dispose();
		}

		public void OnBackButton()
		{
			OnBackbutton();
		}

		/// <summary>
		/// Gone with its window: counted as disposed, so the back key no longer comes here.
		/// </summary>
		public override void OnDestroy()
		{
			if ( !isDisposed )
				Dispose();
			base.OnDestroy();
		}
	}
}
