using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace FoodSafety.Core.Utilities
{
	public static class StringUtilities
	{
		/// <summary>
		/// Yields at least one chunk, so an empty string gives one empty chunk. maxLength must be
		/// positive.
		/// </summary>
		public static IEnumerable<string> SplitByLength(this string str, int maxLength)
		{
			int index = 0;
			for (; index + maxLength < str.Length; index += maxLength)
				yield return str.Substring(index, maxLength);
			yield return str.Substring(index);
		}

		public static JArray GenerateImageJArray(string encodedImage)
		{
			// Pass in empty string if nothing was passed
			encodedImage = encodedImage ?? string.Empty;

			JArray jsonImageArray = new JArray();
			// Empty input still produces a one-element array.
			var encodedImageArray = encodedImage.SplitByLength(3000).ToArray();

			// Upload a broken up image in 3000 character increments into an array for the api to parse
			foreach (var encodedImageChunk in encodedImageArray)
			{
				jsonImageArray.Add(encodedImageChunk);
			}

			return jsonImageArray;
		}
	}
}
