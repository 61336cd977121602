using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Encryption
{
	/// <summary>
	/// AES encryption of the save files. The two code strings given with each file are the key
	/// material: the AES key and IV are hashed from them. Cipher texts are Base64; whitespace
	/// around them (the files end with a newline) is ignored.
	/// </summary>
	public static class Encrypt
	{
		// Decoding that throws on invalid bytes, so a wrong key or a damaged file fails instead of
		// giving garbage text.
		static readonly UTF8Encoding strictUTF8 = new UTF8Encoding(false, true);

		/// <summary>
		/// Decrypts a text written by EncodeEncryptPKCS7Padding. Throws when the text is not
		/// Base64, the padding is wrong or the result is not UTF-8. The flag is not used.
		/// </summary>
		public static string DecryptAESPKCS7Padding(string cipherText, string code1, string code2, bool flag)
		{
			return decrypt(cipherText, code1, code2, PaddingMode.PKCS7);
		}

		/// <summary>
		/// Decrypts the oldest saves, which were written without padding: the plain text was
		/// filled up to the block size with zero bytes, which are dropped here. Throws like
		/// DecryptAESPKCS7Padding. The flag is not used.
		/// </summary>
		public static string DecryptAES(string cipherText, string code1, string code2, bool flag)
		{
			return decrypt(cipherText, code1, code2, PaddingMode.None).TrimEnd('\0');
		}

		/// <summary>
		/// Encrypts the plain text with PKCS7 padding. Content is the Base64 cipher text, Hash is
		/// the SHA-1 of the plain text.
		/// </summary>
		public static Dictionary<ENCODEKEY, string> EncodeEncryptPKCS7Padding(string plainText, string code1, string code2)
		{
			byte[] plain = strictUTF8.GetBytes(plainText);
			byte[] cipher;
			using (Aes aes = createAes(code1, code2, PaddingMode.PKCS7))
			using (ICryptoTransform encryptor = aes.CreateEncryptor())
			{
				cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
			}

			return new Dictionary<ENCODEKEY, string>()
			{
				{ ENCODEKEY.Hash, sha1Hex(plainText) },
				{ ENCODEKEY.Content, Convert.ToBase64String(cipher) },
			};
		}

		/// <summary>
		/// True when the hash is the SHA-1 of the plain text (hex, any case). An empty text or an
		/// empty hash never matches.
		/// </summary>
		public static bool VerifySHA1Hash(string plainText, string hash)
		{
			if (string.IsNullOrEmpty(plainText) || string.IsNullOrEmpty(hash))
			{
				return false;
			}
			return string.Equals(sha1Hex(plainText), hash.Trim(), StringComparison.OrdinalIgnoreCase);
		}

		static string decrypt(string cipherText, string code1, string code2, PaddingMode padding)
		{
			byte[] cipher = Convert.FromBase64String(cipherText.Trim());
			byte[] plain;
			using (Aes aes = createAes(code1, code2, padding))
			using (ICryptoTransform decryptor = aes.CreateDecryptor())
			{
				plain = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);
			}
			return strictUTF8.GetString(plain);
		}

		// AES-256 in CBC mode; the key is SHA-256 of the codes in order, the IV the first 16
		// bytes of SHA-256 of the codes in reverse order.
		static Aes createAes(string code1, string code2, PaddingMode padding)
		{
			Aes aes = Aes.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = padding;
			using (SHA256 sha = SHA256.Create())
			{
				aes.Key = sha.ComputeHash(strictUTF8.GetBytes(code1 + "/" + code2));
				byte[] iv = new byte[16];
				Array.Copy(sha.ComputeHash(strictUTF8.GetBytes(code2 + "/" + code1)), iv, iv.Length);
				aes.IV = iv;
			}
			return aes;
		}

		static string sha1Hex(string text)
		{
			using (SHA1 sha = SHA1.Create())
			{
				byte[] hash = sha.ComputeHash(strictUTF8.GetBytes(text));
				StringBuilder builder = new StringBuilder(hash.Length * 2);
				foreach (byte b in hash)
				{
					builder.Append(b.ToString("x2"));
				}
				return builder.ToString();
			}
		}
	}
}
