/*
 * A queued gravity motion carrying MotionGravity's arguments. GCake's per-frame update decrements
 * count_delay and fires the motion when it reaches zero or below.
 */
namespace Zenbenia.Unity.Cake
{
	/// <summary>
	/// Class GCakeMotionGravity.
	/// Started at Tue Nov 21 23:34:01 JST 2017
	/// </summary>
	public class GCakeMotionGravity
	{
		public float x;
		public float y;
		public float radius_gravity;
		public float radius_press;
		public float gravityMax;
		public float gravityMin;
		public bool isPush;
		/// <summary>
		/// A delay of 1 or less fires on the next frame.
		/// </summary>
		public int count_delay;

		public GCakeMotionGravity()
		{
		}	

		static public GCakeMotionGravity New( float f_x, float f_y, float f_radius_gravity, float f_radius_press, float f_gravityMax, float f_gravityMin, bool bPush, int i_count_delay )
		{
			GCakeMotionGravity m = new GCakeMotionGravity();
			m.x=f_x;
			m.y=f_y;
			m.radius_gravity = f_radius_gravity;
			m.radius_press = f_radius_press;
			m.gravityMax = f_gravityMax;
			m.gravityMin = f_gravityMin;
			m.isPush = bPush;
			m.count_delay=i_count_delay;
			return m;
		}

	}
}
