/*
 * Resolves a possibly relative Windows path against a base directory and reads a whole text file
 * into a string.
 */
using System;
using System.IO;

namespace IXRANEX.Common
{
	public class FileObject
	{
		public static string GetRelativeFilename(string currentPath, string filename)
		{
			string result = filename;
			// A colon anywhere marks the name as absolute (drive-qualified), and it is returned
			// unchanged.
			if (result.IndexOf(":") == -1)
			{
				if (result.IndexOf("..\\") == -1)
				{
					if (currentPath != null)
					{
						if (currentPath.Substring(currentPath.Length - 1) != @"\")
						{
							result = @"\" + result;
						}
					}
					// Example: "C:\data" and "x.txt" give "C:\data\x.txt". With a null currentPath
					// the concatenation yields filename unchanged.
					result = currentPath + result;
				}
				else
				{
					DirectoryInfo parent = new DirectoryInfo(currentPath);
					// Each pass drops three characters and climbs one level. Example: from
					// C:\x\y\z, "..\..\a.txt" becomes "a.txt" at C:\x, giving "C:\x\a.txt".
					while (result.IndexOf("..\\") > -1)
					{
						result = result.Substring(3);
						parent = parent.Parent;
					}
					
					if (parent.FullName != null && parent.FullName.Substring(parent.FullName.Length - 1) != @"\")
					{
						result = @"\" + result;
					}
					
					result = parent.FullName + result;
				}
			}
			return result;
		}
		
		public static string GetFileText(string filename)
		{
			TextReader tr = File.OpenText(filename);
			string text = tr.ReadToEnd();
			tr.Close();
			return text;
		}
	}
}
