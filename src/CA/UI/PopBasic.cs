using System.Collections.Generic;
using UnityEngine;
using Zenbenia.Unity;

namespace CA.UI
{
	/// <summary>
	/// The game's message window under the UI root: a title, a message, icons when a CAPopFactory
	/// gives them, and OK (an alert) or Yes / No (a confirm). A button raises "OnOK", "OnYes" or
	/// "OnNo" and then closes the window (EVENT_DISPOSE).
	/// </summary>
	public class PopBasic : GMonoBehaviour
	{
		const string EVENT_OK	= "OnOK";
		const string EVENT_YES	= "OnYes";
		const string EVENT_NO	= "OnNo";

		public UILabel			lb_title	= null;
		public UILabel			lb_msg		= null;
		public UITexture		tx_chr		= null;
		public List<CAPopIcon>	icons		= new List<CAPopIcon>();

		public bool		isConfirm	{ get; private set; }

		public static PopBasic Alert( string title, string msg, GEventHandler onOK = null, string btn = null )
		{
			PopBasic pop = New( title, msg, false, btn, null, 0 );
			if ( onOK != null )
				pop.addEventListener( EVENT_OK, onOK );
			return pop;
		}

		public static PopBasic Confirm( string title, string msg, GEventHandler onYes = null, GEventHandler onNo = null, string btn = null )
		{
			PopBasic pop = New( title, msg, true, btn, null, 0 );
			if ( onYes != null )
				pop.addEventListener( EVENT_YES, onYes );
			if ( onNo != null )
				pop.addEventListener( EVENT_NO, onNo );
			return pop;
		}

		/// <summary>
		/// Builds the window under the UI root; btn is the caption of OK (or Yes), the default one
		/// when null.
		/// </summary>
		internal static PopBasic New( string title, string msg, bool bConfirm, string btn, List<CAPopIcon> icons, int iconSize )
		{
			GameObject go = CAUIBuild.Child( "PopBasic", CAUIBuild.root );
			PopBasic pop = go.AddComponent<PopBasic>();
			pop.isConfirm = bConfirm;
			pop.lb_title = CAUIBuild.Label( "lb_title", go.transform, 0, 160, title );
			pop.lb_msg = CAUIBuild.Label( "lb_msg", go.transform, 0, 60, msg );
			if ( icons != null && icons.Count > 0 )
			{
				pop.icons.AddRange( icons );
				CAPopIcon.BuildRow( icons, CAUIBuild.Child( "icons", go.transform ).transform, -30, iconSize );
			}
			if ( bConfirm )
			{
				CAButton btn_yes = CAButton.New( "btn_yes", go.transform, 110, -150, 180, 70, btn ?? CAText.Get( "BTN_YES" ) );
				CAButton btn_no = CAButton.New( "btn_no", go.transform, -110, -150, 180, 70, CAText.Get( "BTN_NO" ) );
				pop.eventManager.AddEventListener( btn_yes, EVENT_CLICK, ( e ) => { pop.OnYes(); } );
				pop.eventManager.AddEventListener( btn_no, EVENT_CLICK, ( e ) => { pop.OnNo(); } );
			}
			else
			{
				CAButton btn_ok = CAButton.New( "btn_ok", go.transform, 0, -150, 180, 70, btn ?? CAText.Get( "BTN_OK" ) );
				pop.eventManager.AddEventListener( btn_ok, EVENT_CLICK, ( e ) => { pop.OnOK(); } );
			}
			return pop;
		}

		/// <summary>Shows the advisor (HOI) beside the message.</summary>
		public void SetChrImageHOI()
		{
			if ( tx_chr == null )
			{
				tx_chr = CAUIBuild.Texture( "tx_chr", this.transform, -300, 0, 256, 512 );
			}
			if ( CAPlay.rsc != null )
				CAPlay.rsc.SetTexture( tx_chr, "Etc/chr_hoi.png" );
		}

		public void OnOK()
		{
			Close( EVENT_OK );
		}

		public void OnYes()
		{
			Close( EVENT_YES );
		}

		public void OnNo()
		{
			Close( EVENT_NO );
		}

		void Close( string evt )
		{
			if ( isDisposed )
				return;
			dispatchEvent( evt );
			Dispose();
		}
	}
}
