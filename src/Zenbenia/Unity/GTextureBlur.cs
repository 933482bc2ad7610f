/*
 * Blurs a row-major pixel grid by approximating a Gaussian with box blurs, each made of a
 * horizontal and a vertical running-sum pass. The int overload splits 0xAARRGGBB pixels into R, G
 * and B planes, blurs each plane, then clamps and repacks them. The Color overload blurs whole
 * Color values. Both overloads use their input array as scratch, so the caller's source array is
 * overwritten.
 */
using UnityEngine;
using System;

namespace Zenbenia.Unity
{
    public static class GTextureBlur
    {
		/// <summary>
		/// Number of box widths boxesForGauss returns; the int path reads indices 0 to 2, so this
		/// needs to be at least 3.
		/// </summary>
		public static int COUNT_BOX_FOR_GAUSS = 3;
		public static Color[] GaussianBlur( Color[] source, int width, int height, int radial )
		{
			Color[] result = new Color[ width * height ];
			gaussBlur_4( source, result, width, height, radial );
			return result;
		}

		private static void gaussBlur_4( Color[] source, Color[] dest, int w, int h, int r )
		{
			// Only the first box width is applied here, as one horizontal pass followed by one
			// vertical pass.
			var bxs = boxesForGauss(r, COUNT_BOX_FOR_GAUSS);
			boxBlur_4( source, dest, w, h, (bxs[0]-1)/2 );
		}

		private static void boxBlur_4( Color[] source, Color[] dest, int w, int h, int r ) {
			// Copies the input into dest, blurs rows from dest back into source, then blurs
			// columns from source into dest, so the result ends in dest and source keeps the row
			// pass.
			for( var i = 0; i < source.Length; i++ )
			{
				dest[i] = source[i];
			}
			boxBlurH_4( dest, source, w, h, r );
			boxBlurT_4( source, dest, w, h, r );
		}

		private static void boxBlurH_4( Color[] source, Color[] dest, int w, int h, int r ) {
			// Keeps the sum of a 2r+1 window in val, adding the pixel entering the window and
			// subtracting the one leaving it. Pixels past either end of the row count as copies of
			// the first (fv) or last (lv) pixel. The three loops cover columns 0..r, r+1..w-r-1
			// and w-r..w-1, which tile the row when w > 2r. With r = 1, iarr is 1/3, so each
			// output is the mean of three neighbours.
			float iarr = 1 / (float)(r+r+1);
			for ( var i=0; i<h; i++ ) {
				var ti = i*w;
				var li = ti;
				var ri = ti + r;
				var fv = source[ti];
				var lv = source[ti + w - 1];
				// Seeds column 0's window with r+1 copies of the first pixel plus the first r
				// pixels; the next loop adds source[r] and drops one fv, which completes the
				// centred window.
				var val = (r + 1) * fv;
				for( var j=0; j<r; j++ )
				{
					val += source[ti + j];
				}
				for( var j=0; j<=r; j++ )
				{
					val += source[ri++] - fv;
					dest[ti++] = val * iarr;
				}
				for( var j=r+1; j<w-r; j++ )
				{
					val += source[ri++] - source[li++];
					dest[ti++] = val * iarr;
				}
				for( var j=w-r; j<w; j++ )
				{
					val += lv - source[li++];
					dest[ti++] = val * iarr;
				}
			}
		}

		private static void boxBlurT_4 ( Color[] source, Color[] dest, int w, int h, int r) { 
			// Same running sum as boxBlurH_4, but down each column: indices step by w instead of
			// 1, and the top and bottom pixels pad the ends.
			float iarr = 1 / (float)(r+r+1);
			for ( var i=0; i<w; i++ ) {
				var ti = i;
				var li = ti;
				var ri = ti + r*w;
				var fv = source[ti];
				var lv = source[ti + w * ( h-1 ) ];
				var val = (r + 1) * fv;
				for ( var j=0; j<r; j++ ) 
				{
					val += source[ti + j * w];
				}
				for ( var j=0; j<=r; j++ )
				{
					val += source[ri] - fv;
					dest[ti] = val * iarr;
					ri += w;
					ti += w;
				}
				for ( var j=r+1; j<h-r; j++ )
				{
					val += source[ri] - source[li] ;
					dest[ti] = val * iarr;
					li += w;
					ri += w;
					ti += w;
				}
				for ( var j=h-r; j<h; j++ )
				{
					val += lv - source[li];
					dest[ti] = val * iarr;
					li += w;
					ti += w;
				}
			}
		}
    	// 0xAARRGGBB

		public static int[] GaussianBlur( int[] source, int width, int height, int radial )
		{
			int[] ResultR = new int[ width * height ];
			int[] ResultG = new int[ width * height ];
			int[] ResultB = new int[ width * height ];
			for( var i = 0 ; i < source.Length ; i++ )
			{
				ResultR[i] = ( source[i] & 0x00FF0000 ) >> 16;
				ResultG[i] = ( source[i] & 0x0000FF00 ) >> 8;
				ResultB[i] = source[i] & 0x000000FF;
			}

			int[] BluredR = new int[ width * height ];
			int[] BluredG = new int[ width * height ];
			int[] BluredB = new int[ width * height ];
			int[] ResultBluredRGBA = new int[ width * height ];

			gaussBlur_4( ResultR, BluredR, width, height, radial );
			gaussBlur_4( ResultG, BluredG, width, height, radial );
			gaussBlur_4( ResultB, BluredB, width, height, radial );

			for( var i = 0 ; i < ResultBluredRGBA.Length ; i++ )
			{
				if( BluredR[i] > 255 ) BluredR[i] = 255;
				if( BluredG[i] > 255 ) BluredG[i] = 255;
				if( BluredB[i] > 255 ) BluredB[i] = 255;
				if( BluredR[i] < 0 ) BluredR[i] = 0;
				if( BluredG[i] < 0 ) BluredG[i] = 0;
				if( BluredB[i] < 0 ) BluredB[i] = 0;
				// Channels are clamped to 0..255 before being shifted back into place; source
				// alpha is discarded and each output pixel gets alpha 0xFF.
				ResultBluredRGBA[i] = ( unchecked( (int)0xFF000000 ) ) | ( BluredR[i] << 16 ) | ( BluredG[i] << 8 ) | BluredB[i];
			}

			return ResultBluredRGBA;
		}

		private static void gaussBlur_4 (int[] source, int[] dest, int w, int h, int r) {
			var bxs = boxesForGauss(r, COUNT_BOX_FOR_GAUSS);
			boxBlur_4 (source, dest, w, h, (bxs[0]-1)/2);
			boxBlur_4 (dest, source, w, h, (bxs[1]-1)/2);
			boxBlur_4 (source, dest, w, h, (bxs[2]-1)/2);
		}

		private static int[] boxesForGauss(int sigma, int n) 
		{
			// Picks n odd box widths whose combined blur approximates a Gaussian of deviation
			// sigma. For sigma 3 and n 3: 12*9/3+1 is 37, whose square root 6.08 floors to 6 and
			// drops to odd 5, so wu is 7; mIdeal is -36/-24 = 1.5, which rounds to 2, giving
			// widths 5, 5, 7 and radii 2, 2, 3.
			double wIdeal = Math.Sqrt(12 * sigma * sigma / n + 1);
			int wl = (int)Math.Floor(wIdeal);
			if( wl % 2 == 0 )
			{
				wl--;
			}
			int wu = wl + 2;
			double mIdeal = (double)( 12 * sigma * sigma - n * wl * wl - 4 * n * wl - 3 * n ) / (double)( -4 * wl - 4 );
			double m = Math.Round( mIdeal );

			int[] sizes = new int[n];
			for( var i = 0; i < n; i++ )
			{
				sizes[i] = ( i < m ? wl : wu );
			}
			return sizes;
		}

		private static void boxBlur_4 (int[] source, int[] dest, int w, int h, int r) {
			for( var i = 0; i < source.Length; i++ )
			{
				dest[i] = source[i];
			}
			boxBlurH_4 (dest, source, w, h, r);
			boxBlurT_4 (source, dest, w, h, r);
		}

		private static void boxBlurH_4 (int[] source, int[] dest, int w, int h, int r) {
			double iarr = (double)1 / (r+r+1);
			for (int i=0; i<h; i++) {
				var ti = i*w;
				var li = ti;
				var ri = ti + r;
				var fv = source[ti];
				var lv = source[ti + w - 1];
				var val = (r + 1) * fv;
				for( var j=0; j<r; j++ )
				{
					val += source[ti + j];
				}
				for( var j=0; j<=r; j++ )
				{
					val += source[ri++] - fv;
					dest[ti++] = (int)(val * iarr);
				}
				for( var j=r+1; j<w-r; j++ )
				{
					val += source[ri++] - source[li++];
					dest[ti++] = (int)(val * iarr);
				}
				for( var j=w-r; j<w; j++ )
				{
					val += lv - source[li++];
					dest[ti++] = (int)(val * iarr);
				}
			}
		}

		private static void boxBlurT_4 (int[] source, int[] dest, int w, int h, int r) {
			double iarr = (double)1 / (r+r+1);
			for (int i=0; i<w; i++) {
				var ti = i;
				var li = ti;
				var ri = ti + r*w;
				var fv = source[ti];
				var lv = source[ti + w * ( h-1 ) ];
				var val = (r + 1) * fv;
				for ( var j=0; j<r; j++ ) 
				{
					val += source[ti + j * w];
				}
				for ( var j=0; j<=r; j++ )
				{
					val += source[ri] - fv;
					dest[ti] = (int)(val * iarr);
					ri += w;
					ti += w;
				}
				for ( var j=r+1; j<h-r; j++ )
				{
					val += source[ri] - source[li] ;
					dest[ti] = (int)(val * iarr);
					li += w;
					ri += w;
					ti += w;
				}
				for ( var j=h-r; j<h; j++ )
				{
					val += lv - source[li];
					dest[ti] = (int)(val * iarr);
					li += w;
					ti += w;
				}
			}
		} 
    }
}
