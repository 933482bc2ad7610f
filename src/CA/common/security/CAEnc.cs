using CaGameLib;
using UnityEngine;

namespace CA.common.security
{
	/// <summary>
	/// Preferences whose values are kept encrypted (AES of the shared Encryptor; the pref key is the
	/// IV, so equal values under two keys differ). A missing or unreadable value reads as "".
	/// </summary>
	public static class CAEnc
	{
		const string KEY = "CA.common.security.CAEnc";

		public static string LoadStringEnc( string key )
		{
			string stored = PlayerPrefs.GetString( key, string.Empty );
			if ( string.IsNullOrEmpty( stored ) )
				return string.Empty;
			try {
				return new Encryptor().AESDecrypt128( stored, KEY, key, System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7, 128 );
			} catch ( System.Exception e ) {
				Debug.LogWarning( string.Format( "CAEnc : unreadable value of {0} ({1})", key, e.Message ) );
				return string.Empty;
			}
		}

		public static void SaveStringEnc( string key, string value )
		{
			string enc = new Encryptor().AESEncrypt128( value ?? string.Empty, KEY, key, System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.PKCS7, 128 );
			PlayerPrefs.SetString( key, enc );
		}
	}
}
