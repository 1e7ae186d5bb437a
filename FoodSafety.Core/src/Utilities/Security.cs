/*
 * Hashes a string's UTF-8 bytes with SHA-256 and returns the digest as uppercase hexadecimal text.
 */
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;

namespace FoodSafety.Core.Utilities
{
	public class Security
	{
		public static string Sha256Encrypt(string phrase)
		{
			var encoder = new UTF8Encoding();
			var sha256Hasher = new SHA256Managed();
			var hashedDataBytes = sha256Hasher.ComputeHash(encoder.GetBytes(phrase));
			return ByteArrayToString(hashedDataBytes);
		}

		private static string ByteArrayToString(IEnumerable<byte> inputArray)
		{
			var output = new StringBuilder("");
			foreach (var t in inputArray)
			{
				// "X2" writes two uppercase hex digits per byte, so the 32-byte digest becomes a
				// 64-character string.
				output.Append(t.ToString("X2"));
			}
			return output.ToString();
		}
	}
}
