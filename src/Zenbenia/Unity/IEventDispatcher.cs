/*
 * EventDispatcher and GMonoBehaviour implement this contract, adding, removing and sending
 * handlers per event type string.
 */
namespace Zenbenia.Unity
{
	public interface IEventDispatcher
	{
		void addEventListener( string type, GEventHandler handler );
		void removeEventListener( string type, GEventHandler handler );
		void dispatchEvent( GEvent evt );
		void dispatchEvent( string type, object value = null );
	}
}
