using UnityEngine;

namespace Zenbenia.Unity.Motion
{
	/// <summary>
	/// Slides its object by dx/dy units every frame, step after step of a GMotionDataSet.
	/// </summary>
	public class GMotionSlider : GMotionDataPlayer
	{
		public static GMotionSlider CreateMotionFromData( GameObject target, GMotionDataSet data )
		{
			return Add<GMotionSlider>( target, data );
		}

		protected override void Move( GMotionDataSet.Step st )
		{
			Vector3 p = transform.localPosition;
			GUnity.SetXY( gameObject, p.x + st.Get( "dx" ), p.y + st.Get( "dy" ) );
		}
	}
}
