using UnityEngine;

namespace Zenbenia.Unity.Motion
{
	/// <summary>
	/// Base of GMotionSlider and GMotionVibrate: runs the steps of a GMotionDataSet, one Move a
	/// frame, as a component of its object, and removes itself after the last step.
	/// </summary>
	public abstract class GMotionDataPlayer : MonoBehaviour
	{
		GMotionDataSet _data;
		int _step;
		int _frame;

		protected static T Add<T>( GameObject target, GMotionDataSet data ) where T : GMotionDataPlayer
		{
			T m = target.AddComponent<T>();
			m._data = data;
			return m;
		}

		protected abstract void Move( GMotionDataSet.Step st );

		void Update()
		{
			GMotionDataSet.Step st = _data.steps[_step];
			Move( st );
			if( ++_frame >= st.frames )
			{
				_frame = 0;
				if( ++_step >= _data.steps.Count )
				{
					DisposeComponent();
				}
			}
		}

		/// <summary>Stops the motion and removes only this component; the object stays.</summary>
		public virtual void DisposeComponent()
		{
			Destroy( this );
		}
	}
}
