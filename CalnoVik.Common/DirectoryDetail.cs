using System;
using System.Collections;
using System.IO;

namespace CalnoVik.Common
{
	/// <summary>
	/// Provides directory information.
	/// </summary>
	public class DirectoryDetail : FileSystemDetail
	{
		public DirectoryDetail(DirectoryInfo parent) : base(parent)
		{
		}

        /// <summary>
        /// Returns subfolders that hold matching files at any depth, ordered by full path.
        /// </summary>
        public override FileSystemInfo[] GetFileSystemObjects(string[] patterns, bool recursive)
        {
            SortedList results = new SortedList();
            AddMatchesToList(results, parent, patterns, recursive);
            DirectoryInfo[] dirInfos = new DirectoryInfo[results.Count];
            for (int i = 0; i < results.Count; i++)
            {
                dirInfos[i] = (DirectoryInfo) results.GetByIndex(i);
            }
            return dirInfos;
        }

        public override bool HasChanged(DateTime compareTime, bool recursive)
        {
            return HasChanged(parent, compareTime, recursive);
        }

        public bool ContainsMatchingFiles(string[] patterns)
		{
            return ContainsMatchingFiles(parent, patterns);
		}

		public int GetMatchingFilesCount(string[] patterns, bool recursive)
		{
            return GetMatchingFilesCount(parent, patterns, recursive);
		}

        /// <summary>
        /// Folders with no matching files anywhere below are neither listed nor entered.
        /// </summary>
        private void AddMatchesToList(SortedList list, DirectoryInfo current, string[] patterns, bool recursive)
        {
            DirectoryInfo[] dirInfos = current.GetDirectories();
            foreach (DirectoryInfo dirInfo in dirInfos)
            {
                if (ContainsMatchingFiles(dirInfo, patterns))
                {
					if (!list.ContainsKey(dirInfo.FullName))
					{
                        list.Add(dirInfo.FullName, dirInfo);
                    }
                    if (recursive)
                    {
                        AddMatchesToList(list, dirInfo, patterns, true);
                    }
                }
            }
		}

		/// <summary>
		/// True when this folder or any descendant has a file matching any pattern; stops at the
		/// first hit.
		/// </summary>
		private bool ContainsMatchingFiles(DirectoryInfo current, string[] patterns)
		{
			bool containsMatchingFiles = false;
			foreach (string pattern in patterns)
			{
				containsMatchingFiles = (current.GetFiles(pattern).Length > 0);
				if (containsMatchingFiles) break;
			}
           	if (!containsMatchingFiles)
            {
                DirectoryInfo[] dirs = current.GetDirectories();
                foreach (DirectoryInfo dir in dirs)
                {
                    containsMatchingFiles =  ContainsMatchingFiles(dir, patterns);
                    if (containsMatchingFiles) break;
                }
			}
			return containsMatchingFiles;
		}

		/// <summary>
		/// A file that matches several patterns is counted once per pattern.
		/// </summary>
		private int GetMatchingFilesCount(DirectoryInfo current, string[] patterns, bool recursive)
		{
			int fileCount = 0;
			foreach (string pattern in patterns)
			{
				fileCount = fileCount + current.GetFiles(pattern).Length;
			}
			if (recursive)
			{
				DirectoryInfo[] dirs = current.GetDirectories();
				foreach (DirectoryInfo dir in dirs)
				{
					fileCount = fileCount + GetMatchingFilesCount(dir, patterns, recursive);
				}
			}
			return fileCount;
		}

		/// <summary>
		/// True when this folder or, when recursive, any descendant was written after compareTime.
		/// Folder write times change when entries are added or removed, not when file contents
		/// change.
		/// </summary>
		private bool HasChanged(DirectoryInfo current, DateTime compareTime, bool recursive)
		{
			bool change = (current.LastWriteTime.CompareTo(compareTime) > 0);
			if (!change)
			{
				if (recursive)
				{
					DirectoryInfo[] dirs = current.GetDirectories();
					foreach (DirectoryInfo dir in dirs)
					{
						change =  HasChanged(dir, compareTime, recursive);
						if (change) break;
					}
				}
			}
            return change;
		}
	}
}
