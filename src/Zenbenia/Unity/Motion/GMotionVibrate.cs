using UnityEngine;

namespace Zenbenia.Unity.Motion
{
	/// <summary>
	/// Shakes its object around the place it had when the vibration began, by up to "power" units
	/// each frame, step after step of a GMotionDataSet; at the end (or on DisposeComponent) it puts
	/// the object back and removes itself. A step of 0 frames shakes until DisposeComponent.
	/// </summary>
	public class GMotionVibrate : GMonoBehaviour
	{
		GMotionDataSet _data;
		int _step;
		int _frame;
		Vector3 _origin;

		public static GMotionVibrate CreateMotionFromData( GameObject target, GMotionDataSet data )
		{
			GMotionVibrate m = target.AddComponent<GMotionVibrate>();
			m._data = data;
			m._origin = target.transform.localPosition;
			return m;
		}

		public override void Update()
		{
			base.Update();
			if( _data == null )
			{
				return;
			}
			GMotionDataSet.Step st = _data.steps[_step];
			float power = st.Get( "power" );
			GUnity.SetXY( gameObject, _origin.x + Random.Range( -power, power ), _origin.y + Random.Range( -power, power ) );
			if( st.frames > 0 && ++_frame >= st.frames )
			{
				_frame = 0;
				if( ++_step >= _data.steps.Count )
				{
					DisposeComponent();
				}
			}
		}

		/// <summary>Stops the shake, puts the object back and removes only this component.</summary>
		public void DisposeComponent()
		{
			if( _data != null )
			{
				GUnity.SetXY( gameObject, _origin.x, _origin.y );
			}
			_data = null;
			Destroy( this );
		}
	}
}
