// Stand-in of the Unity engine (Coroutine and WaitForEndOfFrame: null and other values resume on the
// next frame, WaitForEndOfFrame after the frame's updates).
using System.Collections;

namespace UnityEngine
{
	public sealed class WaitForEndOfFrame
	{
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour _owner;
		private readonly IEnumerator _routine;
		internal bool _done;
		private bool _atEndOfFrame;
		private int _resumeFrame;

		internal Coroutine( MonoBehaviour owner, IEnumerator routine )
		{
			_owner = owner;
			_routine = routine;
		}

		internal bool IsReady( bool endOfFrame )
		{
			return !_done && _atEndOfFrame == endOfFrame && _resumeFrame <= StandIn.__frameCount;
		}

		internal void Resume()
		{
			bool more;
			try
			{
				more = _routine.MoveNext();
			}
			catch
			{
				_done = true;
				throw;
			}
			if( !more )
			{
				_done = true;
				return;
			}
			_atEndOfFrame = _routine.Current is WaitForEndOfFrame;
			_resumeFrame = _atEndOfFrame ? StandIn.__endOfFrame : StandIn.__frameCount + 1;
		}
	}
}
