using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Zenbenia.Unity.Sound
{
	/// <summary>
	/// Sounds are files under defaultPath. One music track plays at a time, looping; effects
	/// play once and are dropped when they end.
	/// </summary>
	public class GSoundManager : GMonoBehaviour
	{
		private string _defaultPath = string.Empty;
		private GSound _music;
		private string _musicFile;
		private List<GSound> _sounds = new List<GSound>();

		public string defaultPath
		{
			get { return _defaultPath; }
			set { _defaultPath = value ?? string.Empty; }
		}

		public string musicFile
		{
			get { return _musicFile; }
		}

		public GSound CreateSound( string file )
		{
			if( string.IsNullOrEmpty( file ) ) return null;
			return new GSound( gameObject, Path.Combine( _defaultPath, file ) );
		}

		/// <summary>
		/// Plays file as the looping music. The same file already playing only takes the new
		/// volume.
		/// </summary>
		public void MusicPlay( string file, float volume )
		{
			if( string.IsNullOrEmpty( file ) ) return;
			if( _music != null && _musicFile == file && _music.isPlaying )
			{
				MusicSetVolume( volume );
				return;
			}
			MusicStop();
			_musicFile = file;
			_music = CreateSound( file );
			_music.loop = true;
			_music.volume = volume;
			_music.Play();
		}

		public void MusicStop()
		{
			if( _music != null )
			{
				_music.Dispose();
			}
			_music = null;
			_musicFile = null;
		}

		public void MusicSetVolume( float v )
		{
			if( _music != null )
			{
				_music.volume = v;
			}
		}

		public void SoundPlay( string file, float volume )
		{
			GSound s = CreateSound( file );
			if( s == null ) return;
			s.loop = false;
			s.volume = volume;
			s.Play();
			if( !s.isPlaying )
			{
				s.Dispose();
				return;
			}
			_sounds.Add( s );
		}

		public override void Update()
		{
			base.Update();
			for( int i = _sounds.Count - 1; i >= 0; i-- )
			{
				if( !_sounds[i].isPlaying )
				{
					_sounds[i].Dispose();
					_sounds.RemoveAt( i );
				}
			}
		}

		public override void Dispose( EventManager evtm = null )
		{
			MusicStop();
			foreach( GSound s in _sounds )
			{
				s.Dispose();
			}
			_sounds.Clear();
			base.Dispose( evtm );
		}
	}
}
