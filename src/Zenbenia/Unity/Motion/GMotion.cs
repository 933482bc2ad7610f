using System.Collections.Generic;
using UnityEngine;

namespace Zenbenia.Unity.Motion
{
	/// <summary>
	/// A tween that runs once per frame as a component of its target. Each step lasts its frames
	/// and moves x and/or alpha from their values when the step begins to the targets; steps
	/// follow one another. At the end the motion removes itself (and the target too when it was
	/// made with destroyTargetAtEnd). Dispose stops only the motion, never the target.
	/// </summary>
	public class GMotion : MonoBehaviour
	{
		class Tween
		{
			public bool isAlpha;
			public float from, to, ease;
		}

		class Step
		{
			public int frames;
			public List<Tween> tweens = new List<Tween>();
		}

		static List<GMotion> __motions = new List<GMotion>();

		bool _destroyTargetAtEnd;
		List<Step> _steps = new List<Step>();
		int _step;
		int _frame;
		bool _isDisposed;

		public static GMotion New( GameObject target, int frames, bool destroyTargetAtEnd )
		{
			GMotion m = target.AddComponent<GMotion>();
			m._destroyTargetAtEnd = destroyTargetAtEnd;
			m.NextStep( frames );
			__motions.Add( m );
			return m;
		}

		/// <summary>Stops every motion running on the object (it stays where they left it).</summary>
		public static void RemoveAllMotion( GameObject target )
		{
			foreach( GMotion m in __motions.FindAll( m => m.gameObject == target ) )
			{
				m.Dispose();
			}
		}

		/// <summary>ease: 0 is linear, 1 slows quadratically into the target.</summary>
		public GMotion SetMotionX( float x, float ease )
		{
			return AddTween( false, x, ease );
		}

		public GMotion SetMotionAlpha( float a, float ease )
		{
			return AddTween( true, a, ease );
		}

		/// <summary>Starts a further step; the SetMotionX/SetMotionAlpha calls after it belong to it.</summary>
		public GMotion NextStep( int frames )
		{
			Step st = new Step();
			st.frames = System.Math.Max( 1, frames );
			_steps.Add( st );
			return this;
		}

		public void Dispose()
		{
			if( _isDisposed )
			{
				return;
			}
			_isDisposed = true;
			__motions.Remove( this );
			Object.Destroy( this );
		}

		GMotion AddTween( bool isAlpha, float to, float ease )
		{
			Tween tw = new Tween();
			tw.isAlpha = isAlpha;
			tw.to = to;
			tw.ease = ease;
			_steps[_steps.Count - 1].tweens.Add( tw );
			return this;
		}

		void Update()
		{
			if( _isDisposed )
			{
				return;
			}
			Step st = _steps[_step];
			if( _frame == 0 )
			{
				foreach( Tween tw in st.tweens )
				{
					tw.from = tw.isAlpha ? GetAlpha( gameObject ) : transform.localPosition.x;
				}
			}
			_frame++;
			float t = (float)_frame / st.frames;
			foreach( Tween tw in st.tweens )
			{
				float v = tw.from + ( tw.to - tw.from ) * ( t + tw.ease * t * ( 1f - t ) );
				if( tw.isAlpha )
				{
					GNGUI.SetAlpha( gameObject, v );
				}
				else
				{
					GUnity.SetX( gameObject, v );
				}
			}
			if( _frame < st.frames )
			{
				return;
			}
			_frame = 0;
			_step++;
			if( _step >= _steps.Count )
			{
				GameObject target = gameObject;
				Dispose();
				if( _destroyTargetAtEnd )
				{
					Object.Destroy( target );
				}
			}
		}

		void OnDestroy()
		{
			__motions.Remove( this );
		}

		/// <summary>The alpha GNGUI.SetAlpha last gave: NGUI panel or widget, else the GMonoBehaviour's.</summary>
		public static float GetAlpha( GameObject go )
		{
			UIPanel panel = go.GetComponent<UIPanel>();
			if( panel != null )
			{
				return panel.alpha;
			}
			UIWidget widget = go.GetComponent<UIWidget>();
			if( widget != null )
			{
				return widget.alpha;
			}
			GMonoBehaviour m = go.GetComponent<GMonoBehaviour>();
			return m != null ? m.alpha : 1f;
		}
	}
}
