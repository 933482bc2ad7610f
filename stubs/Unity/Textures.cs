// Stand-in of the Unity engine (Texture, Texture2D holding its pixels as floats, Sprite). Pixels run
// row by row from the bottom; a format without alpha reads alpha 1. Nothing is uploaded to a GPU, and
// no mip chain is made.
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
	}

	public class Texture2D : Texture
	{
		private Color[] _pixels;
		private TextureFormat _format;

		// The code makes its textures without a mip chain.
		public Texture2D( int width, int height, TextureFormat textureFormat, bool mipChain )
		{
			_width = width;
			_height = height;
			_format = textureFormat;
			_pixels = new Color[width * height];
		}

		// Level 0 is the only level.
		public Color[] GetPixels( int miplevel = 0 )
		{
			return (Color[])_pixels.Clone();
		}

		public void SetPixels( Color[] colors )
		{
			for( int i = 0; i < _pixels.Length; ++i )
			{
				_pixels[i] = Stored( colors[i] );
			}
		}

		// The pixels are already what the texture shows.
		public void Apply()
		{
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

		// Nothing is drawn, so only the texture is kept.
		public static Sprite Create( Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit )
		{
			Sprite s = new Sprite();
			s.texture = texture;
			return s;
		}
	}
}
