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
		public Transform transform { get { return _gameObject.transform; } }

		// A component's name is its GameObject's name.
		public override string name
		{
			get { return _gameObject.name; }
			set { _gameObject.name = value; }
		}

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }

		internal override void DestroyNow()
		{
			MonoBehaviour mb = this as MonoBehaviour;
			if( !ReferenceEquals( mb, null ) && mb._awoken ) StandIn.Send( mb, "OnDestroy" );
			_gameObject._components.Remove( this );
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

		// Runs the routine up to its first yield at once; the frame loop resumes it.
		public Coroutine StartCoroutine( IEnumerator routine )
		{
			if( _destroying || !_gameObject.activeInHierarchy )
			{
				Debug.LogError( "Coroutine couldn't be started because the game object '" + name + "' is inactive!" );
				return null;
			}
			Coroutine co = new Coroutine( this, routine );
			StandIn.__coroutines.Add( co );
			co.Resume();
			return co;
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
