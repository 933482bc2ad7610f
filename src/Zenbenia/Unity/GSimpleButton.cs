using UnityEngine;

namespace Zenbenia.Unity
{
	/// <summary>
	/// A button: a press in its touch area (set with SetSize) and a release inside it dispatch
	/// EVENT_CLICK (the release also dispatches "OnGTouchUp", as every GMonoBehaviour does).
	/// </summary>
	public class GSimpleButton : GMonoBehaviour
	{
		public void SetSize( float width, float height )
		{
			areaGTouch = new GScreenArea( width, height );
		}

		public override void OnGTouchUp( Vector2 pos )
		{
			base.OnGTouchUp( pos );
			if( isDisposed ) return;
			if( areaGTouch != null && areaGTouch.Contains( pos ) )
			{
				dispatchEvent( EVENT_CLICK, pos );
			}
		}
	}
}
