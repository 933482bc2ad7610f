/*
 * Runs each framework piece by resetting StandIn, setting the screen, pointer or frame buffer,
 * stepping frames and comparing against hand-worked numbers. The pieces are GScreen fitting,
 * GPoolBehaviour, GScrollView, GTouchInvoker, the GShader cache, GTextureUtil resizing,
 * GTextureBlur, GScreenCaptureBlur, GTextureObject, GMesh2D and GCake. Kit supplies pointer
 * placement, taps, colour comparison and PNG files. Box is an independent box blur that the packed
 * blur result is checked against.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using UnityEngine;
using Xunit;
using Zenbenia.Unity;
using Zenbenia.Unity.Cake;
using Zenbenia.Unity.Dic;
using Zenbenia.Unity.IO;

namespace ZenbeniaTests
{
	// One test per part of the framework, run the way the engine runs it.
	public class ZenbeniaTests
	{
		/// <summary>
		/// Counts SetContents calls, which shows which rows the list has filled and that none was
		/// filled twice.
		/// </summary>
		public class Cell : GScrollItem
		{
			public int shown;
			public override void SetContents() { shown++; }
		}

		/// <summary>
		/// Keeps the last bar position and rate, plus the number of Show calls the list made.
		/// </summary>
		class Bar : IGScrollbar
		{
			public float pos = -1, rate = -1;
			public int shows;
			public void SetBarPos( float r ) { pos = r; }
			public void SetBarRate( float r ) { rate = r; }
			public void Show() { shows++; }
		}

		[Fact]
		public void StageFitFollowsScreenOnce()
		{
			StandIn.Reset();
			// GScreen keeps its first fit for the process; this test starts and ends it unfitted so
			// other tests read the pointer unscaled.
			FieldInfo inited = typeof( GScreen ).GetField( "__hasInited", BindingFlags.NonPublic | BindingFlags.Static );
			// Clears GScreen's private first-fit flag through reflection, so InitClass fits again.
			inited.SetValue( null, false );
			try
			{
				StandIn.SetScreen( 1080, 2400 );
				GScreen.InitClass( 720, 1280 );

				// The larger of the two axis ratios: 720/1080 ≈ 0.667 beats 1280/2400 ≈ 0.533.
				float ratio = Math.Max( 720f / 1080, 1280f / 2400 );
				Assert.Equal( ratio, GScreen.ratio, 5 );
				// 1280 / 0.667 = 1920 design pixels of height, leaving a margin of 2400 - 1920 =
				// 480.
				Assert.Equal( (int)( 2400 - 1280 / ratio ), GScreen.margin_height );
				// Half the margin scaled back: 240 × 0.667 = 160.
				Assert.Equal( (int)( 2400 - 1280 / ratio ) / 2f * ratio, GScreen.margin_height_half_with_ratio, 3 );
				Vector3 v = GScreen.ConvertAsRatio( new Vector3( 30, -60, 7 ) );
				Assert.Equal( 30 * ratio, v.x, 4 );
				Assert.Equal( -60 * ratio, v.y, 4 );
				Assert.Equal( 7f, v.z );
				Vector3 back = GScreen.DeconvertAsRatio( v );
				Assert.Equal( 30f, back.x, 4 );
				Assert.Equal( -60f, back.y, 4 );

				StandIn.SetScreen( 500, 500 );
				// A second InitClass is ignored, so the ratio and the width of 720 from the first
				// fit remain.
				GScreen.InitClass( 100, 300 );
				Assert.Equal( ratio, GScreen.ratio, 5 );
				Assert.Equal( 720, GScreen.width );
			}
			finally
			{
				// Leaves the flag cleared for other tests, which then read the pointer unscaled.
				inited.SetValue( null, false );
			}
		}

		[Fact]
		public void PoolParksHandsBackAndClears()
		{
			StandIn.Reset();
			var pool = new GPoolBehaviour<GScrollItemEmpty>();
			GScrollItemEmpty a = GScrollItemEmpty.New(), b = GScrollItemEmpty.New();
			GameObject goA = a.gameObject;
			pool.Add( a );
			pool.Add( b );
			// Adding parks an item by deactivating its object.
			Assert.False( a.gameObject.activeSelf );
			Assert.False( b.gameObject.activeSelf );
			// Get hands back the last item added.
			Assert.Same( b, pool.Get() );
			// Clear destroys the parked objects, which are gone after one frame, and leaves the
			// pool empty.
			pool.Clear();
			StandIn.Step();
			Assert.True( goA == null );
			Assert.Null( pool.Get() );

			// With isDestoryWithGameObject false, Clear removes only the component and keeps the
			// GameObject.
			var keepObject = new GPoolBehaviour<GScrollItemEmpty> { isDestoryWithGameObject = false };
			GScrollItemEmpty c = GScrollItemEmpty.New();
			GameObject goC = c.gameObject;
			keepObject.Add( c );
			keepObject.Clear();
			StandIn.Step();
			Assert.True( c == null );
			Assert.False( goC == null );
			Assert.True( goC.GetComponent<GScrollItemEmpty>() == null );
		}

		[Fact]
		public void ScrollListLaysOutDragsWithInertiaAndSpringsBack()
		{
			StandIn.Reset();
			var sv = new GameObject( "list" ).AddComponent<GScrollView>();
			var bar = new Bar();
			sv.scroll_bar = bar;
			// The checks below read these arguments as cells 100 wide and 50 high, two per row,
			// seen through a 100-high area.
			sv.Set( 100, 50, 200, 100, 2 );
			var cells = new List<Cell>();
			for( int i = 0; i < 10; i++ )
			{
				cells.Add( new GameObject( "c" + i ).AddComponent<Cell>() );
				sv.AddLine( cells[i] );
			}
			GScrollItemFreeSize free = sv.AddLineFreeSize( new GameObject( "free" ), 30, 5, 0, false );
			// 5 rows of 50 plus the free row of 30, seen through 100.
			float content = 5 * 50 + 30, max = content - 100;
			// 100 visible of 280 gives a rate of about 0.357.
			Assert.Equal( 100 / content, bar.rate, 4 );
			StandIn.Step( 2 );

			for( int i = 0; i < 10; i++ )
			{
				Vector3 p = cells[i].transform.localPosition;
				Assert.Equal( ( i % 2 ) * 100f, p.x );
				Assert.Equal( -( i / 2 ) * 50f, p.y );
				// In view: the area's 100 plus one cell of 50 below.
				Assert.Equal( -( i / 2 ) * 50f >= -150 ? 1 : 0, cells[i].shown );
			}
			Assert.Equal( 5f, free.transform.localPosition.x );
			Assert.Equal( -200f - 25f, free.transform.localPosition.y );

			// A drag from the view's lower right, which runs right and down from the origin.
			Kit.Pointer( true, 150, -75 );
			StandIn.Step();
			Kit.Pointer( true, 150, -55 );
			StandIn.Step();
			Kit.Pointer( true, 150, -35 );
			StandIn.Step();
			Assert.Equal( 40f, sv.current_position, 3 );
			Assert.True( bar.shows >= 2 );
			Kit.Pointer( false, 150, -35 );
			StandIn.Step( 3 );
			// After release, inertia carries the list more than 20 further within three frames.
			Assert.True( sv.current_position > 40 + 20 );
			StandIn.Step( 200 );
			// The list comes to rest at the end, 280 - 100 = 180.
			Assert.Equal( max, sv.current_position );
			Assert.Equal( 1f, bar.pos, 4 );
			// Every cell has been filled exactly once by the end of the scroll.
			Assert.True( cells.All( c => c.shown == 1 ) );

			// A horizontal list scrolls negative: focused on its fourth column, that column stays
			// at the left.
			var row = new GameObject( "row" ).AddComponent<GScrollView>();
			row.isVertical = false;
			row.Set( 100, 50, 200, 50 );
			var items = new List<GScrollItemEmpty>();
			for( int i = 0; i < 6; i++ )
			{
				items.Add( GScrollItemEmpty.New() );
				row.AddLine( items[i] );
			}
			row.Focus( items[3] );
			StandIn.Step( 20 );
			// Four columns of 100 to the left of item 3 put the position at -300.
			Assert.Equal( -300f, row.current_position );
			Assert.Equal( 0f, items[3].transform.localPosition.x );
		}

		[Fact]
		public void TouchInvokerReportsPressDragRelease()
		{
			StandIn.Reset();
			var go = new GameObject( "target" );
			// The target sits at (200, 100), so the logged points are relative to it.
			GUnity.SetXY( go, 200, 100 );
			GTouchInvoker t = GTouchInvoker.NewWithDrag( go, 100, 60, 10, 0 );
			var log = new List<string>();
			Func<Vector2, string> s = v => Math.Round( v.x, 2 ) + "," + Math.Round( v.y, 2 );
			t.ListenersOnTouchDown.Add( p => log.Add( "down " + s( p ) ) );
			t.addEventListener( GTouchInvoker.EVENT_TOUCH_DOWN, e => log.Add( "OnClickDown " + s( e.GetValue<Vector2>() ) ) );
			t.addEventListener( GTouchInvoker.EVENT_DRAG, e => log.Add( "OnDrag " + s( e.GetValue<Vector2>() ) ) );
			t.addEventListener( GTouchInvoker.EVENT_TOUCH_UP, e => log.Add( "OnClickUp " + s( e.GetValue<Vector2>() ) ) );

			// A press at (230, 105) logs (30, 5) to the direct listener first, then to the event.
			Kit.Pointer( true, 230, 105 );
			StandIn.Step();
			// The drag reports the move as a delta: (12, -4).
			Kit.Pointer( true, 242, 101 );
			StandIn.Step();
			// The release reports the position relative to the origin: (42, 1).
			Kit.Pointer( false, 242, 101 );
			StandIn.Step();
			// Outside: 70 from the origin is 60 from the area's centre, over its half width 50.
			Kit.Tap( 270, 100 );

			Assert.Equal( new[] { "down 30,5", "OnClickDown 30,5", "OnDrag 12,-4", "OnClickUp 42,1" }, log );
		}

		[Fact]
		public void ShaderCacheLooksUpOncePerNameUntilCleared()
		{
			StandIn.Reset();
			// Empties the cache so the first lookup goes through Shader.Find.
			GShader.Clear();
			Shader a = GShader.GetShader( "Sprites/Custom" );
			Assert.Equal( "Sprites/Custom", a.name );
			// The engine forgets its shaders on Reset; the cache still answers without a lookup.
			StandIn.Reset();
			// After Reset the engine finds a new shader, yet the cache still returns the old one.
			Assert.NotSame( a, Shader.Find( "Sprites/Custom" ) );
			Assert.Same( a, GShader.GetShader( "Sprites/Custom" ) );
			GShader.Clear();
			Shader b = GShader.GetShader( "Sprites/Custom" );
			Assert.NotSame( a, b );
			Assert.Same( Shader.Find( "Sprites/Custom" ), b );
		}

		[Fact]
		public void ResizeNearestBilinearAverage()
		{
			StandIn.Reset();
			var src = new Color[16];
			// Red is column / 4 and green is row / 4, so each pixel shows where it came from.
			for( int i = 0; i < 16; i++ ) src[i] = new Color( ( i % 4 ) / 4f, ( i / 4 ) / 4f, 0, 1 );
			var tx = new Texture2D( 4, 4, TextureFormat.RGBA32, false );
			tx.SetPixels( src );
			tx.Apply();

			Texture2D half = GTextureUtil.ResizeTexture( tx, GTextureUtil.ImageFilterMode.Nearest, 0.5f );
			Assert.Equal( 2, half.width );
			Color[] n = half.GetPixels();
			// Nearest at half size takes every second column and row; n[3] is src[2 * 4 + 2] =
			// src[10].
			for( int i = 0; i < 4; i++ ) Kit.Near( src[( i / 2 ) * 2 * 4 + ( i % 2 ) * 2], n[i] );

			// The window around source point 2 spans columns 1 and 2: (0.25 + 0.5) / 2.
			Color[] avg = GTextureUtil.GetResizeData( tx, GTextureUtil.ImageFilterMode.Average, 0.5f );
			Kit.Near( src[0], avg[0] );
			Kit.Near( new Color( 0.375f, 0.375f, 0, 1 ), avg[3] );

			var two = new[] { new Color( 0, 0, 0, 1 ), new Color( 1, 0, 0, 1 ), new Color( 0, 1, 0, 1 ), new Color( 1, 1, 0, 1 ) };
			// A 2×2 image is scaled up to 4×4; the inner pixel at (1, 1) mixes all four to (0.5,
			// 0.5), and the corners keep their colours.
			Color[] up = GTextureUtil.GetResizeData( two, 2, 2, GTextureUtil.ImageFilterMode.Biliner, new Vector2( 4, 4 ) );
			Kit.Near( new Color( 0.5f, 0.5f, 0, 1 ), up[1 * 4 + 1] );
			Kit.Near( new Color( 1, 0, 0, 1 ), up[3] );
			Kit.Near( new Color( 1, 1, 0, 1 ), up[15] );
		}

		[Fact]
		public void GaussianBlurColorAndPacked()
		{
			StandIn.Reset();
			// Colour path: sigma 2 uses one box of radius 1, so a lone pixel spreads over 3x3.
			var c = new Color[25];
			// A single white pixel at the centre index 12 of the 5×5 image.
			c[12] = new Color( 1, 1, 1, 1 );
			Color[] b = GTextureBlur.GaussianBlur( c, 5, 5, 2 );
			for( int i = 0; i < 25; i++ )
			{
				// Only pixels within one of the centre (2, 2) on both axes receive a ninth.
				bool near = Math.Abs( i % 5 - 2 ) <= 1 && Math.Abs( i / 5 - 2 ) <= 1;
				Kit.Near( near ? new Color( 1 / 9f, 1 / 9f, 1 / 9f, 1 / 9f ) : new Color( 0, 0, 0, 0 ), b[i] );
			}

			// Packed path: three boxes (radii 1, 1, 2 for sigma 2) per channel, alpha made opaque.
			int w = 7, h = 6;
			var px = new int[w * h];
			// Red is (i * 37) % 256, green is 255 only at index 17 and blue is (i % 7) * 30, so
			// the three channels differ.
			for( int i = 0; i < px.Length; i++ ) px[i] = ( ( i * 37 ) % 256 ) << 16 | ( i == 17 ? 255 : 0 ) << 8 | ( i % 7 ) * 30;
			int[] input = (int[])px.Clone();
			int[] got = GTextureBlur.GaussianBlur( px, w, h, 2 );
			int[][] ch = new int[3][];
			for( int k = 0; k < 3; k++ )
			{
				// Shifts of 16, 8 and 0 pick out red, green and blue.
				ch[k] = input.Select( v => ( v >> ( 16 - 8 * k ) ) & 0xFF ).ToArray();
				foreach( int r in new[] { 1, 1, 2 } ) ch[k] = Box( ch[k], w, h, r );
			}
			for( int i = 0; i < got.Length; i++ )
			{
				// The expected value repacks the channels with alpha forced to 0xFF.
				Assert.Equal( unchecked( (int)0xFF000000 ) | ch[0][i] << 16 | ch[1][i] << 8 | ch[2][i], got[i] );
			}
		}

		// A box blur, rows then columns, edges repeating the edge pixel, means truncated.
		static int[] Box( int[] s, int w, int h, int r )
		{
			// For r = 1 each sum of three is multiplied by 1/3.
			double iarr = 1.0 / ( r + r + 1 );
			var t = new int[s.Length];
			var o = new int[s.Length];
			for( int y = 0; y < h; y++ )
				for( int x = 0; x < w; x++ )
				{
					int sum = 0;
					// Clamping repeats the edge pixel for taps outside the row.
					for( int k = -r; k <= r; k++ ) sum += s[y * w + Math.Clamp( x + k, 0, w - 1 )];
					// The cast truncates the mean, matching the blur's integer result.
					t[y * w + x] = (int)( sum * iarr );
				}
			for( int y = 0; y < h; y++ )
				for( int x = 0; x < w; x++ )
				{
					int sum = 0;
					for( int k = -r; k <= r; k++ ) sum += t[Math.Clamp( y + k, 0, h - 1 ) * w + x];
					o[y * w + x] = (int)( sum * iarr );
				}
			return o;
		}

		[Fact]
		public void ScreenCaptureIsResizedBlurredAndShown()
		{
			StandIn.Reset();
			StandIn.SetScreen( 8, 6 );
			Color red = new Color( 1, 0, 0, 1 ), blue = new Color( 0, 0, 1, 1 );
			var fb = new Color[8 * 6];
			// The 8×6 frame buffer is red in its left four columns and blue in the right four.
			for( int i = 0; i < fb.Length; i++ ) fb[i] = i % 8 < 4 ? red : blue;
			StandIn.SetFrameBuffer( fb );

			GScreenCaptureBlur cap = GScreenCaptureBlur.New( 0.5f, 2, false, true );
			var events = new List<string>();
			cap.addEventListener( GScreenCaptureBlur.EVENT_JOB_START, e => events.Add( e.type ) );
			cap.addEventListener( GScreenCaptureBlur.EVENT_JOB_END, e => events.Add( e.type ) );
			// The capture runs as a job; the test waits for both its start and end events.
			GameKit.StepUntil( () => events.Count == 2 );
			Assert.Equal( new[] { "OnJobStart", "OnJobEnd" }, events );

			UITexture ui = cap.GetComponent<UITexture>();
			var tx = (Texture2D)ui.mainTexture;
			Assert.Equal( 4, tx.width );
			Assert.Equal( 3, tx.height );
			// The shown texture and the UITexture are both 4 pixels wide, half of 8.
			Assert.Equal( 4, ui.width );
			// Nearest halves the columns to R R B B; the radius-1 box mixes the middle two.
			Color[] p = tx.GetPixels();
			for( int y = 0; y < 3; y++ )
			{
				Kit.Near( red, p[y * 4] );
				Kit.Near( ( red * 2 + blue ) / 3f, p[y * 4 + 1] );
				Kit.Near( ( red + blue * 2 ) / 3f, p[y * 4 + 2] );
				Kit.Near( blue, p[y * 4 + 3] );
			}
		}

		/// <summary>
		/// Red is x × 100 and green is y × 200, so the pixel at (2, 1) reads 200, 200.
		/// </summary>
		static byte[] Rgba( int x, int y ) => new byte[] { (byte)( x * 100 ), (byte)( y * 200 ), 50, 255 };

		[Fact]
		public void SpriteObjectShowsLoadedTextureWithAlphaAndColour()
		{
			StandIn.Reset();
			string png = Kit.Png( "t.png", 3, 2, Rgba );
			GTextureObject to = GTextureObject.NewWith( new GLoaderTexture( png ), "pic", 10, true );
			// The argument 10 shows up as a sprite scale of 1/10.
			Assert.Equal( 0.1f, to.sprite_object.transform.localScale.x, 5 );
			GameKit.StepUntil( () => to.hasTextureSet );
			Assert.Equal( 3, to.width );
			Assert.Equal( 2, to.height );
			Texture2D tx = to.sprite_renderer.sprite.texture;
			Assert.Equal( FilterMode.Point, tx.filterMode );
			Assert.Contains( tx.GetPixels(), c => Math.Abs( c.r - 200 / 255f ) < 0.01f && Math.Abs( c.g - 200 / 255f ) < 0.01f );

			to.SetColor( new Color( 0.2f, 0.4f, 0.6f, 0.8f ), true );
			Kit.Near( new Color( 0.2f, 0.4f, 0.6f, 0.8f ), to.sprite_renderer.color );
			// SetAlpha changes only alpha and keeps the colour set before it.
			to.SetAlpha( 0.25f, true );
			Kit.Near( new Color( 0.2f, 0.4f, 0.6f, 0.25f ), to.sprite_renderer.color );
			Assert.Equal( 0.25f, to.alpha );

			// Missing art loads as a blank 2x2 placeholder.
			GTextureObject none = GTextureObject.NewWith( new GLoaderTexture( Path.Combine( Application.persistentDataPath, "none.png" ) ) );
			GameKit.StepUntil( () => none.hasTextureSet );
			Assert.Equal( 2, none.width );
			Assert.All( none.sprite_renderer.sprite.texture.GetPixels(), c => Assert.Equal( 0f, c.a ) );
		}

		[Fact]
		public void MeshObjectShowsLoadedTextureWithColoursOnMesh()
		{
			StandIn.Reset();
			string png = Kit.Png( "m.png", 4, 2, Rgba );
			var loader = new GLoaderTexture( png );
			GMesh2D m = GMesh2D.NewWith( loader, "mesh", 2 );
			GameKit.StepUntil( () => m.hasTextureSet );
			Assert.Equal( 4, m.width );
			Assert.Equal( 2, m.height );
			Assert.Same( loader.texture, m.mesh_renderer.material.mainTexture );
			// The mesh of the 4×2 texture is offset by half its size, (-2, -1), and scaled by 1/2.
			Assert.Equal( new Vector3( -2, -1, 0 ), m.mesh_object.transform.localPosition );
			Assert.Equal( 0.5f, m.mesh_object.transform.localScale.x );

			// A grid made by New draws its 2x1 cells on its mesh each frame.
			GMesh2DGrid grid = GMesh2DGrid.New( 10, 10 );
			grid.SetTexture( new Texture2D( 20, 10, TextureFormat.RGBA32, false ) );
			grid.InitPolygon();
			StandIn.Step();
			// A 20×10 texture in cells of 10 makes 2×1 cells, each drawn with 6 triangle indices.
			Assert.Equal( 2 * 6, grid.mesh_object.GetComponent<MeshFilter>().mesh.triangles.Length );

			Mesh mesh = m.mesh_object.GetComponent<MeshFilter>().mesh;
			// Four white vertices are set by hand so the per-vertex colours written by SetColor
			// and SetAlpha can be read back.
			mesh.vertices = new[] { new Vector3( 0, 0, 0 ), new Vector3( 4, 0, 0 ), new Vector3( 0, 2, 0 ), new Vector3( 4, 2, 0 ) };
			mesh.colors = Enumerable.Repeat( new Color( 1, 1, 1, 1 ), 4 ).ToArray();
			Color c = new Color( 0.1f, 0.5f, 0.9f, 1 );
			m.SetColor( c, true );
			Assert.All( mesh.colors, x => Kit.Near( c, x ) );
			m.SetAlpha( 0.3f, true );
			Assert.All( mesh.colors, x => Kit.Near( new Color( c.r, c.g, c.b, 0.3f ), x ) );
		}

		[Fact]
		public void CakeGridBrushTapAndReservedMotion()
		{
			StandIn.Reset();
			string png = Kit.Png( "cake.png", 40, 20, Rgba );
			GCake cake = GCake.NewWithLoader( 10, 10, new GLoaderTexture( png ) );
			var events = new List<string>();
			cake.addEventListener( GCake.EVENT_MOTION_GRAVITY, e => events.Add( e.type ) );
			cake.addEventListener( GCake.EVENT_MOTION_ACC, e => events.Add( e.type ) );
			GameKit.StepUntil( () => cake.hasTextureSet );
			// 40x20 in cells of 10: 4x2 cells, 5x3 vertices.
			Assert.Equal( 15, cake.count_vertex );
			StandIn.Step();
			Mesh mesh = cake.mesh_object.GetComponent<MeshFilter>().mesh;
			Vector3[] orig = mesh.vertices;
			// 8 cells at 6 indices each give 48 triangle indices.
			Assert.Equal( 4 * 2 * 6, mesh.triangles.Length );

			// y counts from the top: 5 from the top is 15 from the bottom.
			var xml = new XmlDocument();
			// The brush sits at x 20, 5 from the top, with radius 15.
			xml.LoadXml( "<soft><brush x='20' y='5' radius='15' strength='1' elastic='0.5' resist='0'/></soft>" );
			cake.ExcuteSoftBrush( xml.DocumentElement, "brush" );

			// A tap on the picture's centre pulls the soft vertex (10,10), 10 away, onto it.
			Kit.Tap( 0, 0 );
			// Vertex (10, 10) is at row 1, column 1, index 1 × 5 + 1 = 6.
			int v10 = 1 * 5 + 1;
			Assert.Equal( 20f, mesh.vertices[v10].x, 3 );
			Assert.Equal( new[] { "OnMotionGravity" }, events );
			StandIn.Step( 400 );
			// After 400 frames the mesh has settled back exactly to its original vertices.
			Assert.Equal( orig, mesh.vertices );

			// A tap outside the picture but inside the doubled touch area tilts along +x: vertex
			// (20,10), softness 1 - 5/15, moves 50 * that.
			Kit.Tap( 35, 0 );
			int v20 = 1 * 5 + 2;
			// 20 + 50 × (2/3) ≈ 53.33.
			Assert.Equal( 20 + 50 * ( 1 - 5 / 15f ), mesh.vertices[v20].x, 3 );
			Assert.Equal( "OnMotionAcc", events.Last() );
			StandIn.Step( 400 );
			Assert.Equal( orig, mesh.vertices );

			// The reserved motion waits three frames, then moves vertex 20 in y by the same 50 ×
			// (2/3).
			cake.ReserveMotionAccel( GCakeMotionAccel.New( 0, 1, 1, 3 ) );
			StandIn.Step( 3 );
			Assert.Equal( orig[v20], mesh.vertices[v20] );
			StandIn.Step();
			Assert.Equal( 10 + 50 * ( 1 - 5 / 15f ), mesh.vertices[v20].y, 3 );
		}
	}
}
