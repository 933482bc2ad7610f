// Stand-in of the Unity engine (Transform: parent and children in order, local position, scale and
// Euler angles; the world position applies the parents' positions and scales, not their rotations).
// A new parent keeps the child's local values: the code sets them itself after each change.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> _children = new List<Transform>();
		internal Transform _parent;
		private Vector3 _localEulerAngles;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return _parent; }
			set { SetParent( value, true ); }
		}

		public void SetParent( Transform p, bool worldPositionStays )
		{
			if( ReferenceEquals( p, _parent ) ) return;
			Detach();
			_parent = p;
			if( !ReferenceEquals( p, null ) ) p._children.Add( this );
			gameObject.HierarchyChanged();
		}

		internal void Detach()
		{
			if( !ReferenceEquals( _parent, null ) ) _parent._children.Remove( this );
			_parent = null;
		}

		public int childCount { get { return _children.Count; } }
		public Transform GetChild( int index ) { return _children[index]; }

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		// Angles read back in [0, 360), as Unity gives them.
		public Vector3 localEulerAngles
		{
			get { return _localEulerAngles; }
			set { _localEulerAngles = new Vector3( Wrap( value.x ), Wrap( value.y ), Wrap( value.z ) ); }
		}

		private static float Wrap( float deg )
		{
			deg %= 360f;
			return deg < 0f ? deg + 360f : deg;
		}

		public Vector3 position
		{
			get
			{
				Vector3 p = localPosition;
				for( Transform t = _parent; !ReferenceEquals( t, null ); t = t._parent )
				{
					p = new Vector3( p.x * t.localScale.x + t.localPosition.x, p.y * t.localScale.y + t.localPosition.y, p.z * t.localScale.z + t.localPosition.z );
				}
				return p;
			}
		}
	}
}
