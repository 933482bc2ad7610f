using UnityEngine;

namespace Zenbenia.Unity
{
	public static class GUnityPlatform
	{
		public enum OS
		{
			ANDROID,
			IOS,
			EDITOR,
			ETC
		}

		/// <summary>
		/// The platform the engine reports (Application.platform), read at each call.
		/// </summary>
		public static OS os
		{
			get
			{
				switch( Application.platform )
				{
				case RuntimePlatform.Android:
					return OS.ANDROID;
				case RuntimePlatform.IPhonePlayer:
					return OS.IOS;
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.LinuxEditor:
					return OS.EDITOR;
				default:
					return OS.ETC;
				}
			}
		}
	}
}
