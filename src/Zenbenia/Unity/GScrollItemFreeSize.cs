/*
 * Scroll line with its own length. GScrollView places these after the fixed-size cells and
 * advances by each one's size instead of a cell size. SetPos adds paddingX and paddingY to the
 * given position.
 */
using UnityEngine;

namespace Zenbenia.Unity
{
	public class GScrollItemFreeSize : GMonoBehaviour, IGScrollItem
	{
		public float size = 0;
		public float paddingX = 0;
		public float paddingY = 0;

		protected GScrollItemFreeSize () : base ()
		{

		}

		public static GScrollItemFreeSize New (GameObject go, float line_size, float paddingX, float paddingY)
		{
			GScrollItemFreeSize o = go.AddComponent<GScrollItemFreeSize> ();
			o.size = line_size;
			o.paddingX = paddingX;
			o.paddingY = paddingY;
			return o;
		}

		public virtual void OnViewArea(){
		}

		public void OnViewAreaOut(){
		}

		public void SetPos(float x, float y){
			SetXY (x + paddingX, y + paddingY);
		}

	}
}
