namespace Zenbenia.Unity
{
	/// <summary>
	/// The bar GScrollView drives: position as current/max (0..1 at rest), the visible fraction
	/// of the content, and Show on every drag.
	/// </summary>
	public interface IGScrollbar
	{
		void SetBarPos( float rate );
		void SetBarRate( float rate );
		void Show();
	}
}
