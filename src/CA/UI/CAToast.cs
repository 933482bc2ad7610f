using System.Collections.Generic;
using UnityEngine;
using Zenbenia.Unity;

namespace CA.UI
{
	/// <summary>
	/// A short message over the screen that closes itself after a number of frames. Toasts shown
	/// together stack downwards; `list` holds the toasts on screen, oldest first.
	/// </summary>
	public class CAToast : GMonoBehaviour
	{
		const float GAP_Y	= 60;

		public static readonly List<CAToast>	list	= new List<CAToast>();

		public UILabel	lb_msg			= null;
		int				_frames_left	= 0;

		public static CAToast New( string msg, int frames )
		{
			GameObject go = CAUIBuild.Child( "CAToast", CAUIBuild.root, 0, 200 - list.Count * GAP_Y );
			CAToast toast = go.AddComponent<CAToast>();
			toast._frames_left = frames;
			toast.lb_msg = CAUIBuild.Label( "lb_msg", go.transform, 0, 0, msg );
			list.Add( toast );
			return toast;
		}

		public override void Update()
		{
			base.Update();
			if ( isDisposed )
				return;
			_frames_left--;
			if ( _frames_left <= 0 )
			{
				Dispose();
			}
		}

		public override void OnDestroy()
		{
			list.Remove( this );
			base.OnDestroy();
		}
	}
}
