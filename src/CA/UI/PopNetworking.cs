using UnityEngine;
using Zenbenia.Unity;

namespace CA.UI
{
	/// <summary>
	/// The "connecting" overlay CANet shows while a request is out; CANet disposes it on the answer.
	/// </summary>
	public class PopNetworking : GMonoBehaviour
	{
		/// <param name="label">what is being asked (the request code's name)</param>
		public static PopNetworking New( string label )
		{
			GameObject go = CAUIBuild.Child( "PopNetworking", CAUIBuild.root );
			PopNetworking pop = go.AddComponent<PopNetworking>();
			CAUIBuild.Label( "lb_msg", go.transform, 0, 0, CAText.Get( "MSG_NETWORKING" ) );
			CAUIBuild.Label( "lb_req", go.transform, 0, -40, label );
			return pop;
		}
	}
}
