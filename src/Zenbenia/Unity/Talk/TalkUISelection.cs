namespace Zenbenia.Unity.Talk
{
	/// <summary>
	/// The choice UI of a SELECTION. The player's creator builds the option buttons and has them
	/// call Select(k); the UI then dispatches "OnSelect" with the script index of option k.
	/// </summary>
	public class TalkUISelection : GMonoBehaviour
	{
		/// <summary>Script index each option jumps to.</summary>
		public int[] indexs;

		public void Select( int k )
		{
			if( k < indexs.Length )
			{
				dispatchEvent( "OnSelect", indexs[k] );
			}
		}
	}
}
