namespace Zenbenia.Unity
{
	/// <summary>
	/// Listener of an event; method groups with an optional GEvent parameter, anonymous delegates
	/// and lambdas all fit.
	/// </summary>
	public delegate void GEventHandler( GEvent e );

	/// <summary>
	/// An event sent by an IEventDispatcher. currentTarget is set by the dispatcher that sends it.
	/// </summary>
	public class GEvent
	{
		public const string EVENT_DISPOSE = "OnDispose";

		public string type;
		public object value;
		public IEventDispatcher currentTarget;

		public GEvent( string type, object value = null )
		{
			this.type = type;
			this.value = value;
		}

		/// <summary>
		/// The value as T, or default(T) when it is not a T; it never throws.
		/// </summary>
		public T GetValue<T>()
		{
			return value is T ? (T)value : default(T);
		}

		public void DisposeCurrentTarget()
		{
			GMonoBehaviour m = currentTarget as GMonoBehaviour;
			if( m != null )
			{
				m.Dispose();
			}
		}
	}

	public class GEvent<T> : GEvent
	{
		public GEvent( string type, T value ) : base( type, value )
		{
		}
	}
}
