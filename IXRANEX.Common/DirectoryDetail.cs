/*
 * Lists, counts and checks for changes in the subdirectories under the wrapped root directory,
 * re-reading the disk on every call. GetFileSystemObjects walks the tree depth-first and keeps a
 * subdirectory only if it or any of its descendants holds a file matching one of the patterns.
 * Results are keyed by full path in a SortedList, so they come back ordered by path with no
 * duplicates. The counting and change checks recurse through the same tree but keep no state
 * between calls beyond the root.
 */
using System;
using System.IO;
using System.Collections;

namespace IXRANEX.Common
{
	public class DirectoryDetail : FileSystemDetail
	{
		public DirectoryDetail(DirectoryInfo parent)
			: base(parent)
		{
		}

		public override FileSystemInfo[] GetFileSystemObjects(string[] patterns, bool recursive)
		{
			SortedList matches = new SortedList();
			// The root itself is never a candidate; only directories below it can be returned.
			this.AddMatchesToList(matches, this.parent, patterns, recursive);
			
			DirectoryInfo[] directories = new DirectoryInfo[matches.Count];
			for (int i = 0; i < matches.Count; i ++)
			{
				directories[i] = (DirectoryInfo)matches.GetByIndex(i);
			}
			return directories;
		}

		public override bool HasChanged(DateTime compareTime, bool recursive)
		{
			return this.HasChanged(this.parent, compareTime, recursive);
		}
		
		public bool ContainsMatchingFiles(string[] patterns)
		{
			return this.ContainsMatchingFiles(this.parent, patterns);
		}
		
		public int GetMatchingFilesCount(string[] patterns, bool recursive)
		{
			return this.GetMatchingFilesCount(this.Parent, patterns, recursive);
		}
		
		private void AddMatchesToList(SortedList list, DirectoryInfo current, string[] patterns, bool recursive)
		{
			DirectoryInfo[] dirs = current.GetDirectories();
				
			foreach (DirectoryInfo dir in dirs)
			{
				// This check searches the whole subtree, so a folder with no direct matches is
				// still kept when a deeper one matches. For example, with only a\b\x.txt and
				// pattern *.txt, a is kept, and a\b is kept too when recursive. Subtrees that fail
				// the check hold no matches, so skipping them loses nothing.
				if (this.ContainsMatchingFiles(dir, patterns))
				{
					if (! list.ContainsKey(dir.FullName))
					{
						list.Add(dir.FullName, dir);
					}
					
					if (recursive)
					{
						this.AddMatchesToList(list, dir, patterns, true);
					}
				}
			}
		}
		
		private bool ContainsMatchingFiles(DirectoryInfo current, string[] patterns)
		{
			bool result = false;
			
			foreach (string pattern in patterns)
			{
				// Stops at the first pattern with any hit. With an empty patterns array no files
				// match and the result depends only on the subdirectories.
				result = (current.GetFiles(pattern).Length > 0);
				if (result)
				{
					break;
				}
			}

			// Falls back to a depth-first search of subdirectories, so true means a match anywhere
			// below, not just here.
			if (! result)
			{
				DirectoryInfo[] dirs = current.GetDirectories();
				foreach (DirectoryInfo dir in dirs)
				{
					result = this.ContainsMatchingFiles(dir, patterns);
					if (result)
					{
						break;
					}
				}
			}
			return result;
		}

		private int GetMatchingFilesCount(DirectoryInfo current, string[] patterns, bool recursive)
		{
			int result = 0;
			
			foreach (string pattern in patterns)
			{
				// A file matching two patterns is counted once per pattern, because nothing here
				// removes duplicates.
				result = result + current.GetFiles(pattern).Length;
			}

			if (recursive)
			{
				DirectoryInfo[] dirs = current.GetDirectories();
				foreach (DirectoryInfo dir in dirs)
				{
					result = result + this.GetMatchingFilesCount(dir, patterns, recursive);
				}
			}
			
			return result;
		}

		private bool HasChanged(DirectoryInfo current, DateTime compareTime, bool recursive)
		{
			// Only a time strictly later than compareTime counts; an equal time reads as
			// unchanged.
			bool result = (current.LastWriteTime.CompareTo(compareTime) > 0);
			
			if (! result)
			{
				if (recursive)
				{
					DirectoryInfo[] dirs = current.GetDirectories();
					foreach (DirectoryInfo dir in dirs)
					{
						result = this.HasChanged(dir, compareTime, recursive);
						if (result)
						{
							break;
						}
					}
				}
			}
			return result;
		}
	}
}
