/*
 * Placeholder scroll line on a new unnamed GameObject. It reacts to no view events and only moves,
 * so it still fills a cell slot.
 */
using UnityEngine;

namespace Zenbenia.Unity
{
	public class GScrollItemEmpty : GMonoBehaviour, IGScrollItem
	{
		protected GScrollItemEmpty () : base ()
		{

		}

		public static GScrollItemEmpty New ()
		{
			GameObject go = new GameObject ();
			GScrollItemEmpty o = go.AddComponent<GScrollItemEmpty> ();
			return o;
		}

		public void OnViewArea(){
		}

		public void OnViewAreaOut(){
		}

		public virtual void SetPos(float x, float y){
			GUnity.SetXY (this, x, y);
		}
	}
}
