using UnityEngine;

namespace Zenbenia.Unity
{
	/// <summary>
	/// A hit rectangle in its owner's local space: width x height centred on the owner's origin,
	/// shifted by the offsets, y up. Edges count as inside.
	/// </summary>
	public class GScreenArea
	{
		private float _width;
		private float _height;
		private float _offsetX;
		private float _offsetY;

		public GScreenArea( float width, float height, float offsetX = 0, float offsetY = 0 )
		{
			_width = width;
			_height = height;
			_offsetX = offsetX;
			_offsetY = offsetY;
		}

		public bool Contains( Vector2 localPos )
		{
			return System.Math.Abs( localPos.x - _offsetX ) <= _width / 2f
				&& System.Math.Abs( localPos.y - _offsetY ) <= _height / 2f;
		}
	}
}
