/*
 * Collects files matching any of the patterns from the wrapped directory and, when recursive, from
 * every subdirectory beneath it. Results are keyed by full path in a SortedList, so a file matched
 * by several patterns appears once and the array is ordered by path.
 */
using System.IO;
using System.Collections;

namespace IXRANEX.Common
{
	public class FileDetail : FileSystemDetail
	{
		public FileDetail(DirectoryInfo parent)
			: base(parent)
		{
		}
		
		public override FileSystemInfo[] GetFileSystemObjects(string[] patterns, bool recursive)
		{
			SortedList matches = new SortedList();
			this.AddMatchesToList(matches, this.parent, patterns, recursive);

			FileInfo[] files = new FileInfo[matches.Count];
			for (int i = 0; i < matches.Count; i ++)
			{
				files[i] = (FileInfo)matches.GetByIndex(i);
			}
			return files;
		}
		
		private void AddMatchesToList(SortedList list, DirectoryInfo current, string[] patterns, bool recursive)
		{
			foreach (string pattern in patterns)
			{
				FileInfo[] files = current.GetFiles(pattern);
				foreach (FileInfo file in files)
				{
					if (! list.ContainsKey(file.FullName))
					{
						list.Add(file.FullName, file);
					}
				}
			}			
			
			if (recursive)
			{
				DirectoryInfo[] dirs = current.GetDirectories();
				foreach (DirectoryInfo dir in dirs)
				{
					// Descent here is unconditional: every subdirectory is visited whether or not
					// it holds matches.
					this.AddMatchesToList(list, dir, patterns, recursive);
				}
			}
		}
	}
}
