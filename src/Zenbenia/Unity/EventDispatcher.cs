using System.Collections.Generic;

namespace Zenbenia.Unity
{
	/// <summary>
	/// Keeps listeners by event type and calls them in the order they were added. A listener
	/// removed while an event is being sent is not called for it any more.
	/// </summary>
	public class EventDispatcher : IEventDispatcher
	{
		private Dictionary<string, List<GEventHandler>> _listeners = new Dictionary<string, List<GEventHandler>>();
		private IEventDispatcher _target;

		public EventDispatcher()
		{
			_target = this;
		}

		// GMonoBehaviour cannot derive from this class, so it keeps one that names it as the
		// sender.
		internal EventDispatcher( IEventDispatcher target )
		{
			_target = target;
		}

		public void addEventListener( string type, GEventHandler handler )
		{
			if( type == null || handler == null ) return;
			List<GEventHandler> l;
			if( !_listeners.TryGetValue( type, out l ) )
			{
				l = new List<GEventHandler>();
				_listeners.Add( type, l );
			}
			l.Add( handler );
		}

		public void removeEventListener( string type, GEventHandler handler )
		{
			if( type == null || handler == null ) return;
			List<GEventHandler> l;
			if( _listeners.TryGetValue( type, out l ) )
			{
				l.Remove( handler );
			}
		}

		public void dispatchEvent( GEvent evt )
		{
			if( evt == null || evt.type == null ) return;
			evt.currentTarget = _target;
			List<GEventHandler> l;
			if( !_listeners.TryGetValue( evt.type, out l ) || l.Count == 0 ) return;
			GEventHandler[] snapshot = l.ToArray();
			foreach( GEventHandler h in snapshot )
			{
				if( !l.Contains( h ) ) continue;
				h( evt );
			}
		}

		public void dispatchEvent( string type, object value = null )
		{
			dispatchEvent( new GEvent( type, value ) );
		}

		internal void RemoveAllEventListeners()
		{
			_listeners.Clear();
		}
	}
}
