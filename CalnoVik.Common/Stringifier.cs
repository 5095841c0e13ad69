using System;

namespace CalnoVik.Common
{
	/// <summary>
	/// Manipulate strings for output.
	/// </summary>
	public class Stringifier
	{
		/// <summary>
		/// Picks the largest binary unit below the value and appends "s" unless the shown number is
		/// exactly 1; e.g. 1536 gives "1.5 kilobytes" and 1024 gives "1 kilobyte".
		/// </summary>
		public static string ConvertBytesToSizeName(long size)
		{
			string sizeName = null;
			double sizeValue = 0;
			string sizeType = null;

			if (size < (int) Math.Pow(2, 10))
			{
				sizeValue = size;
				sizeType = "byte";
			}
			else if (size < (int) Math.Pow(2, 20))
			{
				sizeValue = size / Math.Pow(2, 10);
				sizeType = "kilobyte";
			}
			else if (size < (int) Math.Pow(2, 30))
			{
				sizeValue = size / Math.Pow(2, 20);
				sizeType = "megabyte";
			}
			else
			{
				sizeValue = size / Math.Pow(2, 30);
				sizeType = "gigabyte";
			}

			string format = null;
			// Whole values print with no decimal; others are rounded to one decimal place.
			if (sizeValue == (int) sizeValue)
			{
				format = "##########0";
			}
			else
			{
				format = "##########.0";
			}

			sizeName = sizeValue.ToString(format) + " " + sizeType;
			if (sizeValue != 1)
			{
				sizeName = sizeName + "s";
			}

			return sizeName;
		}

        /// <summary>
        /// Cuts to maxLength characters and appends "...", so the result can be up to three
        /// characters longer; null is returned unchanged.
        /// </summary>
        public static string GetShortenedLongText(string longText, int maxLength)
		{
			if (longText != null && longText.Length > maxLength)
			{
				longText = longText.Substring(0, maxLength) + "...";
			}
			return longText;
		}

		/// <summary>
		/// Keeps text up to the minIntialOccurrences-th separator and from the
		/// minFinalOccurrences-th separator counted from the end, joined by "..."; e.g. "a\b\c\d\e"
		/// with 1 and 1 gives "a\...\e". The text is left as is when it already fits or has too few
		/// separators.
		/// </summary>
		public static string GetShortenedLongText(string longText, int maxLength, string separator, 
			int minIntialOccurrences, int minFinalOccurrences)
		{
			string processedLongText = longText;
			int longTextLength = longText.Length;
			
			if (longTextLength > maxLength)
			{
				string finalPortionLongText = null;
				int numberOfOccurrences = 0;
				int firstIndexOf = longText.IndexOf(separator);
				while (firstIndexOf != -1 && numberOfOccurrences < minIntialOccurrences)
				{
					numberOfOccurrences++;
					if (numberOfOccurrences < minIntialOccurrences)
					{
						firstIndexOf = longText.IndexOf(separator, firstIndexOf+1);
					}
				}
				if (numberOfOccurrences >= minIntialOccurrences)
				{
					// The +1 assumes a one-character separator.
					finalPortionLongText = longText.Substring(firstIndexOf+1);
					numberOfOccurrences = 0;
					int lastLastIndexOf = finalPortionLongText.LastIndexOf(separator);
					while (lastLastIndexOf != -1 && numberOfOccurrences < minFinalOccurrences)
					{
						numberOfOccurrences++;
						if (numberOfOccurrences < minFinalOccurrences)
						{
							lastLastIndexOf = finalPortionLongText.LastIndexOf(separator, lastLastIndexOf-1);
						}
					}					
					if (numberOfOccurrences >= minFinalOccurrences)
					{
						// The tail keeps its leading separator, so the separator appears on both
						// sides of "...".
						processedLongText = longText.Substring(0, (firstIndexOf + 1))
							+ "..."
							+ finalPortionLongText.Substring(lastLastIndexOf);
					}
				}
			}
			return processedLongText;
		}
	}
}
