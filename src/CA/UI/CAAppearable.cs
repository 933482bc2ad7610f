using System.Collections.Generic;
using UnityEngine;
using Zenbenia.Unity;

namespace CA.UI
{
	/// <summary>
	/// A window part that shows and hides itself, at once or fading over FADE_FRAMES frames (its
	/// alpha, on its UIPanel when it has one). Hidden, its GameObject is inactive. The selectors
	/// built on it list their entries as buttons (AddItem, ClearItems).
	/// </summary>
	public class CAAppearable : GMonoBehaviour
	{
		const int FADE_FRAMES	= 10;
		const float ITEM_GAP	= 90;

		int				_fade_dir	= 0;
		List<CAButton>	_items		= new List<CAButton>();

		/// <summary>A button under root, below the ones added before; a tap calls onClick.</summary>
		protected CAButton AddItem( string name, Transform root, float width, string text, System.Action onClick )
		{
			CAButton btn = CAButton.New( name, root, 0, 180 - _items.Count * ITEM_GAP, width, 80, text );
			eventManager.AddEventListener( btn, EVENT_CLICK, ( e ) => { onClick(); } );
			_items.Add( btn );
			return btn;
		}

		protected void ClearItems()
		{
			foreach ( CAButton b in _items )
			{
				if ( b != null )
				{
					eventManager.RemoveEventListener( b );
					Destroy( b.gameObject );
				}
			}
			_items.Clear();
		}

		public void StartAppear( bool bAnimate )
		{
			gameObject.SetActive( true );
			if ( bAnimate )
			{
				_fade_dir = 1;
				SetAlpha( 0 );
			}
			else
			{
				_fade_dir = 0;
				SetAlpha( 1 );
			}
		}

		public void StartDisappear( bool bAnimate )
		{
			if ( bAnimate && gameObject.activeInHierarchy )
			{
				_fade_dir = -1;
			}
			else
			{
				_fade_dir = 0;
				SetAlpha( 0 );
				gameObject.SetActive( false );
			}
		}

		public override void Update()
		{
			base.Update();
			if ( isDisposed || _fade_dir == 0 )
				return;
			float a = System.Math.Min( 1f, System.Math.Max( 0f, alpha + _fade_dir * ( 1f / FADE_FRAMES ) ) );
			SetAlpha( a );
			if ( _fade_dir > 0 && a >= 1f )
			{
				_fade_dir = 0;
			}
			else if ( _fade_dir < 0 && a <= 0f )
			{
				_fade_dir = 0;
				gameObject.SetActive( false );
			}
		}
	}
}
