using UnityEngine;

namespace Zenbenia.Unity.Motion
{
	/// <summary>
	/// Shakes its object around the place it had when the vibration began, by up to "power" units
	/// each frame, step after step of a GMotionDataSet; at the end (or on DisposeComponent) it puts
	/// the object back.
	/// </summary>
	public class GMotionVibrate : GMotionDataPlayer
	{
		Vector3 _origin;

		public static GMotionVibrate CreateMotionFromData( GameObject target, GMotionDataSet data )
		{
			GMotionVibrate m = Add<GMotionVibrate>( target, data );
			m._origin = target.transform.localPosition;
			return m;
		}

		protected override void Move( GMotionDataSet.Step st )
		{
			float power = st.Get( "power" );
			GUnity.SetXY( gameObject, _origin.x + Random.Range( -power, power ), _origin.y + Random.Range( -power, power ) );
		}

		public override void DisposeComponent()
		{
			GUnity.SetXY( gameObject, _origin.x, _origin.y );
			base.DisposeComponent();
		}
	}
}
