using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zenbenia.Unity;
using Zenbenia.Unity.Cake;

namespace ZenbeniaTests
{
	// The rules the framework rests on: the scroll list's spring-back, the cake's rebound, the blur's
	// edges.
	public class ZenbeniaRuleTests
	{
		[Fact]
		public void ScrollSpringsBackAtTheTop()
		{
			StandIn.Reset();
			var sv = new GameObject( "list" ).AddComponent<GScrollView>();
			sv.Set( 100, 50, 100, 100, 1 );
			for( int i = 0; i < 4; i++ ) sv.AddLine( GScrollItemEmpty.New() );

			// Each frame takes back SpeedRestore (half) of the overshoot, and snaps within 3.
			sv.current_position = -40;
			var seen = new List<float>();
			for( int i = 0; i < 6; i++ )
			{
				StandIn.Step();
				seen.Add( sv.current_position );
			}
			Assert.Equal( new[] { -20f, -10f, -5f, 0f, 0f, 0f }, seen );
		}

		[Fact]
		public void CakeReboundsShrinkingAndSettles()
		{
			StandIn.Reset();
			GCake cake = GCake.NewWith( 10, 10 );
			cake.SetTexture( new Texture2D( 40, 20, TextureFormat.RGBA32, false ) );
			float elastic = 0.5f, resist = 0.2f;
			// Only the vertex (20,10) is soft.
			cake.ExcuteSoftBrush( false, 20, 10, 1, 1, elastic, resist, 1, 1 );
			cake.MotionAccel( 1, 0, 1 );

			Mesh mesh = cake.mesh_object.GetComponent<MeshFilter>().mesh;
			int v = 1 * 5 + 2;
			var peaks = new List<float>();
			float last = 0;
			for( int f = 0; f < 400; f++ )
			{
				StandIn.Step();
				float dx = mesh.vertices[v].x - 20;
				if( dx != 0 && ( peaks.Count == 0 || Math.Sign( dx ) != Math.Sign( peaks[peaks.Count - 1] ) ) ) peaks.Add( dx );
				else if( dx != 0 && Math.Abs( dx ) > Math.Abs( peaks[peaks.Count - 1] ) ) peaks[peaks.Count - 1] = dx;
				last = dx;
			}
			// Each swing turns back at elastic * (1 - resist) of the one before.
			float a = cake.basePowerAcc;
			for( int i = 0; i < 4; i++ )
			{
				Assert.Equal( a, peaks[i], 3 );
				a *= -elastic * ( 1 - resist );
			}
			Assert.Equal( 0f, last );
			Assert.True( Math.Abs( peaks[peaks.Count - 1] ) < 0.05f );
		}

		[Fact]
		public void BlurRepeatsEdgePixelsOutsideTheImage()
		{
			StandIn.Reset();
			var c = new Color[25];
			c[0] = new Color( 1, 1, 1, 1 );
			Color[] b = GTextureBlur.GaussianBlur( c, 5, 5, 2 );
			// The corner counts twice in its own 3-wide window on both axes: 2/3 * 2/3.
			Assert.Equal( 4 / 9f, b[0].r, 4 );
			Assert.Equal( 2 / 9f, b[1].r, 4 );
			Assert.Equal( 2 / 9f, b[5].r, 4 );
			Assert.Equal( 1 / 9f, b[6].a, 4 );
			Assert.Equal( 0f, b[12].g );
		}
	}
}
