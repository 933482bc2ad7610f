// Stand-in of the Unity engine (Texture, Texture2D holding its pixels as floats, Sprite). Pixels run
// row by row from the bottom; a format without alpha reads alpha 1. Nothing is uploaded to a GPU:
// Apply only counts the update.
using System;
using StbImageSharp;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int _width, _height;

		public int width { get { return _width; } }
		public int height { get { return _height; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public uint updateCount { get; internal set; }
	}

	public class Texture2D : Texture
	{
		private Color[] _pixels;
		private TextureFormat _format;
		private bool _mipChain;

		public Texture2D( int width, int height ) : this( width, height, TextureFormat.RGBA32, true )
		{
		}

		public Texture2D( int width, int height, TextureFormat textureFormat, bool mipChain )
		{
			if( width <= 0 || height <= 0 ) throw new ArgumentException( "Texture2D needs a positive width and height." );
			_width = width;
			_height = height;
			_format = textureFormat;
			_mipChain = mipChain;
			_pixels = new Color[width * height];
		}

		public Color[] GetPixels()
		{
			return GetPixels( 0 );
		}

		// Level n is the mean of 2^n x 2^n blocks of level 0.
		public Color[] GetPixels( int miplevel )
		{
			int levels = _mipChain ? (int)Math.Log2( Math.Max( _width, _height ) ) + 1 : 1;
			if( miplevel < 0 || miplevel >= levels ) throw new ArgumentException( "Invalid mip level " + miplevel + "." );
			if( miplevel == 0 ) return (Color[])_pixels.Clone();
			int s = 1 << miplevel, w = Math.Max( 1, _width >> miplevel ), h = Math.Max( 1, _height >> miplevel );
			Color[] mip = new Color[w * h];
			for( int y = 0; y < h; ++y )
			{
				for( int x = 0; x < w; ++x )
				{
					Color sum = new Color();
					int n = 0;
					for( int sy = y * s; sy < Math.Min( ( y + 1 ) * s, _height ); ++sy )
					{
						for( int sx = x * s; sx < Math.Min( ( x + 1 ) * s, _width ); ++sx, ++n )
						{
							sum += _pixels[sy * _width + sx];
						}
					}
					mip[y * w + x] = sum / n;
				}
			}
			return mip;
		}

		public void SetPixels( Color[] colors )
		{
			if( colors == null || colors.Length < _pixels.Length ) throw new ArgumentException( "SetPixels needs width * height colors." );
			for( int i = 0; i < _pixels.Length; ++i )
			{
				_pixels[i] = Stored( colors[i] );
			}
		}

		public void Apply()
		{
			++updateCount;
		}

		// Copies source (screen pixels, origin bottom-left) of the StandIn frame buffer to (destX, destY);
		// with no frame buffer the screen reads as clear.
		public void ReadPixels( Rect source, int destX, int destY )
		{
			Color[] fb = StandIn.__frameBuffer;
			int fw = StandIn.__frameBufferWidth, fh = fb == null ? 0 : fb.Length / fw;
			int x0 = (int)source.x, y0 = (int)source.y, w = (int)source.width, h = (int)source.height;
			for( int y = 0; y < h; ++y )
			{
				for( int x = 0; x < w; ++x )
				{
					int dx = destX + x, dy = destY + y, sx = x0 + x, sy = y0 + y;
					if( dx < 0 || dy < 0 || dx >= _width || dy >= _height ) continue;
					bool inside = sx >= 0 && sy >= 0 && sx < fw && sy < fh;
					_pixels[dy * _width + dx] = Stored( inside ? fb[sy * fw + sx] : new Color() );
				}
			}
		}

		// Decodes PNG or JPG data into this texture (its size follows the image); false when the data
		// is not an image.
		public bool LoadImage( byte[] data )
		{
			ImageResult img;
			try
			{
				img = ImageResult.FromMemory( data, ColorComponents.RedGreenBlueAlpha );
			}
			catch( Exception )
			{
				return false;
			}
			if( img == null ) return false;
			_width = img.Width;
			_height = img.Height;
			bool alpha = img.SourceComp == ColorComponents.RedGreenBlueAlpha || img.SourceComp == ColorComponents.GreyAlpha;
			_format = alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24;
			_pixels = new Color[_width * _height];
			byte[] d = img.Data;
			for( int y = 0; y < _height; ++y )
			{
				for( int x = 0; x < _width; ++x )
				{
					int i = ( ( _height - 1 - y ) * _width + x ) * 4;
					_pixels[y * _width + x] = new Color32( d[i], d[i + 1], d[i + 2], d[i + 3] );
				}
			}
			++updateCount;
			return true;
		}

		private Color Stored( Color c )
		{
			if( _format == TextureFormat.RGB24 ) c.a = 1f;
			return c;
		}
	}

	public class Sprite : Object
	{
		private Sprite()
		{
		}

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }	// in pixels of the rect, as Unity gives it
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create( Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit )
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.pivot = new Vector2( pivot.x * rect.width, pivot.y * rect.height );
			s.pixelsPerUnit = pixelsPerUnit;
			return s;
		}
	}
}
