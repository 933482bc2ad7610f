// Stand-in of the Unity engine (Color with float channels, Color32 with byte channels; plain value types,
// safe on any thread).
namespace UnityEngine
{
	public struct Color
	{
		public float r, g, b, a;

		public Color( float r, float g, float b, float a )
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color( 1f, 1f, 1f, 1f ); } }

		// t is clamped to [0, 1].
		public static Color Lerp( Color a, Color b, float t )
		{
			t = Mathf.Clamp01( t );
			return new Color( a.r + ( b.r - a.r ) * t, a.g + ( b.g - a.g ) * t, a.b + ( b.b - a.b ) * t, a.a + ( b.a - a.a ) * t );
		}

		public static Color operator +( Color x, Color y ) { return new Color( x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a ); }
		public static Color operator -( Color x, Color y ) { return new Color( x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a ); }
		public static Color operator *( Color x, float d ) { return new Color( x.r * d, x.g * d, x.b * d, x.a * d ); }
		public static Color operator *( float d, Color x ) { return new Color( x.r * d, x.g * d, x.b * d, x.a * d ); }
		public static Color operator /( Color x, float d ) { return new Color( x.r / d, x.g / d, x.b / d, x.a / d ); }

		// Each channel clamped to [0, 1] and scaled by 255.
		public static implicit operator Color32( Color c )
		{
			return new Color32( ToByte( c.r ), ToByte( c.g ), ToByte( c.b ), ToByte( c.a ) );
		}
		private static byte ToByte( float f ) { return (byte)Mathf.Round( Mathf.Clamp01( f ) * 255f ); }

		public static implicit operator Color( Color32 c )
		{
			return new Color( c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f );
		}
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32( byte r, byte g, byte b, byte a )
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}
}
