/*
 * Resamples a texture or a raw Color array to a new size using nearest, bilinear or area-averaging
 * filtering. ResizeTexture computes the rounded target size, then gets the resampled pixels
 * through the GetResizeData overloads, which all end in the Color[] version. It writes those
 * pixels into a new RGBA32 texture without mipmaps.
 */
using System.Linq;
using UnityEngine;

namespace Zenbenia.Unity
{
    public static class GTextureUtil
	{
		public enum ImageFilterMode
		{
			Nearest = 0,
			Biliner = 1, 
			Average = 2
		}

		public static Texture2D ResizeTexture(
			Texture2D pSource, 
			ImageFilterMode pFilterMode,
			float pScale, bool bApply = true )
		{
			Vector2 newSize = GetSizeNew( pSource, pScale );
			Color[] rpixels = GetResizeData( pSource, pFilterMode, newSize );
			Texture2D targetTex = new Texture2D((int)newSize.x, (int)newSize.y, TextureFormat.RGBA32, false);
			targetTex.SetPixels(rpixels);

			// When bApply is false, the pixels are only set on the CPU side, and the texture does
			// not show them until the caller calls Apply.
			if( bApply == true )
			{
				targetTex.Apply();
			}
			return targetTex;
		}

		public static Vector2 GetSizeNew( Texture2D pSource, float pScale )
		{
			// Rounds each side to the nearest integer; a 100x50 texture at scale 0.5 becomes
			// 50x25.
			float newWidth  = Mathf.RoundToInt(pSource.width * pScale);
			float newHeight = Mathf.RoundToInt(pSource.height  * pScale);
			return new Vector2( newWidth, newHeight );
		}
		public static Color[] GetResizeData( 
			Texture2D pSource, 
			ImageFilterMode pFilterMode,
			float pScale )
		{
			return GetResizeData( pSource, pFilterMode, GetSizeNew( pSource, pScale ) );
		}

		public static Color[] GetResizeData( 
            Texture2D pSource, 
            ImageFilterMode pFilterMode,
            Vector2 vNewSize )
        {
			Color[] pixels = pSource.GetPixels(0);
			return GetResizeData( 
				pixels, pSource.width, pSource.height, pFilterMode, vNewSize );
        }

		public static Color[] GetResizeData( 
			Color[] aSourceColor, int iSrcW, int iSrcH, 
			ImageFilterMode pFilterMode, Vector2 vNewSize )
		{
			Vector2 vSourceSize = new Vector2( iSrcW, iSrcH );
			int iPixelsNewCount = (int)vNewSize.x * (int)vNewSize.y;
            Color[] rpixels = new Color[ iPixelsNewCount ];
			// Source pixels per output pixel on each axis; going from 100 wide to 50 wide gives 2.
			Vector2 thRatio = new Vector2(vSourceSize.x/vNewSize.x, vSourceSize.y/vNewSize.y);
			Vector2 ceilTemp;
			ceilTemp = new Vector2();

			for( int i = 0 ; i < iPixelsNewCount; i++ )
			{
				var x = i % vNewSize.x;
				var y = Mathf.Floor ( i / vNewSize.x );

				// Maps output pixel (x, y), taken row-major from i, back to source coordinates;
				// output column 10 of 50 over a 100-wide source lands on 20.
				ceilTemp.x = x / vNewSize.x * vSourceSize.x;
				ceilTemp.y = y / vNewSize.y * vSourceSize.y;

				
				if( pFilterMode == ImageFilterMode.Average )
				{
					// #Average 
					int ceilXmin = (int)Mathf.Max(Mathf.Floor(ceilTemp.x - thRatio.x * 0.5f), 0 );
					// Averages the source block spanning thRatio around the mapped point, clipped
					// to the image; for x 20 and ratio 2, the columns run from 19 up to, but not
					// including, 21.
					int ceilXmax = (int)Mathf.Min(Mathf.Ceil(ceilTemp.x + thRatio.x * 0.5f), vSourceSize.x );
					int ceilYmin = (int)Mathf.Max(Mathf.Floor(ceilTemp.y - thRatio.y * 0.5f), 0 );
					int ceilYmax = (int)Mathf.Min(Mathf.Ceil(ceilTemp.y + thRatio.y * 0.5f), vSourceSize.y );

					Color c;
					c  = new Color();
					var s = 0;
					for( int y_ = ceilYmin; y_ < ceilYmax; y_++ )
					{
						for( int x_ = ceilXmin; x_ < ceilXmax; x_++ )
						{
							c += aSourceColor[(int)(y_*vSourceSize.x+x_)];
							s++;
						}
					}

					rpixels[i] = c/s;

				}
				else if( pFilterMode == ImageFilterMode.Nearest )
				{
					// #Nearst
					ceilTemp.x = Mathf.Min(Mathf.Round(ceilTemp.x), vSourceSize.x - 1);
					// Both coordinates are rounded to the nearest source pixel and clamped to the
					// last column or row, which keeps the index inside the array.
					ceilTemp.y = Mathf.Min(Mathf.Round(ceilTemp.y), vSourceSize.y - 1);
					int ceilIndex = (int)(ceilTemp.y*vSourceSize.x+ceilTemp.x);
					rpixels[i] = aSourceColor[ceilIndex];
				}
				else if( pFilterMode == ImageFilterMode.Biliner )
				{
					// #Biliner
					float fracX = ceilTemp.x - Mathf.Floor(ceilTemp.x);
					// The fractional parts weight the blend; the ceiling neighbours are clamped to
					// the last column and row, so at the edge the four samples can fall on the
					// same pixels.
					float fracY = ceilTemp.y - Mathf.Floor(ceilTemp.y);
					float ceilX = Mathf.Min(Mathf.Ceil(ceilTemp.x), vSourceSize.x - 1);
					float ceilY = Mathf.Min(Mathf.Ceil(ceilTemp.y), vSourceSize.y - 1);

					int c1 = (int)( Mathf.Floor(ceilTemp.y) * vSourceSize.x + Mathf.Floor(ceilTemp.x) );
					int c2 = (int)( Mathf.Floor(ceilTemp.y) * vSourceSize.x + ceilX );
					int c3 = (int)( ceilY * vSourceSize.x + Mathf.Floor(ceilTemp.x) );
					int c4 = (int)( ceilY * vSourceSize.x + ceilX );

					rpixels[i] = Color.Lerp(
						Color.Lerp( aSourceColor[c1], aSourceColor[c2], fracX ),
						Color.Lerp( aSourceColor[c3], aSourceColor[c4], fracX ),
						fracY);
				}
			}
			return rpixels;
		}
	}
}
