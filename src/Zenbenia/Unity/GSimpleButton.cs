using UnityEngine;

namespace Zenbenia.Unity
{
	/// <summary>
	/// A button: a press in its touch area and a release inside it dispatch EVENT_CLICK (the
	/// release also dispatches "OnGTouchUp", as every GMonoBehaviour does). The area is set with
	/// SetSize, by the creator through areaGTouch, or on Awake from an NGUI widget on the object.
	/// </summary>
	public class GSimpleButton : GMonoBehaviour
	{
		protected GSimpleButton() : base()
		{
		}

		public override void Awake()
		{
			base.Awake();
			if( areaGTouch != null ) return;
			UIWidget w = GetComponent<UIWidget>();
			if( w != null && w.width > 0 && w.height > 0 )
			{
				SetSize( w.width, w.height );
			}
		}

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
