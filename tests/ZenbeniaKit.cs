using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Xunit;
using Zenbenia.Unity;

namespace ZenbeniaTests
{
	// What the tests do in the engine's place: pointer at stage points, frames until something is
	// done, image files.
	static class Kit
	{
		// Puts the pointer at a stage point (centred, y up), the inverse of GMonoBehaviour's
		// reading of Input.mousePosition.
		public static void Pointer( bool pressed, float stageX, float stageY )
		{
			float r = GScreen.hasInited ? GScreen.ratio : 1f;
			StandIn.SetPointer( pressed, stageX / r + Screen.width / 2f, stageY / r + Screen.height / 2f );
		}

		public static void Tap( float stageX, float stageY )
		{
			Pointer( true, stageX, stageY );
			StandIn.Step();
			Pointer( false, stageX, stageY );
			StandIn.Step();
		}

		public static void Near( Color expected, Color actual, float eps = 1e-3f )
		{
			Assert.True( Math.Abs( expected.r - actual.r ) < eps && Math.Abs( expected.g - actual.g ) < eps
				&& Math.Abs( expected.b - actual.b ) < eps && Math.Abs( expected.a - actual.a ) < eps,
				$"expected {expected} got {actual}" );
		}

		// Writes a w x h RGBA PNG (rows top first) into the stand-in's data folder.
		public static string Png( string name, int w, int h, Func<int, int, byte[]> rgba )
		{
			var raw = new MemoryStream();
			for( int y = 0; y < h; y++ )
			{
				raw.WriteByte( 0 );
				for( int x = 0; x < w; x++ ) raw.Write( rgba( x, y ), 0, 4 );
			}
			var z = new MemoryStream();
			using( var zs = new ZLibStream( z, CompressionLevel.Optimal, true ) ) raw.WriteTo( zs );

			var png = new MemoryStream();
			png.Write( new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 } );
			var ihdr = new MemoryStream();
			ihdr.Write( BE( (uint)w ) );
			ihdr.Write( BE( (uint)h ) );
			ihdr.Write( new byte[] { 8, 6, 0, 0, 0 } );
			Chunk( png, "IHDR", ihdr.ToArray() );
			Chunk( png, "IDAT", z.ToArray() );
			Chunk( png, "IEND", new byte[0] );

			string path = Path.Combine( Application.persistentDataPath, name );
			File.WriteAllBytes( path, png.ToArray() );
			return path;
		}

		static void Chunk( Stream s, string type, byte[] data )
		{
			byte[] td = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes( type ).CopyTo( td, 0 );
			data.CopyTo( td, 4 );
			s.Write( BE( (uint)data.Length ) );
			s.Write( td );
			uint c = 0xFFFFFFFF;
			foreach( byte b in td )
			{
				c ^= b;
				for( int k = 0; k < 8; k++ ) c = ( c & 1 ) != 0 ? 0xEDB88320 ^ ( c >> 1 ) : c >> 1;
			}
			s.Write( BE( ~c ) );
		}

		static byte[] BE( uint v )
		{
			return new byte[] { (byte)( v >> 24 ), (byte)( v >> 16 ), (byte)( v >> 8 ), (byte)v };
		}
	}
}
