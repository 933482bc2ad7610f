using Zenbenia.Unity;

namespace CA.UI
{
	/// <summary>
	/// A window part that shows and hides itself, at once or fading over FADE_FRAMES frames (its
	/// alpha, on its UIPanel when it has one). Hidden, its GameObject is inactive.
	/// </summary>
	public class CAAppearable : GMonoBehaviour
	{
		public const int FADE_FRAMES = 10;

		int		_fade_dir	= 0;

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
