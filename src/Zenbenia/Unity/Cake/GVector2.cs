using System;

namespace Zenbenia.Unity.Cake
{
	/// <summary>
	/// Class GVector2.
	/// Started at Sat Nov 18 23:57:12 JST 2017
	/// </summary>
	public class GVector2
	{
		/// <summary>
		/// Degree and radian conversion factors (pi/180 and 180/pi).
		/// </summary>
		public static float TO_RADIANS = 0.017453292f;
		public static float TO_DEGREES = 57.295776f;

		public float x;
		public float y;

		public GVector2()
		{
		}

		public GVector2( float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public GVector2( GVector2 other )
		{
			this.x = other.x;
			this.y = other.y;
		}
		
		static public float AngleToRadian( float a )
		{
			return a * TO_RADIANS;
		}

		static public float RadianToAngle( float r )
		{
			return r * TO_DEGREES;
		}

		static public float Distance( float x1, float y1, float x2, float y2 )
		{
			float dx = x1 - x2;
			float dy = y1 - y2;
			return (float)Math.Sqrt( dx*dx + dy*dy );
		}

		/// <summary>
		/// Returns the angle of the vector from point 1 to point 2, in radians measured from +x, in
		/// the range -pi..pi. For example, (0,0) to (0,1) gives pi/2.
		/// </summary>
		static public float GetRaidan( float x1, float y1, float x2, float y2 )
		{
			float dx2 = x2-x1;
			float dy2 = y2-y1;
			return (float)Math.Atan2(dy2, dx2);
		}


		/// <summary>
		/// Wraps to 0..360 degrees. For example, -90 becomes 270.
		/// </summary>
		static public float GetAngle( float x1, float y1, float x2, float y2 )
		{
			float a = GetRaidan(x1,y1,x2,y2) * TO_DEGREES;
			while( a < 0 ) a+= 360;
			return a;
		}


		/// <summary>
		/// Polar to cartesian: dist * cos and dist * sin give the offset at that angle.
		/// </summary>
		static public float GetXByRadian( float radian, float dist )
		{
			return (float)( dist * Math.Cos( radian ) );
		}

		static public float GetYByRadian( float radian, float dist )
		{
			return (float)( dist * Math.Sin( radian ) );
		}


		static public float GetXByAngle( float angle, float dist )
		{
			return (float)( dist * Math.Cos( angle * TO_RADIANS ) );
		}

		static public float GetYByAngle( float angle, float dist )
		{
			return (float)( dist * Math.Sin( angle * TO_RADIANS ) );
		}


		public GVector2 Clone()
		{
			return new GVector2(x,y);
		}

		/// <summary>
		/// Set, Add, Sub, Mul, Nor and Rotate change this instance and return it for chaining. Use
		/// Clone to keep the original.
		/// </summary>
		public GVector2 Set( float x, float y )
		{
			this.x = x;
			this.y = y;
			return this;
		}

		public GVector2 Set( GVector2 other )
		{
			this.x = other.x;
			this.y = other.y;
			return this;
		}

		/// <summary>
		/// Adds the specified vector (v + this) and returns this vector for chaining.
		/// </summary>
		/// <param name="x">x.</param>
		/// <param name="y">y.</param>
		/// <returns>GVector2.</returns>
		public GVector2 Add( float x, float y )
		{
			this.x += x;
			this.y += y;
			return this;
		}

		/// <summary>
		/// Adds the specified vector (v + this) and returns this vector for chaining.
		/// </summary>
		/// <param name="other">Other.</param>
		/// <returns>GVector2.</returns>
		public GVector2 Add( GVector2 other )
		{
			this.x += other.x;
			this.y += other.y;
			return this;
		}

		/// <summary>
		/// Subtracts the other GVector2 from this GVector2.
		/// </summary>
		/// <param name="x">x.</param>
		/// <param name="y">y.</param>
		/// <returns>GVector2.</returns>
		public GVector2 Sub( float x, float y )
		{
			this.x -= x;
			this.y -= y;
			return this;
		}

		/// <summary>
		/// Subtracts the other GVector2 from this GVector2.
		/// </summary>
		/// <param name="other">Other.</param>
		/// <returns>GVector2.</returns>
		public GVector2 Sub( GVector2 other )
		{
			this.x -= other.x;
			this.y -= other.y;
			return this;
		}

		/// <summary>
		/// Multiply by scalar and returns this GVector2.
		/// </summary>
		/// <param name="scalar">Scalar.</param>
		/// <returns>GVector2.</returns>
		public GVector2 Mul( float scalar )
		{
			this.x *= scalar;
			this.y *= scalar;
			return this;
		}

		public float Len()
		{
			return (float)Math.Sqrt( this.x*this.x + this.y*this.y );
		}

		/// <summary>
		/// Normalize GVector2
		/// </summary>
		/// <returns>GVector2.</returns>
		public GVector2 Nor()
		{
			// A zero-length vector is left as it is, which avoids a division by zero.
			float length = Len();
			if( length != 0 )
			{
				this.x /= length;
				this.y /= length;
			}
			return this;
		}

		public float Angle()
		{
			float deg = (float)Math.Atan2( y, x ) * GVector2.TO_DEGREES;
			while( deg < 0 ) deg += 360;
			return deg;
		}

		/// <summary>
		/// Rotate the specified angle with the current GVector2
		/// </summary>
		/// <param name="angle">Angle.</param>
		/// <returns>GVector2.</returns>
		public GVector2 Rotate( float angle )
		{
			float rad = angle * TO_RADIANS;
			float cos = (float)Math.Cos( rad );
			float sin = (float)Math.Sin( rad );

			float newX = this.x * cos - this.y * sin;
			float newY = this.x * sin + this.y * cos;

			this.x = newX;
			this.y = newY;

			return this;
		}

		public float Dist( GVector2 other )
		{
			return Distance( this.x, this.y, other.x, other.y );
		}

		public float Dist( float x, float y )
		{
			return Distance( this.x, this.y, x, y );
		}

		/// <summary>
		/// Squared distance skips the square root, which is enough for comparing distances.
		/// </summary>
		public float DistSquared( GVector2 other )
		{
			float dx = this.x - other.x;
			float dy = this.y - other.y;
			return dx*dx + dy*dy;
		}

		public float DistSquared( float x, float y )
		{
			float dx = this.x - x;
			float dy = this.y - y;
			return dx*dx + dy*dy;
		}

	}
}
