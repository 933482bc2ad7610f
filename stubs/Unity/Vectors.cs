// Stand-in of the Unity engine (Vector2, Vector3 and Rect: plain mutable value types, safe on any thread).
namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2( float x, float y )
		{
			this.x = x;
			this.y = y;
		}

		public void Set( float newX, float newY )
		{
			x = newX;
			y = newY;
		}

		public static Vector2 zero { get { return new Vector2( 0f, 0f ); } }

		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0f ); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public void Set( float newX, float newY, float newZ )
		{
			x = newX;
			y = newY;
			z = newZ;
		}

		public static Vector3 one { get { return new Vector3( 1f, 1f, 1f ); } }
	}

	public struct Rect
	{
		public Rect( float x, float y, float width, float height )
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }
	}
}
