using System.IO;
using UnityEngine;

namespace Zenbenia.Unity.Sound
{
	/// <summary>
	/// One sound file played through its own AudioSource (made by GSoundManager.CreateSound on the
	/// manager's object). A file that does not exist cannot play: Play leaves isPlaying false.
	/// </summary>
	public class GSound
	{
		private AudioSource _source;
		private string _path;
		private bool _isDisposed;

		internal GSound( GameObject host, string path )
		{
			_path = path;
			_source = host.AddComponent<AudioSource>();
		}

		public bool loop
		{
			get { return _source != null && _source.loop; }
			set { if( _source != null ) _source.loop = value; }
		}

		public float volume
		{
			get { return _source != null ? _source.volume : 0; }
			set { if( _source != null ) _source.volume = value; }
		}

		public bool isPlaying
		{
			get { return _source != null && _source.isPlaying; }
		}

		public void Play()
		{
			if( _isDisposed || _source == null ) return;
			if( string.IsNullOrEmpty( _path ) || !File.Exists( _path ) )
			{
				Debug.LogWarning( "GSound: no file " + _path );
				return;
			}
			_source.Play();
		}

		public void Stop()
		{
			if( _source == null ) return;
			_source.Stop();
		}

		/// <summary>
		/// Stops and removes its AudioSource; the sound cannot play again.
		/// </summary>
		public void Dispose()
		{
			if( _isDisposed ) return;
			_isDisposed = true;
			Stop();
			if( _source != null )
			{
				Object.Destroy( _source );
			}
			_source = null;
		}
	}
}
