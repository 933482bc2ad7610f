using UnityEngine;

namespace Zenbenia.Unity
{
	/// <summary>
	/// Short forms for NGUI parts. Every method does nothing when given null.
	/// </summary>
	public static class GNGUI
	{
		/// <summary>
		/// Serves both `label.SetText(s)` and `GNGUI.SetText(label, s)`.
		/// </summary>
		public static void SetText( this UILabel lb, string s )
		{
			if( lb == null ) return;
			lb.text = s;
		}

		/// <summary>
		/// Sets the alpha of the object's NGUI widget and panel, and of its GMonoBehaviour (sprite
		/// and mesh objects keep their own alpha).
		/// </summary>
		public static void SetAlpha( GameObject go, float a )
		{
			if( go == null ) return;
			SetAlphaOfUIRect( go, a );
			GMonoBehaviour m = go.GetComponent<GMonoBehaviour>();
			if( m != null ) m.SetAlpha( a, false );
		}

		/// <summary>Sets the alpha of the object's NGUI widget and panel only.</summary>
		internal static void SetAlphaOfUIRect( GameObject go, float a )
		{
			UIWidget w = go.GetComponent<UIWidget>();
			if( w != null ) w.alpha = a;
			UIPanel p = go.GetComponent<UIPanel>();
			if( p != null ) p.alpha = a;
		}

		/// <summary>
		/// Raises every NGUI panel and widget in c and under it by one amount, so the lowest of
		/// them ends above the highest depth among c's siblings and their children; their order
		/// among themselves is kept. The callers always move the children (bWithChildren true).
		/// </summary>
		public static void BringForward( Component c, bool bWithChildren )
		{
			if( c == null ) return;
			Transform t = c.transform;
			Transform parent = t.parent;
			int own, ownMax;
			if( parent == null || !GetDepthRange( t, out own, out ownMax ) ) return;

			int max = int.MinValue;
			for( int i = 0, imax = parent.childCount; i < imax; i++ )
			{
				Transform s = parent.GetChild( i );
				int smin, smax;
				if( s != t && GetDepthRange( s, out smin, out smax ) && smax > max ) max = smax;
			}
			if( max == int.MinValue || own > max ) return;

			int shift = max + 1 - own;
			foreach( UIPanel p in t.GetComponentsInChildren<UIPanel>() ) p.depth += shift;
			foreach( UIWidget w in t.GetComponentsInChildren<UIWidget>() ) w.depth += shift;
		}

		// Lowest and highest depth of the panels and widgets in t and under it; false when none.
		private static bool GetDepthRange( Transform t, out int min, out int max )
		{
			min = int.MaxValue;
			max = int.MinValue;
			foreach( UIPanel p in t.GetComponentsInChildren<UIPanel>() )
			{
				min = System.Math.Min( min, p.depth );
				max = System.Math.Max( max, p.depth );
			}
			foreach( UIWidget w in t.GetComponentsInChildren<UIWidget>() )
			{
				min = System.Math.Min( min, w.depth );
				max = System.Math.Max( max, w.depth );
			}
			return max != int.MinValue;
		}
	}
}
