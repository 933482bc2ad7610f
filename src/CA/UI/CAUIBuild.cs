using UnityEngine;

namespace CA.UI
{
	/// <summary>
	/// The few pieces the game's windows are built from in code: an empty child, a label and a
	/// texture, each placed at a local position under its parent.
	/// </summary>
	public static class CAUIBuild
	{
		public static GameObject Child( string name, Transform parent, float x = 0, float y = 0 )
		{
			GameObject go = new GameObject( name );
			if ( parent != null )
				go.transform.SetParent( parent, false );
			go.transform.localPosition = new Vector3( x, y, 0 );
			return go;
		}

		public static UILabel Label( string name, Transform parent, float x, float y, string text )
		{
			UILabel lb = Child( name, parent, x, y ).AddComponent<UILabel>();
			lb.text = text ?? string.Empty;
			return lb;
		}

		public static UITexture Texture( string name, Transform parent, float x, float y, int width, int height )
		{
			UITexture tx = Child( name, parent, x, y ).AddComponent<UITexture>();
			tx.width = width;
			tx.height = height;
			return tx;
		}

		/// <summary>The UI root of the game, null before CAPlay has woken.</summary>
		public static Transform root
		{
			get { return CAPlay.instance != null ? CAPlay.trans : null; }
		}
	}
}
