using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CaGameLib
{
	/// <summary>
	/// The AES of the client and the game server; both sides must use this one class.
	///
	/// Key and IV: the UTF-8 bytes of the given string (null is ""), zero-padded or cut to the key
	/// size (keyBits / 8) for the key and to the AES block (16 bytes) for the IV. A file key longer
	/// than 16 bytes (MD5Hash(haven) + token) is therefore cut to the first 16 hex digits of the hash.
	///
	/// One act data file: [16-byte IV][AES-128-CBC-PKCS7 ciphertext of the UTF-8 text].
	/// A container of files: repeated entries until the data ends, each
	/// [int32 little-endian byte length of the name][UTF-8 name][int32 little-endian byte length of the file][the file as above].
	/// </summary>
	public class Encryptor
	{
		const int BLOCK = 16;

		public string AESEncrypt128(string plain, string key, string iv, CipherMode mode, PaddingMode padding, int keyBits)
		{
			using(Aes aes = NewAes(key, iv, mode, padding, keyBits))
			using(ICryptoTransform tr = aes.CreateEncryptor())
			{
				byte[] src = Encoding.UTF8.GetBytes(plain ?? string.Empty);
				return Convert.ToBase64String(tr.TransformFinalBlock(src, 0, src.Length));
			}
		}

		public string AESDecrypt128(string cipherB64, string key, string iv, CipherMode mode, PaddingMode padding, int keyBits)
		{
			using(Aes aes = NewAes(key, iv, mode, padding, keyBits))
			using(ICryptoTransform tr = aes.CreateDecryptor())
			{
				byte[] src = Convert.FromBase64String(cipherB64 ?? string.Empty);
				return Encoding.UTF8.GetString(tr.TransformFinalBlock(src, 0, src.Length));
			}
		}

		/// <summary>Lower-case hex MD5 of the decimal text of the value.</summary>
		public string MD5Hash(long value)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(value.ToString(CultureInfo.InvariantCulture)));
			return Convert.ToHexStringLower(hash);
		}

		// b: its meaning is not known (the only caller passes false); it is accepted and changes nothing.
		public string DecryptFile(byte[] data, string key, bool b)
		{
			if(data == null || data.Length < BLOCK) throw new CryptographicException("act data file shorter than its IV");
			using(Aes aes = NewAes(key, null, CipherMode.CBC, PaddingMode.PKCS7, 128))
			{
				byte[] iv = new byte[BLOCK];
				Array.Copy(data, iv, BLOCK);
				using(ICryptoTransform tr = aes.CreateDecryptor(aes.Key, iv))
				{
					return Encoding.UTF8.GetString(tr.TransformFinalBlock(data, BLOCK, data.Length - BLOCK));
				}
			}
		}

		// b: as in DecryptFile, accepted and changes nothing.
		public Dictionary<string, string> DecryptFiles(byte[] data, string key, bool b)
		{
			var files = new Dictionary<string, string>();
			if(data == null) return files;
			using(var reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
			{
				while(reader.BaseStream.Position < reader.BaseStream.Length)
				{
					string name = Encoding.UTF8.GetString(ReadBlock(reader));
					files[name] = DecryptFile(ReadBlock(reader), key, b);
				}
			}
			return files;
		}

		/// <summary>The inverse of DecryptFile, with a fresh random IV.</summary>
		public byte[] EncryptFile(string text, string key)
		{
			using(Aes aes = NewAes(key, null, CipherMode.CBC, PaddingMode.PKCS7, 128))
			{
				byte[] iv = RandomNumberGenerator.GetBytes(BLOCK);
				using(ICryptoTransform tr = aes.CreateEncryptor(aes.Key, iv))
				{
					byte[] src = Encoding.UTF8.GetBytes(text ?? string.Empty);
					byte[] enc = tr.TransformFinalBlock(src, 0, src.Length);
					byte[] data = new byte[BLOCK + enc.Length];
					Array.Copy(iv, data, BLOCK);
					Array.Copy(enc, 0, data, BLOCK, enc.Length);
					return data;
				}
			}
		}

		/// <summary>The inverse of DecryptFiles: one entry a file, in the dictionary's order.</summary>
		public byte[] EncryptFiles(Dictionary<string, string> files, string key)
		{
			using(var ms = new MemoryStream())
			using(var writer = new BinaryWriter(ms, Encoding.UTF8))
			{
				if(files != null)
				{
					foreach(KeyValuePair<string, string> kvp in files)
					{
						byte[] name = Encoding.UTF8.GetBytes(kvp.Key);
						byte[] file = EncryptFile(kvp.Value, key);
						writer.Write(name.Length);
						writer.Write(name);
						writer.Write(file.Length);
						writer.Write(file);
					}
				}
				writer.Flush();
				return ms.ToArray();
			}
		}

		static byte[] ReadBlock(BinaryReader reader)
		{
			int length = reader.ReadInt32();
			if(length < 0 || length > reader.BaseStream.Length - reader.BaseStream.Position) throw new CryptographicException("act data container is cut short");
			return reader.ReadBytes(length);
		}

		static Aes NewAes(string key, string iv, CipherMode mode, PaddingMode padding, int keyBits)
		{
			Aes aes = Aes.Create();
			aes.KeySize = keyBits;
			aes.Mode = mode;
			aes.Padding = padding;
			aes.Key = Fit(key, keyBits / 8);
			aes.IV = Fit(iv, BLOCK);
			return aes;
		}

		// UTF-8 bytes of s, zero-padded or cut to size.
		static byte[] Fit(string s, int size)
		{
			byte[] bytes = new byte[size];
			byte[] src = Encoding.UTF8.GetBytes(s ?? string.Empty);
			Array.Copy(src, bytes, Math.Min(src.Length, size));
			return bytes;
		}
	}
}
