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
		const string EVENT_SHIP_COMMAND			= "OnShipCommand";
		const string EVENT_SHIP_SELECT_MULTI	= "OnShipSelectMulti";
		const string EVENT_START_DISPOSE		= "OnStartDispose";

		public ViewListShip.LIST_MODE	mode		= ViewListShip.LIST_MODE.act_start_single;
		public bool						UseFatigue	= false;
		public int						LimitAgent	= 0;
		public int						AgentMin	= 0;

		long			_Id_Haven		= 0;
		int				_max_select		= 1;
		UILabel			_lb_fatigue		= null;
		Transform		_list_root		= null;
		CAButton		_btn_multi		= null;
		List<CAUO_Ship>	_ships			= new List<CAUO_Ship>();
		List<CAUO_Ship>	_selected		= new List<CAUO_Ship>();

		public static SelectorShip New( long Id_Haven, Transform parent )
		{
			GameObject go = CAUIBuild.Child( "SelectorShip", parent );
			go.AddComponent<UIPanel>();
			SelectorShip sel = go.AddComponent<SelectorShip>();
			sel._Id_Haven = Id_Haven;
			sel._lb_fatigue = CAUIBuild.Label( "lb_fatigue", go.transform, 0, 220, string.Empty );
			sel._list_root = CAUIBuild.Child( "list", go.transform ).transform;
			CAPlay.RegistIBackButton( sel );
			return sel;
		}

		/// <summary>Switches to picking up to maxCount ships, sent by a button captioned buttonLabel.</summary>
		public void SetToMultiSelect( string buttonLabel, int maxCount )
		{
			mode = ViewListShip.LIST_MODE.act_start_multi;
			_max_select = maxCount;
			if ( _btn_multi == null )
			{
				_btn_multi = CAButton.New( "btn_multi", transform, 0, -260, 220, 70, buttonLabel );
				eventManager.AddEventListener( _btn_multi, EVENT_CLICK, ( e ) => { SendMultiSelect(); } );
			}
		}

		/// <summary>Lists the haven's free ships again and drops picks of ships no longer free.</summary>
		public void RefreshList()
		{
			ClearItems();
			_ships.Clear();
			CAHaven haven = CAPlay.GetHaven( _Id_Haven );
			if ( haven != null )
			{
				_ships.AddRange( haven.GetShipsFree() );
			}
			_selected.RemoveAll( ( sh ) => !_ships.Contains( sh ) );
			_lb_fatigue.text = UseFatigue ? CAText.Get( "MSG_ACT_USE_FATIGUE" ) : string.Empty;

			foreach ( CAUO_Ship sh in _ships )
			{
				int crew = haven.GetAgentsInShip( sh ).Count;
				CAButton btn = AddItem( "ship_" + sh.Id, _list_root, 400, string.Format( "{0} ({1})", CAText.Get( sh.Tid ), crew ), () => { SelectShip( sh ); } );
				btn.enabled = CrewFits( crew );
			}
		}

		// Listed, and its crew fits.
		bool IsPickable( CAUO_Ship sh )
		{
			CAHaven haven = CAPlay.GetHaven( _Id_Haven );
			if ( haven == null || !_ships.Contains( sh ) )
				return false;
			return CrewFits( haven.GetAgentsInShip( sh ).Count );
		}

		// A crew within AgentMin..LimitAgent (no upper limit when LimitAgent <= 0).
		bool CrewFits( int crew )
		{
			return crew >= AgentMin && ( LimitAgent <= 0 || crew <= LimitAgent );
		}

		// A ship's button: sends it (single) or toggles it (multi, up to the max).
		void SelectShip( CAUO_Ship sh )
		{
			if ( !IsPickable( sh ) )
				return;
			if ( mode == ViewListShip.LIST_MODE.act_start_multi )
			{
				if ( _selected.Contains( sh ) )
					_selected.Remove( sh );
				else if ( _selected.Count < _max_select )
					_selected.Add( sh );
			}
			else
			{
				dispatchEvent( EVENT_SHIP_COMMAND, sh );
			}
		}

		// The multi-pick button: sends the picked ships, if any.
		void SendMultiSelect()
		{
			if ( _selected.Count > 0 )
				dispatchEvent( EVENT_SHIP_SELECT_MULTI, new List<CAUO_Ship>( _selected ) );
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
