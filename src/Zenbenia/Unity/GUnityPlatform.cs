using UnityEngine;

namespace Zenbenia.Unity
{
	public static class GUnityPlatform
	{
		public enum OS
		{
			IOS,
			ETC
		}

		/// <summary>
		/// The platform the engine reports (Application.platform), read at each call.
		/// </summary>
		public static OS os
		{
			get { return Application.platform == RuntimePlatform.IPhonePlayer ? OS.IOS : OS.ETC; }
		}
	}
}
