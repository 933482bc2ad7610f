using UnityEngine;

namespace Zenbenia.Unity.Motion
{
	/// <summary>
	/// Fades an object out at a fixed alpha per frame (0.05 takes 20 frames from 1), then
	/// destroys it when asked.
	/// </summary>
	public static class GMotionFadeout
	{
		public static GMotion New( GameObject target, float speedPerFrame, bool destroyAtEnd )
		{
			float a = GMotion.GetAlpha( target );
			int frames = speedPerFrame > 0f ? (int)System.Math.Ceiling( a / speedPerFrame ) : 1;
			return GMotion.New( target, frames, destroyAtEnd ).SetMotionAlpha( 0f, 0f );
		}
	}
}
