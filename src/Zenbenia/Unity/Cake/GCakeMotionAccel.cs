/*
 * A queued acceleration motion: GCake fires MotionAccel with these values once count_delay frames
 * have counted down.
 */
namespace Zenbenia.Unity.Cake
{
	/// <summary>
	/// Class GCakeMotionAccel.
	/// Started at Tue Nov 21 02:56:42 JST 2017
	/// </summary>
	public class GCakeMotionAccel
	{
		public float x;
		public float y;
		public float gravity;
		public int count_delay;

		public GCakeMotionAccel()
		{
		}	

		static public GCakeMotionAccel New( float f_x, float f_y, float f_gravity, int i_count_delay )
		{
			return new GCakeMotionAccel(){ x=f_x, y=f_y, gravity=f_gravity, count_delay=i_count_delay };
		}
	}
}
