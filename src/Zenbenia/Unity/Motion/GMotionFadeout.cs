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
			int frames = (int)System.Math.Ceiling( GMotion.GetAlpha( target ) / speedPerFrame );
			return GMotion.New( target, frames, destroyAtEnd ).SetMotionAlpha( 0f, 0f );
		}
	}
}
