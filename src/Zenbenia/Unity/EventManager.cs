using System.Collections.Generic;

namespace Zenbenia.Unity
{
	/// <summary>
	/// Remembers the listeners it puts on other dispatchers, so they can be taken off together:
	/// those on one target, or all of them.
	/// </summary>
	public class EventManager
	{
		private class Entry
		{
			public IEventDispatcher target;
			public string type;
			public GEventHandler handler;
		}

		private List<Entry> _entries = new List<Entry>();

		public void AddEventListener( IEventDispatcher target, string type, GEventHandler handler )
		{
			if( ReferenceEquals( target, null ) || type == null || handler == null ) return;
			target.addEventListener( type, handler );
			_entries.Add( new Entry { target = target, type = type, handler = handler } );
		}

		public void RemoveEventListener( IEventDispatcher target )
		{
			if( ReferenceEquals( target, null ) ) return;
			for( int i = _entries.Count - 1; i >= 0; i-- )
			{
				Entry e = _entries[i];
				if( !ReferenceEquals( e.target, target ) ) continue;
				_entries.RemoveAt( i );
				e.target.removeEventListener( e.type, e.handler );
			}
		}

		public void RemoveAll()
		{
			Entry[] entries = _entries.ToArray();
			_entries.Clear();
			foreach( Entry e in entries )
			{
				e.target.removeEventListener( e.type, e.handler );
			}
		}
	}
}
