using System.Collections;
using UnityEngine;
using Zenbenia.Unity;
using Zenbenia.Unity.IO;

namespace CA.App
{
	/// <summary>
	/// Images of the downloaded data folder (CAPath.data_path); paths are relative to it. A file
	/// that is missing or cannot be read gives a blank 2x2 texture, the placeholder of missing art.
	/// </summary>
	public class CAResource : GMonoBehaviour
	{
		/// <summary>
		/// Loads the image without blocking and puts it on the widget when it is read (a later
		/// frame); then calls cb with the texture.
		/// </summary>
		public void SetTexture( UITexture target, string path, System.Action<Texture2D> cb = null )
		{
			GLoaderTexture loader = new GLoaderTexture( CAPath.data_path + path );
			loader.Load();
			StartCoroutine( CoroutineSetTexture( target, loader, cb ) );
		}

		IEnumerator CoroutineSetTexture( UITexture target, GLoaderTexture loader, System.Action<Texture2D> cb )
		{
			while ( !loader.isComplete )
			{
				yield return null;
			}
			Texture2D tex = loader.texture;
			// The widget may have gone with its window meanwhile.
			if ( target != null )
			{
				target.mainTexture = tex;
			}
			if ( cb != null )
			{
				cb( tex );
			}
		}
	}
}
