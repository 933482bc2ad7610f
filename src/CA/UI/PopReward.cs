using System.Collections.Generic;
using UnityEngine;
using Zenbenia.Unity;
using CA.ServerData;

namespace CA.UI
{
	/// <summary>
	/// The window of what an act gave: New with the result, optionally SetFrameForDispose, then
	/// FinalizePop shows it under the UI root. A tap on its close button closes it, but not during
	/// the first frames given to SetFrameForDispose (a tap still held from before is not taken).
	/// </summary>
	public class PopReward : GMonoBehaviour
	{
		const int ICON_SIZE	= 100;

		public List<CAPopIcon>	icons		= new List<CAPopIcon>();

		CASD_ActResult	_result				= null;
		bool			_isAcquired			= false;
		int				_frame_for_dispose	= 0;
		int				_frames_shown		= 0;

		/// <param name="bAcquired">the rewards are already the player's (titled "acquired")</param>
		public static PopReward New( CASD_ActResult result, bool bAcquired )
		{
			GameObject go = CAUIBuild.Child( "PopReward", CAUIBuild.root );
			PopReward pop = go.AddComponent<PopReward>();
			pop._result = result;
			pop._isAcquired = bAcquired;
			return pop;
		}

		public PopReward SetFrameForDispose( int frames )
		{
			_frame_for_dispose = frames;
			return this;
		}

		public PopReward FinalizePop()
		{
			CAUIBuild.Label( "lb_title", transform, 0, 160, CAText.Get( _isAcquired ? "POP_TITLE_REWARD_ACQUIRED" : "POP_TITLE_REWARD" ) );
			icons.AddRange( CAPopIcon.FromAttach( _result != null ? _result.reward : null ) );
			CAPopIcon.BuildRow( icons, CAUIBuild.Child( "icons", transform ).transform, 0, ICON_SIZE );
			CAButton btn_close = CAButton.New( "btn_close", transform, 0, -150, 180, 70, CAText.Get( "BTN_OK" ) );
			eventManager.AddEventListener( btn_close, EVENT_CLICK, ( e ) => { OnClickClose(); } );
			return this;
		}

		public override void Update()
		{
			base.Update();
			_frames_shown++;
		}

		// Closes the window once its first frames are over.
		void OnClickClose()
		{
			if ( _frames_shown >= _frame_for_dispose )
				Dispose();
		}
	}
}
