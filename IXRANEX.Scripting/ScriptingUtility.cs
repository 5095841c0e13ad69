/*
 * Gives scripts, through the Util global item, helpers that pass their arguments straight on to
 * shared formatting and directory routines.
 */
namespace IXRANEX.Scripting {
	using System;
	using System.IO;
	using IXRANEX.Common;

	public class ScriptingUtility {
		public string ConvertBytesToSizeName( long size) {
			return Stringifier.ConvertBytesToSizeName( size);
		}

		public string GetShortenedLongText( string longText, int maxLength, string separator, int minIntialOccurrences, int minFinalOccurrences) {
			return Stringifier.GetShortenedLongText( longText, maxLength, separator, minIntialOccurrences, minFinalOccurrences);
		}

		public int GetMatchingFilesCount( DirectoryInfo directory, string patterns, bool recursive) {
			// Patterns arrive as one semicolon-separated string, so "*.txt;*.log" becomes two
			// patterns and an empty string becomes one empty pattern.
			return new DirectoryDetail( directory).GetMatchingFilesCount( patterns.Split(';'), recursive);
		}
	}
}
