using System.Collections.Generic;
using UnityEngine;

namespace Zenbenia.Unity
{
	/// <summary>
	/// Base of the framework's behaviours: events (dispatcher and a manager for the listeners it
	/// puts on others), dispose, alpha and colour, and touch.
	///
	/// Touch: Update reads the engine's Input every frame. A press whose local point lies in
	/// areaGTouch calls OnGTouchDown, and its release OnGTouchUp. A press in areaGDrag starts a
	/// drag: OnGDrag(delta) every frame the pointer moves (stage units, y up); after the release
	/// dragSpeedX/Y keep the last velocity and decay. The local point is the screen point centred
	/// on the screen, scaled by GScreen.ratio once GScreen is initialised, minus the object's world
	/// position.
	/// </summary>
	public class GMonoBehaviour : MonoBehaviour, IEventDispatcher
	{
		public const string EVENT_CLICK = "OnClick";
		public const string EVENT_DISPOSE = GEvent.EVENT_DISPOSE;
		private const string EVENT_TOUCH_UP = "OnGTouchUp";

		// Inertia left after a drag shrinks by this factor each frame and stops below the minimum.
		private const float DRAG_SPEED_DECAY = 0.9f;
		private const float DRAG_SPEED_MIN = 0.05f;

		// Objects whose drag areas may overlap; a press goes to the one queued last.
		private static List<GMonoBehaviour> __drag_queue = new List<GMonoBehaviour>();

		private EventDispatcher _dispatcher;
		private EventManager _eventManager = new EventManager();
		private bool _isDisposed;
		protected Color _color = new Color( 1f, 1f, 1f, 1f );

		public GScreenArea areaGTouch;
		public GScreenArea areaGDrag;
		public float dragSpeedX;
		public float dragSpeedY;

		private bool _isTouchDown;
		private bool _isDragging;
		private Vector2 _drag_last;

		protected GMonoBehaviour()
		{
			_dispatcher = new EventDispatcher( this );
		}

		public EventManager eventManager
		{
			get { return _eventManager; }
		}

		public bool isDisposed
		{
			get { return _isDisposed; }
		}

		public float alpha
		{
			get { return _color.a; }
		}

		public float aly
		{
			get { return _color.a; }
		}

		//------------------------------------------------------------
		// Engine messages
		//------------------------------------------------------------
		public virtual void Awake()
		{
		}

		public virtual void Update()
		{
			if( _isDisposed ) return;
			UpdateGTouch();
		}

		public virtual void OnDestroy()
		{
			__drag_queue.Remove( this );
			_eventManager.RemoveAll();
		}

		//------------------------------------------------------------
		// Dispose
		//------------------------------------------------------------
		public void Dispose()
		{
			Dispose( null );
		}

		/// <summary>
		/// Runs once: marks the object disposed, tells its listeners (EVENT_DISPOSE), takes off the
		/// listeners evtm put on it and those its own manager put on others, drops its own
		/// listeners and destroys its GameObject. The C# object stays usable afterwards.
		/// </summary>
		public virtual void Dispose( EventManager evtm = null )
		{
			if( _isDisposed ) return;
			_isDisposed = true;

			dispatchEvent( EVENT_DISPOSE );
			if( evtm != null )
			{
				evtm.RemoveEventListener( this );
			}
			_eventManager.RemoveAll();
			_dispatcher.RemoveAllEventListeners();
			__drag_queue.Remove( this );
			_isTouchDown = false;
			_isDragging = false;
			Destroy( gameObject );
		}

		public void OnDisposeTarget( GEvent e )
		{
			if( e == null ) return;
			_eventManager.RemoveEventListener( e.currentTarget );
		}

		//------------------------------------------------------------
		// Events
		//------------------------------------------------------------
		public void addEventListener( string type, GEventHandler handler )
		{
			_dispatcher.addEventListener( type, handler );
		}

		public void removeEventListener( string type, GEventHandler handler )
		{
			_dispatcher.removeEventListener( type, handler );
		}

		public void dispatchEvent( GEvent evt )
		{
			_dispatcher.dispatchEvent( evt );
		}

		public void dispatchEvent( string type, object value = null )
		{
			_dispatcher.dispatchEvent( type, value );
		}

		//------------------------------------------------------------
		// Alpha, Color
		//------------------------------------------------------------
		/// <summary>
		/// Keeps the alpha (alpha, aly and _color.a) and, with bWithUIWidget, gives it to the NGUI
		/// widget and panel on the same object.
		/// </summary>
		public virtual void SetAlpha( float value, bool bWithUIWidget = true )
		{
			_color.a = value;
			if( bWithUIWidget )
			{
				GNGUI.SetAlphaOfUIRect( gameObject, value );
			}
		}

		/// <summary>
		/// Keeps the colour; its alpha becomes the object's alpha. With bWithUIWidget the NGUI
		/// widget on the same object takes the colour and its panel the alpha.
		/// </summary>
		public virtual void SetColor( Color value, bool bWithUIWidget = true )
		{
			_color = value;
			if( bWithUIWidget )
			{
				UIWidget w = GetComponent<UIWidget>();
				if( w != null ) w.color = value;
				UIPanel p = GetComponent<UIPanel>();
				if( p != null ) p.alpha = value.a;
			}
		}

		//------------------------------------------------------------
		// Touch
		//------------------------------------------------------------
		public virtual void OnGTouchDown( Vector2 pos )
		{
		}

		public virtual void OnGTouchUp( Vector2 pos )
		{
			dispatchEvent( EVENT_TOUCH_UP, pos );
		}

		public virtual void OnGDrag( Vector2 delta )
		{
		}

		/// <summary>
		/// Queued objects whose drag areas overlap: a press goes to the one queued last (a list
		/// inside another list takes the drag). Objects not queued drag on their own.
		/// </summary>
		public static void AddToDragQueue( GMonoBehaviour m )
		{
			if( ReferenceEquals( m, null ) || __drag_queue.Contains( m ) ) return;
			__drag_queue.Add( m );
		}

		private void UpdateGTouch()
		{
			bool isPressed = GUnity.isTouching;
			bool isDown = Input.GetMouseButtonDown( 0 );

			if( areaGTouch == null && areaGDrag == null && !_isTouchDown && !_isDragging )
			{
				DecayDragSpeed();
				return;
			}

			Vector2 stage = GetStagePoint();
			Vector2 local = ToLocal( stage );

			if( isDown )
			{
				if( areaGTouch != null && areaGTouch.Contains( local ) )
				{
					_isTouchDown = true;
					OnGTouchDown( local );
				}
				if( areaGDrag != null && areaGDrag.Contains( local ) && !IsDragTakenByLater( stage ) )
				{
					_isDragging = true;
					_drag_last = stage;
					dragSpeedX = 0;
					dragSpeedY = 0;
				}
			}
			else if( _isDragging )
			{
				Vector2 delta = new Vector2( stage.x - _drag_last.x, stage.y - _drag_last.y );
				_drag_last = stage;
				if( delta.x != 0 || delta.y != 0 )
				{
					dragSpeedX = delta.x;
					dragSpeedY = delta.y;
					OnGDrag( delta );
				}
				else if( isPressed )
				{
					// Held still: releasing now leaves no inertia.
					dragSpeedX = 0;
					dragSpeedY = 0;
				}
			}
			else
			{
				DecayDragSpeed();
			}

			if( !isPressed )
			{
				_isDragging = false;
				if( _isTouchDown )
				{
					_isTouchDown = false;
					OnGTouchUp( local );
				}
			}
		}

		private void DecayDragSpeed()
		{
			dragSpeedX *= DRAG_SPEED_DECAY;
			dragSpeedY *= DRAG_SPEED_DECAY;
			if( System.Math.Abs( dragSpeedX ) < DRAG_SPEED_MIN ) dragSpeedX = 0;
			if( System.Math.Abs( dragSpeedY ) < DRAG_SPEED_MIN ) dragSpeedY = 0;
		}

		private bool IsDragTakenByLater( Vector2 stage )
		{
			int i = __drag_queue.IndexOf( this );
			if( i < 0 ) return false;
			for( int j = i + 1; j < __drag_queue.Count; j++ )
			{
				GMonoBehaviour o = __drag_queue[j];
				if( o == null || o.isDisposed || o.areaGDrag == null ) continue;
				if( !o.enabled || !o.gameObject.activeInHierarchy ) continue;
				if( o.areaGDrag.Contains( o.ToLocal( stage ) ) ) return true;
			}
			return false;
		}

		/// <summary>
		/// The pointer in stage units: centred on the screen, y up, scaled by GScreen.ratio once
		/// GScreen is initialised.
		/// </summary>
		private static Vector2 GetStagePoint()
		{
			Vector3 mp = Input.mousePosition;
			float ratio = GScreen.hasInited ? GScreen.ratio : 1f;
			return new Vector2( ( mp.x - Screen.width / 2f ) * ratio, ( mp.y - Screen.height / 2f ) * ratio );
		}

		private Vector2 ToLocal( Vector2 stage )
		{
			Vector3 wp = transform.position;
			return new Vector2( stage.x - wp.x, stage.y - wp.y );
		}

		//------------------------------------------------------------
		// Helpers
		//------------------------------------------------------------
		public void SetXY( float x, float y )
		{
			GUnity.SetXY( this, x, y );
		}

		public T AddComponent<T>() where T : Component
		{
			return gameObject.AddComponent<T>();
		}

		/// <summary>
		/// Instantiates the prefab at prefabPath under parent, activates it (its components wake)
		/// and returns its T. Null when the prefab does not exist or has no T.
		/// </summary>
		public static T New<T>( string prefabPath, Transform parent, System.Action<T> onInit = null ) where T : GMonoBehaviour
		{
			GameObject prefab = Resources.Load( prefabPath ) as GameObject;
			if( prefab == null )
			{
				Debug.LogWarning( "GMonoBehaviour.New: no prefab " + prefabPath );
				return null;
			}
			GameObject go = Object.Instantiate<GameObject>( prefab );
			if( parent != null )
			{
				GUnity.AddChildTo( go, parent.gameObject, true, true );
			}
			go.SetActive( true );
			T o = go.GetComponent<T>();
			if( o != null && onInit != null )
			{
				onInit( o );
			}
			return o;
		}
	}
}
