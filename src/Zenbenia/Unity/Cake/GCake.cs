/*
 * A grid mesh that wobbles like a soft cake: each vertex has softness, elasticity, resistance and
 * horizontal/vertical rates, and touches or reserved events push soft vertices off their rest
 * positions and let them oscillate back. Brushes paint those properties onto vertices. They are
 * read from XML and cached, and re-applied whenever SetTexture rebuilds the grid. MotionGravity
 * and MotionAccel set a displacement and an animation target per soft vertex. CalcMotion, run each
 * frame from Update, interpolates toward the target and flips and shrinks it on every swing until
 * it falls below animate_stop_range. Only vertices listed in _indexs_soft_vertex are moved, so
 * that list must be rebuilt after softness changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

using Zenbenia.Unity.Dic;
using Zenbenia.Unity.IO;
using Zenbenia.Xml;

namespace Zenbenia.Unity.Cake
{
	/// <summary>
	/// Class GCake.
	/// Started at Fri Nov 17 23:45:35 JST 2017
	/// </summary>
	public class GCake : GMesh2DGrid
	{
		/// <summary>
		/// Init copies these statics into the instance flags; the factories shown here do not call
		/// Init.
		/// </summary>
		static public bool config_default_isUseMotion = true;
		static public bool config_default_isUseTouchMotionGravity = true;
		static public bool config_default_isUseTouchMotionAccel = true;

		private const string NAME_OBJECT = "cake_object";
		public const string EVENT_MOTION_GRAVITY = "OnMotionGravity";
		public const string EVENT_MOTION_ACC = "OnMotionAcc";

		public const float MAX_SOFT = 1f;
		public const float MIN_SOFT = 0f;

		/// <summary>
		/// Brushes last parsed from XML, kept so SetTexture can re-paint them after InitPolygon
		/// zeroes every per-vertex array.
		/// </summary>
		private List<GCakeBrush> _brush = new List<GCakeBrush>();
		/// <summary>
		/// The _indices_* arrays are parallel per-vertex tables indexed by vertex index and sized
		/// _count_vertex in InitPolygon.
		/// </summary>
		protected float[] _indices_soft = null;
		protected float[] _indices_elastic = null;
		protected float[] _indices_resist = null;
		protected float[] _indices_rate_h = null;
		protected float[] _indices_rate_v = null;
		protected float[] _indices_animate_count_max = null;
		/// <summary>
		/// Animation progress per vertex: it starts equal to the max and advances by the vertex's
		/// elastic value each frame; a max of 0 marks the vertex as idle.
		/// </summary>
		protected float[] _indices_animate_count_current = null;

		/// <summary>
		/// Per-vertex swing endpoints: CalcMotion interpolates the displacement from the previous
		/// position toward the move target.
		/// </summary>
		protected Vector2[] _vertices_ani_move_target = null;
		protected Vector2[] _vertices_ani_prev_position = null;

		/// <summary>
		/// Indices of the vertices whose softness is non-zero, rebuilt by RefreshSoftVertexIndexs;
		/// every motion loop walks only this list.
		/// </summary>
		protected int[] _indexs_soft_vertex = null;
		protected int _count_soft_vertex = 0;

		//計算用
		public float basePowerGravity = 200f;
		/// <summary>
		/// Scales MotionAccel displacement, as basePowerAcc * gravity * soft.
		/// </summary>
		public float basePowerAcc = 50f;
		/// <summary>
		/// Animation length is baseAnimateCount*(1-elastic), at least 1; for example 15 with
		/// elastic 0.5 gives 7.5, and advancing 0.5 per frame makes each swing last 15 frames.
		/// </summary>
		public int baseAnimateCount = 15;
		/// <summary>
		/// A swing ends when both target components fall below this, and the vertex then snaps to
		/// rest.
		/// </summary>
		public float animate_stop_range = 0.01f;

		// use this to skip performance
		public bool isUseMotion = true;
		public bool isUseTouchMotionGravity = true;
		public bool isUseTouchMotionAccel = true;

		/// <summary>
		/// Touch gravity radius and full-strength press radius, passed to MotionGravity by
		/// OnClickForMotion.
		/// </summary>
		public float act_touchSizeMotionGravity = 150f;
		public float act_touchSizeMotionPress = 50f;
		public float act_touchGravityMotionGravityMax = 1f;
		public float act_touchGravityMotionGravityMin = 0f;
		public float act_touchGravityMotionAccel = 1f;
		public float act_accMetorPower = 50f;


		public bool isEnabledTouch = true;
		public bool isEnabledAcc = true;

		private int _count_prevent_acc_event;

		// 端末が処理中になったらキャンセルが起こるので
		// 取り急ぎキャッシュする
		private List<GCakeMotionAccel> _reserved_motions_acc;
		/// <summary>
		/// Gravity motions waiting on a frame delay; OnEnterFrame counts them down and fires them.
		/// </summary>
		private List<GCakeMotionGravity> _reserverd_motions_gravity = new List<GCakeMotionGravity>();

		/// <summary>
		/// The touch area is this multiple of the texture width and height, set up in SetTexture.
		/// </summary>
		public float sizeTouchArea = 2f;


		public GCake() : base()
		{
		}

		/// <summary>
		/// Creates the GameObject and component, sets the grid cell size, and then loads the
		/// texture through the loader; the name falls back to NAME_OBJECT.
		/// </summary>
		static public GCake NewWithLoader( int iGridW, int iGridH, GLoaderTexture gtx, String name = null, int i_pixels_to_unit = 1, bool pointFilter = false )
		{
			if( name == null ) name = NAME_OBJECT;
			GameObject go = new GameObject(name);
			GCake c = go.AddComponent<GCake>();
			c.InitGrid(iGridW, iGridH);
			c.InitWithLoader( gtx, i_pixels_to_unit, pointFilter );
			return c;
		}

		/// <summary>
		/// Hides the base Dispose and then drops the per-vertex arrays and motion queues;
		/// ReserveMotion* calls after disposal are ignored through isDisposed.
		/// </summary>
		public new void Dispose()
		{
			base.Dispose(null);
			_indices_soft = null;
			_indices_elastic = null;
			_indices_resist = null;
			_indices_animate_count_max = null;
			_indices_animate_count_current = null;
			_vertices_ani_move_target = null;
			_vertices_ani_prev_position = null;
			_indexs_soft_vertex = null;
			_count_soft_vertex = 0;
			_reserved_motions_acc = null;
			_reserverd_motions_gravity = null;
		}

		/// <summary>
		/// Resets the motion flags to the static config defaults.
		/// </summary>
		public virtual void Init()
		{
			isUseMotion = config_default_isUseMotion;
			isUseTouchMotionGravity = config_default_isUseTouchMotionGravity;
			isUseTouchMotionAccel = config_default_isUseTouchMotionAccel;
		}


		static public GCake NewWith( int iGridW, int iGridH )
		{
			GCake m = new GameObject( NAME_OBJECT ).AddComponent<GCake>();
			m.InitGrid(iGridW, iGridH);
			return m;
		}

		public override void InitGrid( int iGridW, int iGridH )
		{
			base.InitGrid(iGridW, iGridH);
			isEnabledTouch = true;
			isEnabledAcc = true;
		}

		/// <summary>
		/// A null texture stops after the base call, so the grid is not rebuilt. Otherwise
		/// InitPolygon must run before the brushes are re-applied, because it resets all softness
		/// to zero.
		/// </summary>
		public override void SetTexture( Texture2D tx )
		{
			base.SetTexture(tx);
			if( tx == null ) return;
			InitPolygon();
			ApplySoftBrushFromCache();
			if( isEnabledTouch )
			{
				areaGTouch = new GScreenArea( width*sizeTouchArea, height*sizeTouchArea );
			}
		}

		/// <summary>
		/// Sizes every per-vertex array to the vertex count the base just computed and zeroes them,
		/// leaving an empty soft-vertex list so no vertex moves until a brush or SetSoft runs.
		/// </summary>
		public override void InitPolygon()
		{
			base.InitPolygon();
			_vertices_ani_move_target = new Vector2[_count_vertex];
			_vertices_ani_prev_position = new Vector2[_count_vertex];
			int i;
			for( i=0; i<_count_vertex; i++ )
			{
				_vertices_ani_move_target[i].Set( 0, 0 );
				_vertices_ani_prev_position[i].Set( 0, 0 );
			}

			_indices_soft = new float[_count_vertex];
			_indices_elastic = new float[_count_vertex];
			_indices_resist = new float[_count_vertex];
			_indices_rate_h = new float[_count_vertex];
			_indices_rate_v = new float[_count_vertex];
			_indices_animate_count_max = new float[_count_vertex];
			_indices_animate_count_current = new float[_count_vertex];

			for( i=0; i<_count_vertex; i++ )
			{
				_indices_soft[i] = 0;
				_indices_elastic[i] = 0;
				_indices_resist[i] = 0;
				_indices_animate_count_max[i] = 0;
				_indices_animate_count_current[i] = 0;
			}
			_indexs_soft_vertex = new int[0];
			_count_soft_vertex = 0;
		}

		/// <summary>
		/// Starts a fresh swing: the current displacement becomes the start, and the counter is set
		/// to its max so CalcMotion's first rate is 1. An out-of-range index is only logged.
		/// </summary>
		protected void SetVertexMoveTarget( int vertexIndex, float fx, float fy, float iAnimCount )
		{
			try
			{
				_vertices_ani_prev_position[vertexIndex].Set( _vertices_move[vertexIndex].x, _vertices_move[vertexIndex].y );
				_vertices_ani_move_target[vertexIndex].Set(fx, fy);
				_indices_animate_count_current[vertexIndex] = iAnimCount;
				_indices_animate_count_max[vertexIndex] = iAnimCount;
			}catch( Exception ex )
			{
				UnityEngine.Debug.Log( ex.Message );
			}
		}
		public void SetSoft( int idx, float strength, float elastic, float resist, float rate_h, float rate_v )
		{
			SetSoft( idx, strength, elastic, resist, true, rate_h, rate_v );
		}

		/// <summary>
		/// Resist is clamped to 0..1 but strength is stored as given. Pass bRefreshCache false when
		/// setting many vertices, and then call RefreshSoftVertexIndexs once.
		/// </summary>
		public void SetSoft( int idx, float strength, float elastic, float resist, bool bRefreshCache, float rate_h, float rate_v )
		{
			try
			{
				if( resist>1f ) resist = 1f;
				if( resist<MIN_SOFT ) resist = 0f;
				_indices_soft[idx] = strength;
				_indices_elastic[idx] = elastic;
				_indices_resist[idx] = resist;
				_indices_rate_h[idx] = rate_h;
				_indices_rate_v[idx] = rate_v;
			}catch( Exception ex )
			{
				UnityEngine.Debug.LogWarning( ex.Message );
			}
			if( bRefreshCache ) RefreshSoftVertexIndexs();
		}


		/// <summary>
		/// Two passes: the first counts the non-zero softness values, and the second fills an
		/// exactly sized index array in ascending vertex order.
		/// </summary>
		protected void RefreshSoftVertexIndexs()
		{
			if( _indices_soft == null ) return;
			_count_soft_vertex = 0;
			int i;
			for( i=0; i<_count_vertex; i++ )
			{
				if( _indices_soft[i] != 0 ) _count_soft_vertex++;
			}
			_indexs_soft_vertex = new int[_count_soft_vertex];
			int c = 0;
			for( i=0; i<_count_vertex; i++ )
			{
				if( _indices_soft[i] != 0 )
				{
					_indexs_soft_vertex[c] = i;
					c++;
				}
			}
		}

		/// <summary>
		/// Each getter returns 0 for an index outside 0.._count_vertex-1 instead of throwing.
		/// </summary>
		protected float GetVertexSoft(int idx)
		{
			if( idx<0 || idx>= _count_vertex ) return 0;
			return _indices_soft[idx];
		}
		protected float GetVertexElastic(int idx)
		{
			if( idx<0 || idx>= _count_vertex ) return 0;
			return _indices_elastic[idx];
		}
		protected float GetVertexResist(int idx)
		{
			if( idx<0 || idx>= _count_vertex ) return 0;
			return _indices_resist[idx];
		}
		protected float GetVertexRateH(int idx)
		{
			if( idx<0 || idx>= _count_vertex ) return 0;
			return _indices_rate_h[idx];
		}
		protected float GetVertexRateV(int idx)
		{
			if( idx<0 || idx>= _count_vertex ) return 0;
			return _indices_rate_v[idx];
		}

		/// <summary>
		/// Replaces the brush cache; if no texture is set yet, SetTexture applies the brushes
		/// later.
		/// </summary>
		public void ExcuteSoftBrush( System.Xml.XmlNode nd, String s_node_name, bool bIsPivotLeftTop=true )
		{
			_brush = GCakeBrush.ParseListFromXml( nd, s_node_name, bIsPivotLeftTop );
			if( hasTextureSet ) ApplySoftBrushFromCache();
		}

		public void ApplySoftBrushFromCache()
		{
			if( _brush == null ) return;
			foreach( GCakeBrush brush in _brush )
			{
				ExcuteSoftBrush( brush );
			}
		}

		public void ExcuteSoftBrush( GCakeBrush brush )
		{
			float fx = brush.x;
			float fy = brush.y;
			// Converts a y measured from the top edge into the grid's y, where vertex row 0 lies
			// at y=0.
			if( brush.isPivotLeftTop ) fy = height-fy;
			ExcuteSoftBrush( brush.isAdd, fx, fy, brush.radius, brush.strength, brush.elastic, brush.resist, brush.rate_h, brush.rate_v );
		}

		/// <summary>
		/// Linear falloff inside the radius: with radius 100, strength 0.8 and a vertex 25 away, f
		/// = 0.8*(1-0.25) = 0.6. With add, the existing softness is added and the sum is capped at
		/// MAX_SOFT. Elastic, resist and rates are overwritten, not blended.
		/// </summary>
		public void ExcuteSoftBrush( bool bAddStrength, float x, float y, float radius, float strengthMax0to1, float elastic, float resist, float rate_h, float rate_v )
		{
			int i;
			for( i=0; i<_count_vertex; i++ )
			{
				float fx = GetVertexOriginalX(i);
				float fy = GetVertexOriginalY(i);
				float dist = GVector2.Distance( fx, fy, x, y );
				if( dist <= radius )
				{
					float f = strengthMax0to1 * ( 1 - dist/radius );
					if( bAddStrength ) f += GetVertexSoft(i);
					if( f > MAX_SOFT ) f = MAX_SOFT;
					SetSoft( i, f, elastic, resist, false,   rate_h, rate_v );
				}
			}
			RefreshSoftVertexIndexs();
		}
		

		/// <summary>
		/// Disturbs the soft vertices within radius_gravity of (x,y), at full strength inside
		/// radius_press and fading linearly to gravityMin at the outer radius.
		/// </summary>
		public void MotionGravity( float x, float y,
								float radius_gravity, float radius_press,
								float gravityMax, float gravityMin,
								bool bPush
								)
		{
			if( !isUseMotion ) return;
			float diff_gravity = gravityMax - gravityMin;
			float diff_radius = radius_gravity - radius_press;
			int vertexIndex = 0;
			float fx;
			float fy;
			float radian = 0;
			float len = 0;
			float rate_gravity;
			float soft;
			float elastic;
			float rate_h;
			float rate_v;
			float dx = 0;
			float dy = 0;
			float dist = 0;
			
			for( int i=0; i<_count_soft_vertex; i++ )
			{
				vertexIndex = _indexs_soft_vertex[i];
				fx = GetVertexOriginalX(vertexIndex);
				fy = GetVertexOriginalY(vertexIndex);
				dist = GVector2.Distance( fx, fy, x, y );
				if( dist > radius_gravity ) continue;
				soft = GetVertexSoft(vertexIndex);
				elastic = GetVertexElastic(vertexIndex);
				rate_h = GetVertexRateH(vertexIndex);
				rate_v = GetVertexRateV(vertexIndex);
				radian = GVector2.GetRaidan( x,y, fx,fy );
				if( dist <= radius_press )
				{
					rate_gravity = 1f;
				}else
				{
					// With gravity radius 150, press radius 50 and a vertex at 100: rate = 1 -
					// 50/100 = 0.5.
					rate_gravity = 1f - ( dist-radius_press ) / diff_radius ;
				}

				// With soft 0.5, basePowerGravity 200, min 0 and max 1: len = 0.5*200*0.5 = 50.
				// Capping at dist keeps the vertex from crossing the touch point.
				len = soft * basePowerGravity * (gravityMin + diff_gravity*rate_gravity) ;
				if( len>dist ) len = dist;

				dx = GVector2.GetXByRadian( radian, len );
				// The angle points from the touch point to the vertex, so push negates it and
				// moves vertices toward the touch point.
				dx = dx * (bPush ? -1 : 1) * rate_h;

				dy = GVector2.GetYByRadian( radian, len );
				dy = dy * (bPush ? -1 : 1) * rate_v;

				float animateCount = baseAnimateCount*(1-elastic);
				if( animateCount < 1 ) animateCount = 1;

				// The displacement replaces any earlier one rather than adding to it, and it also
				// becomes the start and target of the new swing.
				SetVertexMove(vertexIndex, dx, dy );
				SetVertexMoveTarget( vertexIndex, dx, dy, animateCount );
			}
		}
		
		/// <summary>
		/// Shifts every soft vertex in the direction of (x,y) from the origin, by
		/// basePowerAcc*gravity*soft, scaled per axis by the rates.
		/// </summary>
		public void MotionAccel( float x, float y, float gravity )
		{
			if( !isUseMotion ) return;
			int vertexIndex = 0;
			float radian = GVector2.GetRaidan( 0,0, x,y );
			float soft;
			float elastic;
			float rate_h;
			float rate_v;

			for( int i=0; i<_count_soft_vertex; i++ )
			{
				vertexIndex = _indexs_soft_vertex[i];
				soft = GetVertexSoft(vertexIndex);
				elastic = GetVertexElastic(vertexIndex);
				rate_h = GetVertexRateH(vertexIndex);
				rate_v = GetVertexRateV(vertexIndex);

				float len = basePowerAcc * gravity *soft ;
				float dx = GVector2.GetXByRadian( radian, len ) * rate_h;
				float dy = GVector2.GetYByRadian( radian, len ) * rate_v;

				float animateCount = baseAnimateCount*(1-elastic);
				if( animateCount < 1 ) animateCount = 1;

				SetVertexMove(vertexIndex, dx, dy );
				SetVertexMoveTarget( vertexIndex, dx, dy, animateCount );
			}
		}

		/// <summary>
		/// Runs one animation step per active soft vertex. On the first frame the rate is 1, so the
		/// displacement equals the target. After that the counter wraps and each swing reverses and
		/// shrinks the target by elastic*(1-resist).
		/// </summary>
		protected void CalcMotion()
		{
			for( int i=0; i<_count_soft_vertex; i++ )
			{
				int vertexIndex = _indexs_soft_vertex[i];
				float animateCount = _indices_animate_count_current[vertexIndex];
				float animateCountMax = _indices_animate_count_max[vertexIndex];
				if( animateCountMax <= 0 ) continue;
				float elastic = GetVertexElastic( vertexIndex );

				float fromX = _vertices_ani_prev_position[vertexIndex].x;
				float fromY = _vertices_ani_prev_position[vertexIndex].y;
				float toX = _vertices_ani_move_target[vertexIndex].x;
				float toY = _vertices_ani_move_target[vertexIndex].y;
				float rate = animateCount / animateCountMax;
				float nx = fromX + (toX - fromX) * rate ;
				float ny = fromY + (toY - fromY) * rate ;
				SetVertexMove( vertexIndex, nx, ny );
				// With elastic 0 the counter never advances within a swing, but the first frame
				// already wraps it and the next target is 0, so the vertex stops at once.
				animateCount += elastic;
				if( animateCount >= animateCountMax )
				{
					animateCount -= animateCountMax;
					_vertices_ani_prev_position[vertexIndex].Set(toX, toY);
					float resist = GetVertexResist( vertexIndex );

					// Example: target 10, elastic 0.5, resist 0 gives -5, then 2.5, and so on
					// until both axes drop below animate_stop_range.
					toX = toX*elastic*-1*(1-resist);
					toY = toY*elastic*-1*(1-resist);
					if( Math.Abs(toX)<animate_stop_range && Math.Abs(toY)<animate_stop_range )
					{
						SetVertexMove( vertexIndex, 0,0 );
						_indices_animate_count_current[vertexIndex] = 0;
						_indices_animate_count_max[vertexIndex] = 0;
						_vertices_ani_prev_position[vertexIndex].Set(0, 0);
						_vertices_ani_move_target[vertexIndex].Set(0, 0);
					}else
					{
						_vertices_ani_move_target[vertexIndex].Set(toX, toY);
					}
				}

				_indices_animate_count_current[vertexIndex] = animateCount;
			}
		}

		/// <summary>
		/// The queue is created lazily, and entries are ignored once the object is disposed.
		/// </summary>
		public void ReserveMotionAccel( GCakeMotionAccel m )
		{
			if( isDisposed ) return;
			if( _reserved_motions_acc == null ) _reserved_motions_acc = new List<GCakeMotionAccel>();
			_reserved_motions_acc.Add(m);
		}

		public void ReserveMotionGravity( GCakeMotionGravity m )
		{
			if( isDisposed ) return;
			if( _reserverd_motions_gravity == null ) _reserverd_motions_gravity = new List<GCakeMotionGravity>();
			_reserverd_motions_gravity.Add(m);
		}

		/// <summary>
		/// The base Update pushes the displacements to the mesh before OnEnterFrame recomputes
		/// them, so a change shows on the next frame.
		/// </summary>
		override public void Update()
		{
			base.Update();
			OnEnterFrame();
		}

		public void OnEnterFrame()
		{
			if( isDisposed )
			{
				return;
			}
			if( _count_prevent_acc_event >= 0 ) _count_prevent_acc_event--;

			CalcMotion();

			if( _reserved_motions_acc != null )
			{
				// After RemoveAt, i and c are decremented so the element that shifted into slot i
				// is not skipped. Null entries stay in the list.
				for( int i=0, c=_reserved_motions_acc.Count; i<c; i++ )
				{
					GCakeMotionAccel m = _reserved_motions_acc[i];
					if( m == null ) continue;
					// The delay is decremented before the test, so a delay of 1, 0 or less fires
					// on the next frame.
					m.count_delay--;
					if( m.count_delay <= 0 )
					{
						_reserved_motions_acc.RemoveAt(i);
						MotionAccel(m.x, m.y, m.gravity);
						c--;
						i--;
					}
				}
			}

			if( _reserverd_motions_gravity != null )
			{
				for( int i=0, c=_reserverd_motions_gravity.Count; i<c; i++ )
				{
					GCakeMotionGravity m = _reserverd_motions_gravity[i];
					if( m == null ) continue;
					m.count_delay--;
					if( m.count_delay <= 0 )
					{
						_reserverd_motions_gravity.RemoveAt(i);
						MotionGravity(m.x, m.y, m.radius_gravity, m.radius_press, m.gravityMax, m.gravityMin, m.isPush);
						c--;
						i--;
					}
				}
			}
		}

		/// <summary>
		/// False until a texture is set or after disposal; otherwise it tests the point against
		/// 0..width and 0..height after shifting it by the mesh object's position.
		/// </summary>
		public bool CheckInBound( float f_x, float f_y )
		{
			if( !hasTextureSet || isDisposed ) return false;
			Vector2 p = GetPointOfCake( f_x, f_y );
			return ( p.x >= 0 && p.x < this.width && p.y >= 0 && p.y < this.height );
		}

		public Vector2 GetPointOfCake( float f_x_local, float f_y_local )
		{
			if( mesh_object == null ) return Vector2.zero;
			return new Vector2( f_x_local - GUnity.x(mesh_object), f_y_local - GUnity.y(mesh_object) );
		}

		public override void OnGTouchDown( Vector2 pos )
		{
			base.OnGTouchDown(pos);
			OnClickForMotion( pos.x, pos.y );
		}

		/// <summary>
		/// A touch inside the cake pushes nearby vertices with gravity motion. A touch outside it
		/// shakes the whole cake with accel motion, directed from the cake centre toward the touch.
		/// </summary>
		public void OnClickForMotion( float f_x, float f_y )
		{
			if( !isUseTouchMotionGravity && !isUseTouchMotionAccel ) return;
			bool isInbound = CheckInBound(f_x,f_y);
			Vector2 p = GetPointOfCake( f_x, f_y );
			if( isUseTouchMotionGravity && isInbound )
			{
				MotionGravity( p.x, p.y, act_touchSizeMotionGravity, act_touchSizeMotionPress, act_touchGravityMotionGravityMax, act_touchGravityMotionGravityMin, true );
				dispatchEvent( EVENT_MOTION_GRAVITY );
			}
			if( isUseTouchMotionAccel )
			{
				if( !isInbound )
				{
					// The direction comes from the touch's offset from the centre; only its angle
					// matters to MotionAccel.
					float from_x = p.x - width/2;
					float from_y = p.y - height/2;
					MotionAccel(from_x, from_y, act_touchGravityMotionAccel );
					dispatchEvent( EVENT_MOTION_ACC );
				}
			}

		}
	}
}
