/*
 * Produces time strings: a local timestamp split into yyyyMMdd and HHmmss parts, and a 12-hour
 * am/pm form of an HHmm-style string. ParseTime cuts its input into two-character chunks and uses
 * only the first two, as hours and minutes.
 */
using System;
using System.Collections.Generic;

namespace FoodSafety.Core.Utilities
{
	public class TimeUtilities
	{
		public static Tuple<string, string> TimeStamp()
		{
			var now = DateTime.Now;
			var date = now.ToString("yyyyMMdd");
			var time = now.ToString("HHmmss");

			return Tuple.Create(date, time);
		}

		public static string ParseTime(string dbcTime)
		{
			if (string.IsNullOrEmpty(dbcTime))
				return "";

			var result = SplitStringIntoChunks(dbcTime, 2);

			var count = 0;
			var hours = "";
			var minutes = "";

			foreach (var t in result)
			{
				if (count == 0)
					hours = t;
				else if (count == 1)
					minutes = t;
				else
					break;
				count++;
			}

			var meridian = "am";
			var tempHours = int.Parse(hours);
			// Only hours above 12 are reduced, so "1430" gives "2:30 pm", "1200" stays "12:00 pm",
			// and "0930" keeps its zero as "09:30 am".
			if (tempHours >= 12)
			{
				meridian = "pm";
				if (tempHours > 12)
				{
					tempHours -= 12;
					hours = tempHours.ToString() ?? "";
				}
			}

			return hours + ":" + minutes + " " + meridian;
		}

		static IEnumerable<string> SplitStringIntoChunks(string text, int chunkSize)
		{
			for (var offset = 0; offset < text.Length; offset += chunkSize)
			{
				var nextChunkSize = Math.Min(chunkSize, text.Length - offset);
				yield return text.Substring(offset, nextChunkSize);
			}
		}
	}
}
