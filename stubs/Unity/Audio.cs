// Stand-in of the Unity engine (AudioSource, AudioListener). No sound is made: a source keeps its
// settings and whether it was played or stopped.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		private bool _playing;

		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get { return _playing; } }

		public void Play() { _playing = true; }
		public void Stop() { _playing = false; }
	}

	public class AudioListener : Behaviour
	{
	}
}
