// Stand-in of the Unity engine (AudioSource, AudioClip, AudioListener). No sound is made: a source keeps
// its settings and whether it was played or stopped.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		private bool _playing;

		public AudioClip clip { get; set; }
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
