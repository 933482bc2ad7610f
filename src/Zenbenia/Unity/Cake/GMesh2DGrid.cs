/*
 * Builds a flat mesh from a texture-sized grid of cells, at most _w_grid by _h_grid each. It keeps
 * rest positions, per-vertex displacement offsets, triangle indices and UVs. InitPolygon lays out
 * the grid once the base width and height are known. Every Update, RefreshPolygon writes rest plus
 * offset into the Unity mesh, so callers only change offsets through SetVertexMove.
 */
using System;
using UnityEngine;

using Zenbenia.Unity.IO;

namespace Zenbenia.Unity.Cake
{
	/// <summary>
	/// Class GMesh2DGrid.
	/// Started at Fri Nov 17 23:32:04 JST 2017
	/// </summary>
	public class GMesh2DGrid : GMesh2D
	{
		protected int _w_grid;
		protected int _h_grid;
		protected int _col_grid;
		protected int _row_grid;
		protected int _col_vertex;
		protected int _row_vertex;
		protected Vector2[] _vertices_original;
		protected int[] _indices;
		protected Vector2[] _uv;
		//Length
		protected int _count_vertex;
		protected int _count_index;

		// update in every update cycle
		protected Vector3[] _vertices;
		protected Vector2[] _vertices_move;

		protected GMesh2DGrid() : base()
		{
		}



		public int count_vertex
		{
			get
			{
				return _count_vertex;
			}
		}

		public int col_vertex
		{
			get
			{
				return _col_vertex;
			}
		}
		
		public int row_vertex
		{
			get
			{
				return _row_vertex;
			}
		}

		public override void Dispose( EventManager evtm=null )
		{
			base.Dispose(evtm);

			_vertices = null;
			_vertices_original = null;
			_vertices_move = null;
			_indices = null;
		}


		static public GMesh2DGrid New( int iGridW, int iGridH )
		{
			GMesh2DGrid m = new GameObject().AddComponent<GMesh2DGrid>();
			m.InitGrid(iGridW, iGridH);
			return m;
		}

		public virtual void InitGrid( int iGridW, int iGridH )
		{
			SetGridSize( iGridW, iGridH );
		}

		public void SetGridSize( int iGridW, int iGridH )
		{
			_w_grid = iGridW;
			_h_grid = iGridH;
			if( _w_grid < 1 ) _w_grid = 1;
			if( _h_grid < 1 ) _h_grid = 1;
		}


		/// <summary>
		/// Each Get* accessor logs an out-of-range index or a missing array and returns 0.
		/// </summary>
		protected float GetVertexOriginalX( int vertexIndex )
		{
			try
			{
				return _vertices_original[vertexIndex].x;
			}catch( Exception ex )
			{
				UnityEngine.Debug.Log( ex.Message );
			}
			return 0;
		}
		protected float GetVertexOriginalY( int vertexIndex )
		{
			try
			{
				return _vertices_original[vertexIndex].y;
			}catch( Exception ex )
			{
				UnityEngine.Debug.Log( ex.Message );
			}
			return 0;
		}
		protected float GetVertexMoveX( int vertexIndex )
		{
			try
			{
				return _vertices_move[vertexIndex].x;
			}catch( Exception ex )
			{
				UnityEngine.Debug.Log( ex.Message );
			}
			return 0;
		}
		protected float GetVertexMoveY( int vertexIndex )
		{
			try
			{
				return _vertices_move[vertexIndex].y;
			}catch( Exception ex )
			{
				UnityEngine.Debug.Log( ex.Message );
			}
			return 0;
		}


		public virtual void InitPolygon()
		{
			// Rounds up: width 100 with cells 30 gives 3 remainder 10, so 4 columns and 5 vertex
			// columns. Vertex x 120 is clamped to 100, so the last cell is narrower.
			_col_grid = width / _w_grid;
			if( width % _w_grid > 0 ) _col_grid++;
			_row_grid = height / _h_grid;
			if( height % _h_grid > 0 ) _row_grid++;

			_col_vertex = _col_grid + 1;
			_row_vertex = _row_grid + 1;

			_count_vertex = _col_vertex * _row_vertex;
			_vertices = new Vector3[_count_vertex];
			_vertices_original = new Vector2[_count_vertex];
			_vertices_move = new Vector2[_count_vertex];

			_count_index = _col_grid * _row_grid * 3 * 2;
			_indices = new int[_count_index];


			int col = _col_grid;
			int row = _row_grid;
			_vertices = new Vector3[(col+1)*(row+1)];
			_uv = new Vector2[_vertices.Length];
			int vertexCounter = 0;
			for( int j=0; j<=row; j++ )
			{
				for( int i=0; i<=col; i++ )
				{
					float px = i * _w_grid;
					float py = j * _h_grid;
					if( px > width ) px = width;
					if(py > height ) py = height;

					// Vertices are stored row by row, so vertex (i,j) has index j*(col+1)+i.
					_vertices[vertexCounter] = new Vector2( px, py );
					_vertices_original[vertexCounter] = new Vector2( px, py );
					_vertices_move[vertexCounter] = new Vector2( 0, 0 );
					_uv[vertexCounter] = new Vector2( px/width, py/height  );
					vertexCounter++;
				}
			}
			int index = 0;
			int vertex = 0;
			for (int y = 0; y < row; y++)
			{
				for (int x = 0; x < col; x++)
				{
					// Each cell gives the triangles (v, v+col+1, v+1) and (v+1, v+col+1, v+col+2).
					_indices[index] = vertex;
					_indices[index + 3] = _indices[index + 2] = vertex + 1;
					_indices[index + 4] = _indices[index + 1] = vertex + col + 1;
					_indices[index + 5] = vertex + col + 2;
					index += 6;
					vertex++;
				}
				// This skips the last vertex of each row, since it starts no cell.
				vertex++;
			}
		}

		private void RefreshPolygon()
		{
			if( isDisposed ) return;
			if( _vertices == null ) return;
			if( _vertices_original == null ) return;
			if( _mesh == null ) return;
			// The final position is rest plus offset; the whole mesh is cleared and reassigned
			// each frame.
			for( int i=0, c = _vertices.Length; i<c; i++ )
			{
				float px = _vertices_original[i].x + _vertices_move[i].x;
				float py = _vertices_original[i].y + _vertices_move[i].y;

				_vertices[i].Set(px, py, 0);
			}
			_mesh.Clear();
			_mesh.vertices = _vertices;
			_mesh.triangles = _indices;
			_mesh.uv = _uv;
		}

		/// <summary>
		/// Replaces the offset rather than adding to it; an invalid index is only logged.
		/// </summary>
		public void SetVertexMove( int vertexIndex, float xAdd, float yAdd )
		{
			try
			{
				_vertices_move[vertexIndex].Set(xAdd, yAdd);
			}catch( Exception ex )
			{
				UnityEngine.Debug.Log( ex.Message );
			}
		}

		override public void Update()
		{
			base.Update();
			RefreshPolygon();
		}
	}
}
