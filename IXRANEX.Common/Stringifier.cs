/*
 * Formatting helpers. One turns a byte count into a readable size with a 1024-based unit and a
 * pluralised name. The other shortens a long separator-delimited string by replacing its middle
 * with "...", keeping a set number of leading and trailing segments.
 */
using System;

namespace IXRANEX.Common
{
	public class Stringifier
	{
		//********************************************************
		public static string ConvertBytesToSizeName(long size)
		{
			string result = null;

			double convertedValue = 0;
			string name = null;
			// Thresholds are 1024, 1024² and 1024³. Gigabyte is the largest unit, so larger sizes
			// show as many gigabytes.
			if (size < 1024)
			{
				convertedValue = size;
				name = "byte";
			}
			else if (size < 1048576)
			{
				convertedValue = size / 1024.0;
				name = "kilobyte";
			}
			else if (size < 1073741824)
			{
				convertedValue = size / 1048576.0;
				name = "megabyte";
			}
			else
			{
				convertedValue = size / 1073741824.0;
				name = "gigabyte";
			}
			
			string formatNumeric = null;
			// Whole values show no decimals and others show one. For example, 1536 gives "1.5
			// kilobytes" and 1024 gives "1 kilobyte".
			if (convertedValue == (int)convertedValue)
			{
				formatNumeric = "##########0";
			}
			else
			{
				formatNumeric = "##########.0";
			}
			
			result = convertedValue.ToString(formatNumeric) + " " + name;
			// Only an exact value of 1 stays singular, so 0 gives "0 bytes".
			if (convertedValue != 1)
			{
				result = result + "s";
			}
			
			return result;
		}
		
		//********************************************************
		public static string GetShortenedLongText(string longText, int maxLength, string separator, int minIntialOccurrences, int minFinalOccurrences)
		{
			string result = longText;
			
			int longTextLength = longText.Length;
			// maxLength only decides whether to shorten; the result is not trimmed to fit it. With
			// too few separators the text comes back unchanged.
			if (longTextLength > maxLength)
			{
				string partialText = null;
				int foundInstances = 0;

				//get the first few intial occurrences away from the max length right now
				int subStringIndex = longText.IndexOf(separator);
				// Finds the minIntialOccurrences-th separator. Example: for "C:\a\b\c\d\file.txt"
				// with separator "\", 2 leading and 1 trailing occurrences, this stops at index 4.
				while (subStringIndex != -1 && foundInstances < minIntialOccurrences)
				{
					foundInstances ++;
					if (foundInstances < minIntialOccurrences)
					{
						subStringIndex = longText.IndexOf(separator, subStringIndex + 1);
					}
				}
				
				if (foundInstances >= minIntialOccurrences)
				{
					partialText = longText.Substring(subStringIndex + 1);
					foundInstances = 0;
					
					//get the last few final occurrences away from the max length left
					int lastIndex = partialText.LastIndexOf(separator);
					while (lastIndex != -1 && foundInstances < minFinalOccurrences)
					{
						foundInstances ++;
						if (foundInstances < minFinalOccurrences)
						{
							lastIndex = partialText.LastIndexOf(separator, lastIndex - 1);
						}
					}
					
					if (foundInstances >= minFinalOccurrences)
					{
						// Continuing the example, partialText is "b\c\d\file.txt" with its last
						// separator at 5, giving "C:\a\" + "..." + "\file.txt".
						result = longText.Substring(0, subStringIndex + 1) + "..." + partialText.Substring(lastIndex);
					}
				}
			}
			return result;
		}
	}
}
