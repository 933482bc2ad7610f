using System;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Zenbenia.Unity.IO
{
	/// <summary>
	/// Loads an image file into a Texture2D without blocking: Load reads the file on a worker
	/// thread, and the texture is made on the main thread when isComplete (or texture) is polled.
	/// A missing or unreadable file gives a blank 2x2 texture, the placeholder for missing art.
	/// SetFilterPoint may be called before the load ends; it is applied to the texture when made.
	/// </summary>
	public class GLoaderTexture
	{
		private const int BLANK_SIZE = 2;

		private string _path;
		private object _locker = new object();
		private bool _isStarted;
		private bool _isRead;
		private byte[] _bytes;
		private Texture2D _texture;
		private bool _isFilterPoint;

		public GLoaderTexture( string path )
		{
			_path = path;
		}

		/// <summary>
		/// Starts reading the file; later calls do nothing.
		/// </summary>
		public void Load()
		{
			if( _isStarted ) return;
			_isStarted = true;

			string p = _path;
			Thread th = new Thread( () => {
				byte[] bytes = null;
				try
				{
					if( !string.IsNullOrEmpty( p ) && File.Exists( p ) )
					{
						bytes = File.ReadAllBytes( p );
					}
				}
				catch( Exception )
				{
					bytes = null;
				}
				finally
				{
					lock( _locker )
					{
						_bytes = bytes;
						_isRead = true;
					}
				}
			} );
			th.IsBackground = true;
			GUnity.RegistThread( th );
			th.Start();
		}

		public bool isComplete
		{
			get
			{
				Poll();
				return _texture != null;
			}
		}

		/// <summary>
		/// The loaded texture once isComplete is true, else null.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				Poll();
				return _texture;
			}
		}

		public void SetFilterPoint()
		{
			_isFilterPoint = true;
			if( _texture != null )
			{
				_texture.filterMode = FilterMode.Point;
			}
		}

		private void Poll()
		{
			if( _texture != null ) return;
			byte[] bytes;
			lock( _locker )
			{
				if( !_isRead ) return;
				bytes = _bytes;
				_bytes = null;
			}

			Texture2D tx = null;
			if( bytes != null )
			{
				tx = new Texture2D( BLANK_SIZE, BLANK_SIZE, TextureFormat.RGBA32, false );
				if( !tx.LoadImage( bytes ) )
				{
					Debug.LogWarning( "GLoaderTexture: cannot read image " + _path );
					tx = null;
				}
			}
			else
			{
				Debug.LogWarning( "GLoaderTexture: no file " + _path );
			}
			if( tx == null )
			{
				tx = NewBlank();
			}
			if( _isFilterPoint )
			{
				tx.filterMode = FilterMode.Point;
			}
			_texture = tx;
		}

		private static Texture2D NewBlank()
		{
			Texture2D tx = new Texture2D( BLANK_SIZE, BLANK_SIZE, TextureFormat.RGBA32, false );
			Color[] pixels = new Color[BLANK_SIZE * BLANK_SIZE];
			for( int i = 0; i < pixels.Length; i++ )
			{
				pixels[i] = new Color( 0, 0, 0, 0 );
			}
			tx.SetPixels( pixels );
			tx.Apply();
			return tx;
		}
	}
}
