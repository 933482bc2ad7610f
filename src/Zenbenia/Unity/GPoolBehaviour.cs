/*
 * Pools MonoBehaviour components on top of GPool. Each added item is deactivated, and clearing
 * destroys either its whole GameObject or only the component, as isDestoryWithGameObject chooses.
 */
using UnityEngine;

namespace Zenbenia.Unity
{
	public class GPoolBehaviour<T> : Zenbenia.Util.GPool<T> where T:MonoBehaviour
	{
		public bool isDestoryWithGameObject = true;

		//================================
		public GPoolBehaviour () :base()
		{

		}

		//================================
		protected override void OnAdd (T o){
			base.OnAdd (o);
			GUnity.SetActive (o, false);
		}
		public override T Get ()
		{
			return base.Get ();
		}

		protected override void OnClear (T t){
			if (isDestoryWithGameObject) {
				MonoBehaviour.Destroy (t.gameObject);
			} else {
				MonoBehaviour.Destroy (t);
			}
		}
	}
}
