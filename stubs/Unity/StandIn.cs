// Stand-in of the Unity engine (the host's control: the frame loop, screen, pointer and keys,
// platform, frame buffer, prefabs and data folder; also the engine's own registries).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class StandIn
	{
		internal const float DELTA_TIME = 1f / 60f;

		internal static readonly List<GameObject> __objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> __behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> __coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Func<GameObject>> __prefabs = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, GameObject> __templates = new Dictionary<string, GameObject>();
		internal static readonly Dictionary<string, Shader> __shaders = new Dictionary<string, Shader>();
		internal static readonly Dictionary<string, object> __prefs = new Dictionary<string, object>();
		internal static readonly HashSet<KeyCode> __keysUp = new HashSet<KeyCode>();
		private static readonly Dictionary<(Type, string), MethodInfo> __messages = new Dictionary<(Type, string), MethodInfo>();

		internal static int __frameCount;
		internal static int __endOfFrame;	// the frame whose end a WaitForEndOfFrame yielded now waits for
		internal static double __time;
		internal static int __screenWidth, __screenHeight;
		internal static bool __pressed, __pressedDown;
		internal static float __pointerX, __pointerY;
		internal static RuntimePlatform __platform;
		internal static Color[] __frameBuffer;
		internal static int __frameBufferWidth;
		private static string __ownDataPath;

		static StandIn()
		{
			Init();
		}

		public static string persistentDataPath { get { return __ownDataPath; } }

		// Set by Application.Quit.
		public static bool quitRequested { get; set; }

		// Ends the session: OnApplicationQuit, then every object is destroyed (OnDestroy runs); then
		// registries, prefs, input and time start again, with a new data folder.
		public static void Reset()
		{
			foreach( MonoBehaviour mb in __behaviours.ToArray() )
			{
				if( mb._awoken && !mb._destroying ) Guard( () => Send( mb, "OnApplicationQuit" ) );
			}
			foreach( GameObject go in __objects.ToArray() )
			{
				Guard( () => Object.Destroy( go ) );
			}
			Init();
		}

		private static void Guard( Action a )
		{
			try
			{
				a();
			}
			catch( Exception e )
			{
				Debug.LogError( e );
			}
		}

		private static void Init()
		{
			__objects.Clear();
			__behaviours.Clear();
			__coroutines.Clear();
			__prefabs.Clear();
			__templates.Clear();
			__shaders.Clear();
			__prefs.Clear();
			__keysUp.Clear();
			__frameCount = 1;
			__endOfFrame = 2;
			__time = 0;
			__screenWidth = 1024;
			__screenHeight = 576;
			__pressed = __pressedDown = false;
			__pointerX = __pointerY = 0f;
			__platform = RuntimePlatform.WindowsPlayer;
			__frameBuffer = null;
			quitRequested = false;

			string old = __ownDataPath;
			__ownDataPath = Path.Combine( Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString( "N" ) );
			Directory.CreateDirectory( __ownDataPath );
			if( old != null && Directory.Exists( old ) )
			{
				try
				{
					Directory.Delete( old, true );
				}
				catch( IOException )
				{
				}
				catch( UnauthorizedAccessException )
				{
				}
			}
		}

		// Per frame: Update on the behaviours that existed when it began (awake, enabled, active, not
		// destroyed), then coroutines waiting a frame, then those waiting for its end; then the key-up and
		// button-down edges clear.
		public static void Step( int frames = 1 )
		{
			for( int i = 0; i < frames; ++i )
			{
				++__frameCount;
				__time += DELTA_TIME;
				__endOfFrame = __frameCount;
				foreach( MonoBehaviour mb in __behaviours.ToArray() )
				{
					if( Runs( mb ) ) Send( mb, "Update" );
				}
				ResumeCoroutines( false );
				__endOfFrame = __frameCount + 1;
				ResumeCoroutines( true );
				__pressedDown = false;
				__keysUp.Clear();
			}
		}

		private static bool Runs( MonoBehaviour mb )
		{
			return mb._awoken && !mb._destroying && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		private static void ResumeCoroutines( bool endOfFrame )
		{
			foreach( Coroutine co in __coroutines.ToArray() )
			{
				if( co.IsReady( endOfFrame ) ) co.Resume();
			}
			__coroutines.RemoveAll( co => co._done );
		}

		public static void SetScreen( int w, int h )
		{
			__screenWidth = w;
			__screenHeight = h;
		}

		// Screen pixels, origin bottom-left. A new press is GetMouseButtonDown in the next frame.
		public static void SetPointer( bool pressed, float x, float y )
		{
			if( pressed && !__pressed ) __pressedDown = true;
			__pressed = pressed;
			__pointerX = x;
			__pointerY = y;
		}

		// GetKeyUp(k) is true during the next frame.
		public static void ReleaseKey( KeyCode k )
		{
			__keysUp.Add( k );
		}

		public static void SetPlatform( RuntimePlatform p )
		{
			__platform = p;
		}

		// Screen-sized, row by row from the bottom; Texture2D.ReadPixels copies from it.
		public static void SetFrameBuffer( Color[] pixels )
		{
			__frameBuffer = pixels;
			__frameBufferWidth = __screenWidth;
		}

		// build returns the prefab's GameObject inactive, components and fields wired. Resources.Load(path)
		// builds the template once; Object.Instantiate of it builds a new copy.
		public static void RegisterPrefab( string path, Func<GameObject> build )
		{
			__prefabs[path] = build;
			__templates.Remove( path );
		}

		internal static GameObject LoadPrefab( string path )
		{
			GameObject template;
			if( __templates.TryGetValue( path, out template ) && template != null ) return template;
			Func<GameObject> build;
			if( !__prefabs.TryGetValue( path, out build ) ) return null;
			template = build();
			template._build = build;
			__templates[path] = template;
			return template;
		}

		// Engine messages: the most derived declaration, public or not, called once.
		internal static void Send( MonoBehaviour mb, string message )
		{
			MethodInfo m = FindMessage( mb.GetType(), message );
			if( m == null ) return;
			try
			{
				m.Invoke( mb, null );
			}
			catch( TargetInvocationException e )
			{
				Rethrow( e );
				throw;
			}
		}

		private static MethodInfo FindMessage( Type type, string message )
		{
			MethodInfo m;
			if( __messages.TryGetValue( ( type, message ), out m ) ) return m;
			const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for( Type t = type; m == null && t != null && t != typeof( MonoBehaviour ); t = t.BaseType )
			{
				m = t.GetMethod( message, FLAGS, null, Type.EmptyTypes, null );
			}
			__messages[( type, message )] = m;
			return m;
		}

		// The exception a message or constructor threw, with its own stack trace.
		internal static void Rethrow( TargetInvocationException e )
		{
			if( e.InnerException != null ) ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
		}

		internal static void Forget( MonoBehaviour mb )
		{
			__behaviours.Remove( mb );
			foreach( Coroutine co in __coroutines )
			{
				if( ReferenceEquals( co._owner, mb ) ) co._done = true;
			}
		}

		// Deactivation stops the coroutines of the behaviours it reaches, as in Unity.
		internal static void StopInactiveCoroutines()
		{
			foreach( Coroutine co in __coroutines )
			{
				if( !co._owner.gameObject.activeInHierarchy ) co._done = true;
			}
		}
	}
}
