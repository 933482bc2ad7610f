// Stand-in of the Unity engine (GameObject: components, active state, Awake when the object becomes
// active in the hierarchy, destruction of components and children).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal Func<GameObject> _build;
		private readonly Transform _transform;
		private bool _activeSelf = true;

		public GameObject() : this( "New Game Object" )
		{
		}

		public GameObject( string name )
		{
			this.name = name;
			_transform = new Transform();
			Attach( _transform );
			StandIn.__objects.Add( this );
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for( Transform t = _transform; !ReferenceEquals( t, null ); t = t._parent )
				{
					if( !t.gameObject._activeSelf ) return false;
				}
				return true;
			}
		}

		public void SetActive( bool value )
		{
			if( _activeSelf == value ) return;
			_activeSelf = value;
			HierarchyChanged();
		}

		// Builds T through its constructor, public or not; Awake runs now when the object is active,
		// else when it becomes active.
		public T AddComponent<T>() where T : Component
		{
			T c;
			try
			{
				c = (T)Activator.CreateInstance( typeof( T ), true );
			}
			catch( TargetInvocationException e )
			{
				StandIn.Rethrow( e );
				throw;
			}
			Attach( c );
			MonoBehaviour mb = c as MonoBehaviour;
			if( !ReferenceEquals( mb, null ) )
			{
				StandIn.__behaviours.Add( mb );
				if( activeInHierarchy ) Wake( mb );
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach( Component c in _components )
			{
				if( c is T ) return (T)(object)c;
			}
			return default( T );
		}

		// Self and every descendant, inactive ones included.
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect( found );
			return found.ToArray();
		}

		private void Collect<T>( List<T> found )
		{
			foreach( Component c in _components )
			{
				if( c is T ) found.Add( (T)(object)c );
			}
			foreach( Transform child in _transform._children )
			{
				child.gameObject.Collect( found );
			}
		}

		private void Attach( Component c )
		{
			c._gameObject = this;
			_components.Add( c );
		}

		// Called when activeSelf or the parent changes: wakes what became active, stops the coroutines
		// of what became inactive.
		internal void HierarchyChanged()
		{
			if( activeInHierarchy )
			{
				WakeAll();
			}
			else
			{
				StandIn.StopInactiveCoroutines();
			}
		}

		private void WakeAll()
		{
			foreach( Component c in _components.ToArray() )
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if( !ReferenceEquals( mb, null ) && !mb._awoken && !mb._destroying ) Wake( mb );
				if( _destroying || !activeInHierarchy ) return;
			}
			foreach( Transform child in _transform._children.ToArray() )
			{
				if( child.gameObject._activeSelf ) child.gameObject.WakeAll();
			}
		}

		private static void Wake( MonoBehaviour mb )
		{
			mb._awoken = true;
			StandIn.Send( mb, "Awake" );
		}

		internal override void DestroyNow()
		{
			foreach( Component c in _components.ToArray() )
			{
				if( !( c is Transform ) ) Destroy( c );
			}
			foreach( Transform child in _transform._children.ToArray() )
			{
				Destroy( child.gameObject );
			}
			_transform.Detach();
			_transform._destroyed = true;
			StandIn.__objects.Remove( this );
		}
	}
}
