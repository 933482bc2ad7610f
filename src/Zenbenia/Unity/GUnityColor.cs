/*
 * Converts between Color32 and a 0xRRGGBB integer; ToHex drops alpha, and ToColor always returns
 * full opacity.
 */
using UnityEngine;

namespace Zenbenia.Unity
{
    public static class GUnityColor
    {
		public static int ToHex( Color32 c )
		{
			return c.r << 16 | c.g << 8 | c.b;
		}

		public static Color ToColor( int i )
		{
			byte r = (byte)((i >> 16) & 0xff);
			byte g = (byte)((i >> 8) & 0xff);
			byte b = (byte)(i & 0xff);
			return new Color32( r, g, b, 0xff );
		}
	}
}
