namespace Zenbenia.Unity
{
	/// <summary>
	/// A cell of GScrollView: placed in the view's local space, told when it is within the view
	/// area (plus one cell) and when a free-size row leaves it.
	/// </summary>
	public interface IGScrollItem
	{
		void SetPos( float x, float y );
		void OnViewArea();
		void OnViewAreaOut();
	}
}
