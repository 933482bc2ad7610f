using System.Collections.Generic;

namespace Zenbenia.Util
{
	/// <summary>
	/// Items parked for reuse. Add parks one (OnAdd runs), Get takes back the one parked last
	/// (default when empty), Clear hands every parked item to OnClear and empties the pool.
	/// </summary>
	public class GPool<T> where T : class
	{
		private List<T> _items = new List<T>();

		public void Add( T o )
		{
			if( o == null ) return;
			_items.Add( o );
			OnAdd( o );
		}

		public virtual T Get()
		{
			int i = _items.Count - 1;
			if( i < 0 ) return default( T );
			T o = _items[i];
			_items.RemoveAt( i );
			return o;
		}

		public void Clear()
		{
			T[] items = _items.ToArray();
			_items.Clear();
			foreach( T o in items )
			{
				OnClear( o );
			}
		}

		// Hooks for subclasses; the pool itself only keeps the items.
		protected virtual void OnAdd( T o )
		{
		}

		protected virtual void OnClear( T o )
		{
		}
	}
}
