using System.Collections;
using System.IO;

namespace CalnoVik.Common
{
	/// <summary>
	/// Get details of a file or files.
	/// </summary>
	public class FileDetail : FileSystemDetail
	{
		public FileDetail(DirectoryInfo parent) : base(parent)
		{
		}

        /// <summary>
        /// Returns matching files ordered by full path, with no duplicates.
        /// </summary>
        public override FileSystemInfo[] GetFileSystemObjects(string[] patterns, bool recursive)
        {
            SortedList results = new SortedList();
            AddMatchesToList(results, parent, patterns, recursive);
            FileInfo[] fileInfos = new FileInfo[results.Count];
            for (int i = 0; i < results.Count; i++)
            {
                fileInfos[i] = (FileInfo) results.GetByIndex(i);
            }
            return fileInfos;
        }

		private void AddMatchesToList(SortedList list, DirectoryInfo current, 
            string[] patterns, bool recursive)
		{
			foreach (string pattern in patterns)
			{
                FileInfo[] fileInfos = current.GetFiles(pattern);
                foreach (FileInfo fileInfo in fileInfos)
                {
                    // A file that matches several patterns is added only once.
                    if (!list.ContainsKey(fileInfo.FullName))
                    {
                        list.Add(fileInfo.FullName, fileInfo);
                    }
                }
			}
            // Recursion visits every subdirectory, so deep trees cost one pattern scan per folder.
            if (recursive)
            {
                DirectoryInfo[] dirInfos = current.GetDirectories();
                foreach (DirectoryInfo dirInfo in dirInfos)
                {
                    AddMatchesToList(list, dirInfo, patterns, recursive);
                }
            }
        }    
    }
}
