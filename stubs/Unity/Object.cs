// Stand-in of the Unity engine (UnityEngine.Object: name, Unity's "fake null" for destroyed objects,
// Destroy, Instantiate of registered prefabs). Destroy acts at once rather than at the end of the frame.
using System;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroying;
		internal bool _destroyed;

		public virtual string name { get; set; }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==( Object a, Object b )
		{
			bool a_null = IsNull( a ), b_null = IsNull( b );
			if( a_null || b_null ) return a_null && b_null;
			return ReferenceEquals( a, b );
		}
		public static bool operator !=( Object a, Object b ) { return !( a == b ); }
		public override bool Equals( object other ) { return ReferenceEquals( this, other ); }
		public override int GetHashCode() { return base.GetHashCode(); }
		private static bool IsNull( Object o ) { return ReferenceEquals( o, null ) || o._destroyed; }

		public static void Destroy( Object obj )
		{
			if( ReferenceEquals( obj, null ) || obj._destroying ) return;
			if( obj is Transform )
			{
				Debug.LogError( "Destroying the transform component is not permitted. Destroy the GameObject instead." );
				return;
			}
			obj._destroying = true;
			obj.DestroyNow();
			obj._destroyed = true;
		}

		public static void DestroyImmediate( Object obj, bool allowDestroyingAssets )
		{
			Destroy( obj );
		}

		// What a kind of object tears down when destroyed (components, children, messages).
		internal virtual void DestroyNow() { }

		// The stand-in has one scene that is never unloaded, so every object already outlives scene loads.
		public static void DontDestroyOnLoad( Object target ) { }

		// A registered prefab (Resources.Load) is copied by building it again; a component of it maps to
		// the component at the same place in the new copy.
		public static T Instantiate<T>( T original ) where T : Object
		{
			if( ReferenceEquals( original, null ) ) throw new ArgumentException( "The Object you want to instantiate is null." );
			Component comp = original as Component;
			GameObject template = comp != null ? comp.gameObject : original as GameObject;
			if( ReferenceEquals( template, null ) || template._build == null )
			{
				throw new ArgumentException( "The stand-in instantiates only prefabs registered with StandIn.RegisterPrefab: " + original.name );
			}
			GameObject clone = template._build();
			clone.name = template.name + "(Clone)";
			if( comp == null ) return clone as T;
			int index = Array.IndexOf( template.GetComponentsInChildren<Component>(), comp );
			return clone.GetComponentsInChildren<Component>()[index] as T;
		}
	}
}
