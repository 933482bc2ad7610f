using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Zenbenia.Unity
{
	/// <summary>
	/// Short forms for the engine's transform, activity and application calls. Every method that
	/// takes an object does nothing when it is null.
	/// </summary>
	public static class GUnity
	{
		private static List<Thread> __threads = new List<Thread>();
		private static object __threads_locker = new object();

		//------------------------------------------------------------
		// Hierarchy
		//------------------------------------------------------------
		/// <summary>
		/// Puts child under parent. The child keeps its local values where the flags say so;
		/// otherwise its local position and rotation go to zero and its local scale to one. The
		/// two-argument form resets both.
		/// </summary>
		public static void AddChildTo( GameObject child, GameObject parent, bool bKeepPosition = false, bool bKeepScale = false )
		{
			if( child == null ) return;
			Transform t = child.transform;
			t.SetParent( parent != null ? parent.transform : null, false );
			if( !bKeepPosition )
			{
				t.localPosition = new Vector3( 0, 0, 0 );
				t.localEulerAngles = new Vector3( 0, 0, 0 );
			}
			if( !bKeepScale )
			{
				t.localScale = new Vector3( 1, 1, 1 );
			}
		}

		public static void AddChildTo( Component child, Component parent, bool bKeepPosition = false, bool bKeepScale = false )
		{
			if( child == null ) return;
			AddChildTo( child.gameObject, parent != null ? parent.gameObject : null, bKeepPosition, bKeepScale );
		}

		public static void DestroyGameObject( Component c )
		{
			if( c == null ) return;
			Object.Destroy( c.gameObject );
		}

		//------------------------------------------------------------
		// Activity
		//------------------------------------------------------------
		public static void SetActive( GameObject go, bool b )
		{
			if( go == null ) return;
			go.SetActive( b );
		}

		public static void SetActive( Component c, bool b )
		{
			if( c == null ) return;
			c.gameObject.SetActive( b );
		}

		public static void ActiveOn( Component c )
		{
			SetActive( c, true );
		}

		public static void ActiveOff( GameObject go )
		{
			SetActive( go, false );
		}

		public static void ActiveOff( Component c )
		{
			SetActive( c, false );
		}

		//------------------------------------------------------------
		// Position (local)
		//------------------------------------------------------------
		public static float x( GameObject go )
		{
			return go == null ? 0 : go.transform.localPosition.x;
		}

		public static float y( GameObject go )
		{
			return go == null ? 0 : go.transform.localPosition.y;
		}

		public static float z( Transform t )
		{
			return t == null ? 0 : t.localPosition.z;
		}

		public static void SetX( GameObject go, float x )
		{
			if( go == null ) return;
			Vector3 p = go.transform.localPosition;
			go.transform.localPosition = new Vector3( x, p.y, p.z );
		}

		public static void SetY( GameObject go, float y )
		{
			if( go == null ) return;
			Vector3 p = go.transform.localPosition;
			go.transform.localPosition = new Vector3( p.x, y, p.z );
		}

		public static void SetZ( GameObject go, float z )
		{
			if( go == null ) return;
			Vector3 p = go.transform.localPosition;
			go.transform.localPosition = new Vector3( p.x, p.y, z );
		}

		public static void SetXY( GameObject go, float x, float y )
		{
			if( go == null ) return;
			Vector3 p = go.transform.localPosition;
			go.transform.localPosition = new Vector3( x, y, p.z );
		}

		public static void SetXY( Component c, float x, float y )
		{
			if( c == null ) return;
			SetXY( c.gameObject, x, y );
		}

		//------------------------------------------------------------
		// Scale, rotation (local)
		//------------------------------------------------------------
		public static float scaleX( GameObject go )
		{
			return go == null ? 0 : go.transform.localScale.x;
		}

		public static float scaleY( GameObject go )
		{
			return go == null ? 0 : go.transform.localScale.y;
		}

		/// <summary>
		/// Uniform scale on all three axes; an infinite value is stored as it is.
		/// </summary>
		public static void SetScales( GameObject go, float s )
		{
			if( go == null ) return;
			go.transform.localScale = new Vector3( s, s, s );
		}

		public static void SetScales( Component c, float s )
		{
			if( c == null ) return;
			SetScales( c.gameObject, s );
		}

		public static void SetScale( GameObject go, float sx, float sy )
		{
			if( go == null ) return;
			Vector3 s = go.transform.localScale;
			go.transform.localScale = new Vector3( sx, sy, s.z );
		}

		/// <summary>
		/// Rotation in degrees about z (the screen's axis); x and y are kept.
		/// </summary>
		public static void SetRotation( GameObject go, float degree )
		{
			if( go == null ) return;
			Vector3 e = go.transform.localEulerAngles;
			go.transform.localEulerAngles = new Vector3( e.x, e.y, degree );
		}

		public static void SetRotation( Component c, float degree )
		{
			if( c == null ) return;
			SetRotation( c.gameObject, degree );
		}

		//------------------------------------------------------------
		// Input, application, threads
		//------------------------------------------------------------
		/// <summary>
		/// A touch or the mouse button is held.
		/// </summary>
		public static bool isTouching
		{
			get { return Input.touchCount > 0 || Input.GetMouseButton( 0 ); }
		}

		public static void ApplicationQuit()
		{
			Application.Quit();
		}

		/// <summary>
		/// Keeps a worker thread so ClearAllThread can wait for it when the application quits.
		/// </summary>
		public static void RegistThread( Thread th )
		{
			if( th == null ) return;
			lock( __threads_locker )
			{
				__threads.RemoveAll( t => !t.IsAlive && t.ThreadState != ThreadState.Unstarted );
				__threads.Add( th );
			}
		}

		/// <summary>
		/// Waits (a bounded time each) for the registered worker threads to end and forgets them.
		/// .NET cannot abort a thread, so one still running after the wait is left to end alone.
		/// </summary>
		public static void ClearAllThread()
		{
			Thread[] threads;
			lock( __threads_locker )
			{
				threads = __threads.ToArray();
				__threads.Clear();
			}
			foreach( Thread th in threads )
			{
				if( th.IsAlive )
				{
					th.Join( 1000 );
				}
			}
		}
	}
}
