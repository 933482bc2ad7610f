// Stand-in of the Unity engine (Time, Input, Screen, Application, PlayerPrefs, Resources, Debug); they
// read and keep the state that StandIn holds.
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class Time
	{
		public static int frameCount { get { return StandIn.__frameCount; } }
		public static float time { get { return (float)StandIn.__time; } }
		public static float deltaTime { get { return StandIn.DELTA_TIME; } }
	}

	// One pointer: the mouse's left button, which is also the one touch while pressed.
	public static class Input
	{
		public static int touchCount { get { return StandIn.__pressed ? 1 : 0; } }
		public static Vector3 mousePosition { get { return new Vector3( StandIn.__pointerX, StandIn.__pointerY, 0f ); } }
		public static bool GetMouseButton( int button ) { return button == 0 && StandIn.__pressed; }
		public static bool GetMouseButtonDown( int button ) { return button == 0 && StandIn.__pressedDown; }
		public static bool GetKeyUp( KeyCode key ) { return StandIn.__keysUp.Contains( key ); }
	}

	public static class Screen
	{
		public static int width { get { return StandIn.__screenWidth; } }
		public static int height { get { return StandIn.__screenHeight; } }
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return StandIn.__platform; } }
		public static string persistentDataPath { get { return StandIn.persistentDataPath; } }

		// The language of the process's UI culture.
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage lang;
				return Enum.TryParse( CultureInfo.CurrentUICulture.EnglishName.Split( ' ', '(' )[0], out lang ) ? lang : SystemLanguage.Unknown;
			}
		}

		public static void Quit()
		{
			StandIn.quitRequested = true;
		}
	}

	// Kept in memory for the session (StandIn.Reset clears them).
	public static class PlayerPrefs
	{
		public static string GetString( string key, string defaultValue = "" )
		{
			object v;
			return StandIn.__prefs.TryGetValue( key, out v ) && v is string ? (string)v : defaultValue;
		}
		public static void SetString( string key, string value ) { StandIn.__prefs[key] = value; }
	}

	public static class Resources
	{
		// The template of a prefab registered with StandIn.RegisterPrefab, else null.
		public static Object Load( string path ) { return StandIn.LoadPrefab( path ); }

		// Nothing is loaded beyond the prefab templates, which stay registered.
		public static void UnloadUnusedAssets() { }
	}

	public static class Debug
	{
		public static void Log( object message ) { Console.WriteLine( message ); }
		public static void LogWarning( object message ) { Console.WriteLine( "Warning: " + message ); }
		public static void LogError( object message ) { Console.Error.WriteLine( "Error: " + message ); }
	}
}
