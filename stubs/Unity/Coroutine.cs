// Stand-in of the Unity engine (Coroutine and the yield instructions: null and other values resume on
// the next frame, WaitForEndOfFrame after the frame's updates, a Coroutine or WWW when it is done).
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		private readonly IEnumerator _routine;
		internal bool _done;
		private bool _atEndOfFrame;
		private int _resumeFrame;
		private object _waitFor;

		internal Coroutine( MonoBehaviour owner, IEnumerator routine )
		{
			_owner = owner;
			_routine = routine;
		}

		internal bool IsReady( bool endOfFrame )
		{
			if( _done || _atEndOfFrame != endOfFrame || _resumeFrame > StandIn.__frameCount ) return false;
			Coroutine inner = _waitFor as Coroutine;
			if( inner != null && !inner._done ) return false;
			WWW www = _waitFor as WWW;
			return www == null || www.isDone;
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
			_waitFor = _routine.Current;
			IEnumerator nested = _waitFor as IEnumerator;
			if( nested != null ) _waitFor = _owner.StartCoroutine( nested );
			_atEndOfFrame = _waitFor is WaitForEndOfFrame;
			_resumeFrame = _atEndOfFrame ? StandIn.__endOfFrame : StandIn.__frameCount + 1;
		}
	}
}
