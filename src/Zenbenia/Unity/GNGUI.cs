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
			UIWidget w = go.GetComponent<UIWidget>();
			if( w != null ) w.alpha = a;
			UIPanel p = go.GetComponent<UIPanel>();
			if( p != null ) p.alpha = a;
			GMonoBehaviour m = go.GetComponent<GMonoBehaviour>();
			if( m != null ) m.SetAlpha( a, false );
		}

		/// <summary>
		/// Raises the NGUI depth of c's panel (else widget) just above the highest depth found
		/// among its siblings and their children. With bWithChildren the panels and widgets under
		/// c move up by the same amount, so their order among themselves is kept.
		/// </summary>
		public static void BringForward( Component c, bool bWithChildren )
		{
			if( c == null ) return;
			Transform t = c.transform;
			Transform parent = t.parent;
			if( parent == null ) return;

			bool hasOwn;
			int own = GetDepth( c.gameObject, out hasOwn );
			if( !hasOwn ) return;

			bool hasOther = false;
			int max = int.MinValue;
			for( int i = 0, imax = parent.childCount; i < imax; i++ )
			{
				Transform s = parent.GetChild( i );
				if( s == t ) continue;
				bool has;
				int d = GetMaxDepthInChildren( s, out has );
				if( has && d > max )
				{
					max = d;
					hasOther = true;
				}
			}
			if( !hasOther || own > max ) return;

			int shift = max + 1 - own;
			if( bWithChildren )
			{
				foreach( UIPanel p in t.GetComponentsInChildren<UIPanel>() ) p.depth += shift;
				foreach( UIWidget w in t.GetComponentsInChildren<UIWidget>() ) w.depth += shift;
			}
			else
			{
				UIPanel p = c.GetComponent<UIPanel>();
				if( p != null )
				{
					p.depth += shift;
				}
				else
				{
					c.GetComponent<UIWidget>().depth += shift;
				}
			}
		}

		// A panel's depth orders it among panels; an object without a panel is ordered by its
		// widget.
		private static int GetDepth( GameObject go, out bool has )
		{
			UIPanel p = go.GetComponent<UIPanel>();
			if( p != null )
			{
				has = true;
				return p.depth;
			}
			UIWidget w = go.GetComponent<UIWidget>();
			has = w != null;
			return has ? w.depth : 0;
		}

		private static int GetMaxDepthInChildren( Transform t, out bool has )
		{
			has = false;
			int max = int.MinValue;
			foreach( UIPanel p in t.GetComponentsInChildren<UIPanel>() )
			{
				if( p.depth > max ) max = p.depth;
				has = true;
			}
			foreach( UIWidget w in t.GetComponentsInChildren<UIWidget>() )
			{
				if( w.depth > max ) max = w.depth;
				has = true;
			}
			return max;
		}
	}
}
