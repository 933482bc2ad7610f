using System.Collections.Generic;
using UnityEngine;

namespace Zenbenia.Unity.Motion
{
	/// <summary>
	/// A tween that runs once per frame as a component of its target. Each step lasts its frames
	/// and moves the properties set on it from their values when the step begins to the targets;
	/// steps follow one another. At the end the motion removes itself (and the target too when it
	/// was made with destroyTargetAtEnd). Dispose stops only the motion, never the target.
	/// </summary>
	public class GMotion : MonoBehaviour
	{
		public enum Prop
		{
			X, Y, ALPHA, SCALE, ROTATION,
		}

		class Tween
		{
			public Prop prop;
			public float from, to, ease;
		}

		class Step
		{
			public int frames;
			public List<Tween> tweens = new List<Tween>();
		}

		static List<GMotion> __motions = new List<GMotion>();

		GameObject _target;
		bool _destroyTargetAtEnd;
		List<Step> _steps = new List<Step>();
		int _step;
		int _frame;
		bool _isDisposed;

		protected GMotion()
		{
		}

		public static GMotion New( GameObject target, int frames, bool destroyTargetAtEnd )
		{
			GMotion m = target.AddComponent<GMotion>();
			m._target = target;
			m._destroyTargetAtEnd = destroyTargetAtEnd;
			m.NextStep( frames );
			__motions.Add( m );
			return m;
		}

		/// <summary>Stops every motion running on the object (it stays where they left it).</summary>
		public static void RemoveAllMotion( GameObject target )
		{
			for( int i = __motions.Count - 1; i >= 0; i-- )
			{
				if( i < __motions.Count && __motions[i]._target == target )
				{
					__motions[i].Dispose();
				}
			}
		}

		/// <summary>f eases the step: 0 is linear, 1 slows quadratically into the target.</summary>
		public GMotion SetMotionX( float x, float f )
		{
			return SetMotion( Prop.X, x, f );
		}

		public GMotion SetMotionAlpha( float a, float f )
		{
			return SetMotion( Prop.ALPHA, a, f );
		}

		public GMotion SetMotion( Prop p, float to, float f )
		{
			Tween tw = new Tween();
			tw.prop = p;
			tw.to = to;
			tw.ease = f;
			_steps[_steps.Count - 1].tweens.Add( tw );
			return this;
		}

		/// <summary>Starts a further step; the SetMotion calls after it belong to it.</summary>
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

		void Update()
		{
			if( _isDisposed || _target == null )
			{
				return;
			}
			Step st = _steps[_step];
			if( _frame == 0 )
			{
				foreach( Tween tw in st.tweens )
				{
					tw.from = Get( tw.prop );
				}
			}
			_frame++;
			float t = (float)_frame / st.frames;
			foreach( Tween tw in st.tweens )
			{
				float e = t + tw.ease * t * ( 1f - t );
				Set( tw.prop, tw.from + ( tw.to - tw.from ) * e );
			}
			if( _frame < st.frames )
			{
				return;
			}
			_frame = 0;
			_step++;
			if( _step >= _steps.Count )
			{
				GameObject target = _target;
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

		float Get( Prop p )
		{
			Transform tr = _target.transform;
			switch( p )
			{
			case Prop.X:		return tr.localPosition.x;
			case Prop.Y:		return tr.localPosition.y;
			case Prop.SCALE:	return tr.localScale.x;
			case Prop.ROTATION:	return tr.localEulerAngles.z;
			}
			return GetAlpha( _target );
		}

		void Set( Prop p, float v )
		{
			switch( p )
			{
			case Prop.X:		GUnity.SetX( _target, v ); break;
			case Prop.Y:		GUnity.SetY( _target, v ); break;
			case Prop.SCALE:	GUnity.SetScales( _target, v ); break;
			case Prop.ROTATION:	GUnity.SetRotation( _target, v ); break;
			case Prop.ALPHA:	GNGUI.SetAlpha( _target, v ); break;
			}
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
