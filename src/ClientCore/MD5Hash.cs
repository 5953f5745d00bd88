/*
 * Computes MD5 digests as lowercase hex text and checks them against an expected hash string.
 */
using LitJson;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ClientCore
{
	public static class MD5Hash
	{
		public static string Get(string input)
		{
			// The string is encoded with Encoding.Default, so a stored hash matches only if it was
			// made from the same byte encoding.
			return Get(Encoding.Default.GetBytes(input));
		}

		public static string Get(byte[] input)
		{
			byte[] value;
			using (MD5 mD = MD5.Create())
			{
				value = mD.ComputeHash(input);
			}
			StringBuilder stringBuilder = new StringBuilder();
			byte[] value2 = value;
			for (int i = 0; i < value2.Length; i++)
			{
				byte b = value2[i];
				// Each byte gives two hex digits, so the 16-byte digest becomes 32 characters.
				stringBuilder.Append(b.ToString("x2"));
			}
			return stringBuilder.ToString();
		}

		public static string Get(Stream stream)
		{
			byte[] value;
			using (MD5 mD = MD5.Create())
			{
				// Hashes from the stream's current position to its end.
				value = mD.ComputeHash(stream);
			}
			StringBuilder stringBuilder = new StringBuilder();
			byte[] value2 = value;
			for (int i = 0; i < value2.Length; i++)
			{
				byte b = value2[i];
				stringBuilder.Append(b.ToString("x2"));
			}
			return stringBuilder.ToString();
		}

		public static bool Verify(string input, string hash)
		{
			string value = Get(input);
			// The comparison ignores case, so an uppercase hex hash also matches.
			StringComparer @default = StringComparer.OrdinalIgnoreCase;
			return 0 == @default.Compare(value, hash);
		}

		public static bool Verify(byte[] input, string hash)
		{
			string value = Get(input);
			StringComparer @default = StringComparer.OrdinalIgnoreCase;
			return 0 == @default.Compare(value, hash);
		}

		public static bool Verify(Stream input, string hash)
		{
			string value = Get(input);
			StringComparer @default = StringComparer.OrdinalIgnoreCase;
			return 0 == @default.Compare(value, hash);
		}
	}
}
