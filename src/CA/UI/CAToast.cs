using System.Collections.Generic;
using UnityEngine;
using Zenbenia.Unity;

namespace CA.UI
{
	/// <summary>
	/// A short message over the screen that closes itself after a number of frames. Toasts shown
	/// together stack downwards. `list` holds the toasts on screen, `last` the newest one shown.
	/// </summary>
	public class CAToast : GMonoBehaviour
	{
		const float GAP_Y	= 60;

		public static readonly List<CAToast>	list	= new List<CAToast>();
		public static CAToast					last	{ get; private set; }

		public UILabel	lb_msg		= null;
		public string	message		{ get; private set; }
		public int		framesLeft	{ get; private set; }

		public static CAToast New( string msg, int frames )
		{
			GameObject go = CAUIBuild.Child( "CAToast", CAUIBuild.root, 0, 200 - list.Count * GAP_Y );
			CAToast toast = go.AddComponent<CAToast>();
			toast.message = msg;
			toast.framesLeft = frames;
			toast.lb_msg = CAUIBuild.Label( "lb_msg", go.transform, 0, 0, msg );
			list.Add( toast );
			last = toast;
			return toast;
		}

		public override void Update()
		{
			base.Update();
			if ( isDisposed )
				return;
			framesLeft--;
			if ( framesLeft <= 0 )
			{
				Dispose();
			}
		}

		public override void Dispose( EventManager evtm = null )
		{
			list.Remove( this );
			base.Dispose( evtm );
		}

		public override void OnDestroy()
		{
			list.Remove( this );
			base.OnDestroy();
		}
	}
}
