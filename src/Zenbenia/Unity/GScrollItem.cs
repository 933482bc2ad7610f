/*
 * Base class for a scroll line. The first OnViewArea call runs SetContents once, later calls do
 * nothing, and SetPos moves the item.
 */
using UnityEngine;

namespace Zenbenia.Unity
{
	public abstract class GScrollItem : GMonoBehaviour, IGScrollItem
	{
		protected bool _hasView;

		public abstract void SetContents();

		public void OnViewArea(){
			if (_hasView) {
				return;
			}
			_hasView = true;

			SetContents ();
		}

		public void OnViewAreaOut(){
		}

		public virtual void SetPos(float x, float y){
			GUnity.SetXY (this, x, y);
		}
	}
}
