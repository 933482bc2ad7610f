using UnityEngine;

namespace CA.UI
{
	/// <summary>
	/// The game's button: a GSimpleButton (EVENT_CLICK on a tap inside it) with its caption.
	/// </summary>
	public class CAButton : Zenbenia.Unity.GSimpleButton
	{
		/// <summary>
		/// A button of the given size at (x, y) under parent, its caption in a label child.
		/// </summary>
		public static CAButton New( string name, Transform parent, float x, float y, float width, float height, string text )
		{
			CAButton btn = CAUIBuild.Child( name, parent, x, y ).AddComponent<CAButton>();
			btn.SetSize( width, height );
			CAUIBuild.Label( "lb_text", btn.transform, 0, 0, text );
			return btn;
		}
	}
}
