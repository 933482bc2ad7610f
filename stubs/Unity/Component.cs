// Stand-in of the Unity engine (Component, Behaviour, MonoBehaviour with coroutines, and the
// inspector attributes).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return ReferenceEquals( _gameObject, null ) ? null : _gameObject.transform; } }

		// A component's name is its GameObject's name.
		internal override string GetName()
		{
			return ReferenceEquals( _gameObject, null ) ? base.GetName() : _gameObject.name;
		}
		internal override void SetName( string value )
		{
			if( ReferenceEquals( _gameObject, null ) ) base.SetName( value );
			else _gameObject.name = value;
		}

		public T GetComponent<T>()
		{
			return ReferenceEquals( _gameObject, null ) ? default( T ) : _gameObject.GetComponent<T>();
		}
		public T[] GetComponentsInChildren<T>()
		{
			return ReferenceEquals( _gameObject, null ) ? new T[0] : _gameObject.GetComponentsInChildren<T>();
		}

		internal override void DestroyNow()
		{
			MonoBehaviour mb = this as MonoBehaviour;
			if( !ReferenceEquals( mb, null ) && mb._awoken ) StandIn.Send( mb, "OnDestroy" );
			if( !ReferenceEquals( _gameObject, null ) ) _gameObject._components.Remove( this );
			if( !ReferenceEquals( mb, null ) ) StandIn.Forget( mb );
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;

		// Runs the routine up to its first yield at once; the frame loop resumes it.
		public Coroutine StartCoroutine( IEnumerator routine )
		{
			if( _destroying || ReferenceEquals( _gameObject, null ) || !_gameObject.activeInHierarchy )
			{
				Debug.LogError( "Coroutine couldn't be started because the game object '" + name + "' is inactive!" );
				return null;
			}
			Coroutine co = new Coroutine( this, routine );
			StandIn.__coroutines.Add( co );
			co.Resume();
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach( Coroutine co in StandIn.__coroutines )
			{
				if( ReferenceEquals( co._owner, this ) ) co._done = true;
			}
		}
	}

	[AttributeUsage( AttributeTargets.Field )]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage( AttributeTargets.Field )]
	public sealed class SerializeField : Attribute
	{
	}
}
