// String helpers for parsing data text and formatting labels.
using System;
using System.Globalization;

namespace Evsalor.Utils
{
	public static class StringExtensions
	{
		/// <summary>
		/// Splits text at the first separator: parameter is the part before it, rest the part
		/// after. Without a separator, parameter is the whole text and rest is empty.
		/// </summary>
		public static void ParseParameter(this string text, string separator, out string parameter, out string rest)
		{
			int separatorIndex = text.IndexOf(separator, StringComparison.Ordinal);
			if (separatorIndex != -1)
			{
				parameter = text.Substring(0, separatorIndex);
				rest = text.Substring(separatorIndex + separator.Length);
			}
			else
			{
				parameter = text;
				rest = string.Empty;
			}
		}

		/// <summary>
		/// Capitalises the first letter of every word, e.g. "every turn" gives "Every Turn".
		/// </summary>
		public static string ToTitleCase(this string text)
		{
			return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text);
		}
	}
}
