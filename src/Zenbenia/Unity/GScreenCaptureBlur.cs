/*
 * Captures the rendered screen, can shrink and blur its pixels on worker threads, and shows the
 * result as a texture on its own GameObject. New creates that object, and Init starts the
 * CaptureScreen coroutine. While ResizeBitmap or BlurBitmap runs on a worker thread, the coroutine
 * polls _isThreading each frame, and the workers hand back their results through _bitmap_org and
 * _bitmap under _locker. OnComplete builds the final texture, attaches it as an NGUI UITexture or
 * as a GTextureObject child, clears the pixel arrays and dispatches EVENT_JOB_END. Dispose
 * destroys the last texture shown.
 */
using Zenbenia.Util;
using System.Collections;
using System.Threading;
using UnityEngine;
using System;

namespace Zenbenia.Unity
{
	public class GScreenCaptureBlur : GMonoBehaviour
	{
		public const string EVENT_JOB_START = "OnJobStart";
		public const string EVENT_JOB_END = "OnJobEnd";

		bool _isThreading;
		protected object _locker = new object ();
		protected bool _isHighQuality;
		protected bool _isNGUI;
		protected float _scaleForResize = 1.0f;
		protected int _blurSize = 1;
		protected int width;
		protected int height;
		protected Color[] _bitmap_org;
		protected Color[] _bitmap;
		Texture2D _tx_last;

		//=======================
		private GScreenCaptureBlur () : base ()
		{
		}

		public static GScreenCaptureBlur New (float pScale, int iBlurSize, bool bHighQuality, bool bNGUI)
		{
			GameObject go = new GameObject ("GScreenCaptureBlur");
			GScreenCaptureBlur o = go.AddComponent<GScreenCaptureBlur> ();
			o.Init (pScale, iBlurSize, bHighQuality, bNGUI);
			return o;
		}

		public bool isNGUI {
			get {
				return _isNGUI;
			}
		}

		public override void Dispose (EventManager evtm = null)
		{
			base.Dispose (evtm);

			ClearMemory ();
			if (_tx_last != null) {
				var tx = _tx_last;
				_tx_last = null;
				UnityEngine.Object.DestroyImmediate (tx, true);
			}

			Resources.UnloadUnusedAssets ();
			GC.Collect ();
		}

		public void Init (float pScale, int iBlurSize, bool bHighQuality, bool bNGUI)
		{
			_scaleForResize = pScale;
			_blurSize = iBlurSize;
			_isHighQuality = bHighQuality;
			_isNGUI = bNGUI;

			StartCoroutine (CaptureScreen ());
		}

		IEnumerator CaptureScreen ()
		{
			// ReadPixels needs the finished frame, so the read waits until the end of the frame.
			yield return new WaitForEndOfFrame ();

			dispatchEvent (EVENT_JOB_START);

			Texture2D tx_org = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
			tx_org.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);

			// With no resize and no blur, the captured texture is shown as it is. _bitmap stays
			// null, so the OnComplete() call after this branch returns at once.
			if (_scaleForResize == 1.0f && _blurSize == 0) {
				tx_org.Apply ();
				OnComplete (tx_org);
			} else {
				// width and height hold the target size, and both workers read them.
				Vector2 vNewSize = GTextureUtil.GetSizeNew (tx_org, _scaleForResize);
				width = (int)vNewSize.x;
				height = (int)vNewSize.y;
				lock (_locker) {
					_bitmap_org = tx_org.GetPixels ();
				}
				if (_scaleForResize != 1.0f) {
					lock (_locker) {
						_isThreading = true;
					}

					// The size is copied on the main thread, so the worker thread never touches
					// the Texture2D.
					int iw = tx_org.width;
					int ih = tx_org.height;
					Thread th_resize = new Thread (() => {
						ResizeBitmap (iw, ih);
					});
					th_resize.Start ();

					// Waits a frame at a time until the worker's finally block clears
					// _isThreading.
					while (_isThreading) {
						yield return null;
					}
				}

				if (_blurSize > 0) {
					lock (_locker) {
						_isThreading = true;
					}

					Thread th_blur = new Thread (BlurBitmap);
					th_blur.Start ();

					while (_isThreading) {
						yield return null;
					}
				} else {
					lock (_locker) {
						_bitmap = _bitmap_org;
					}
				}
				// Only its pixels were used; OnComplete shows a new texture.
				UnityEngine.Object.Destroy (tx_org);
			}

			OnComplete ();
		}

		public virtual void OnComplete ()
		{
			if (_bitmap == null) {
				return;
			}

			Texture2D tx_new = new Texture2D (width, height, TextureFormat.RGBA32, false);
			tx_new.SetPixels (_bitmap);
			tx_new.Apply ();

			OnComplete (tx_new);
		}

		public virtual void OnComplete (Texture2D tx_new)
		{
			// Kept so that Dispose can destroy the texture that was shown.
			_tx_last = tx_new;

			if (isNGUI) {
				UITexture tx = this.AddComponent<UITexture> ();
				tx.mainTexture = tx_new;
				tx.width = tx_new.width;
				tx.height = tx_new.height;
			} else {
				GTextureObject tx = GTextureObject.New (tx_new);
				GUnity.AddChildTo (tx, this);
			}

			ClearMemory ();

			dispatchEvent (EVENT_JOB_END);
		}

		void ClearMemory ()
		{
			lock (_locker) {
				_bitmap = null;
				_bitmap_org = null;
			}
		}

		void ResizeBitmap (int w_org, int h_org)
		{
			Color[] bmp = null;
			try {
				// If this throws, bmp stays null, so _bitmap_org becomes null and the later
				// OnComplete() returns without building a texture. The finally block always ends
				// the coroutine's wait.
				bmp = GTextureUtil.GetResizeData (_bitmap_org, w_org, h_org, GTextureUtil.ImageFilterMode.Nearest, new Vector2 (width, height));
			} catch {
			} finally {
				lock (_locker) {
					_bitmap_org = bmp;
					_isThreading = false;
				}
			}
		}

		void BlurBitmap ()
		{
			Color[] bmp = null;
			try {
				if (_isHighQuality) {
					// The high-quality path packs each Color into an int with ToHex, blurs the
					// ints, then unpacks them back into Colors.
					int c = this._bitmap_org.Length;
					bmp = new Color[c];

					int[] _bitmap_org_int = new int[c];

					for (int i = 0; i < c; i++) {
						_bitmap_org_int [i] = GUnityColor.ToHex (this._bitmap_org [i]);
					}

					_bitmap_org_int = GTextureBlur.GaussianBlur (_bitmap_org_int, width, height, _blurSize);
				
					for (int i = 0; i < c; i++) {
						bmp [i] = GUnityColor.ToColor (_bitmap_org_int [i]);
					}

				} else {
					bmp = GTextureBlur.GaussianBlur (this._bitmap_org, width, height, _blurSize);
				}

			} catch {

			} finally {
				lock (_locker) {
					_bitmap = bmp;
					_isThreading = false;
				}
			}
		}
	}
}
