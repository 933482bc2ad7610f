using UnityEngine;

namespace Zenbenia.Unity.Motion
{
	/// <summary>
	/// Slides its object by dx/dy units every frame, step after step of a GMotionDataSet, and
	/// removes itself after the last step (a step of 0 frames slides until DisposeComponent).
	/// </summary>
	public class GMotionSlider : GMonoBehaviour
	{
		GMotionDataSet _data;
		int _step;
		int _frame;

		public static GMotionSlider CreateMotionFromData( GameObject target, GMotionDataSet data )
		{
			GMotionSlider m = target.AddComponent<GMotionSlider>();
			m._data = data;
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
			Vector3 p = transform.localPosition;
			GUnity.SetXY( gameObject, p.x + st.Get( "dx" ), p.y + st.Get( "dy" ) );
			if( st.frames > 0 && ++_frame >= st.frames )
			{
				_frame = 0;
				if( ++_step >= _data.steps.Count )
				{
					DisposeComponent();
				}
			}
		}

		/// <summary>Stops the slide and removes only this component; the object stays.</summary>
		public void DisposeComponent()
		{
			_data = null;
			Destroy( this );
		}
	}
}
