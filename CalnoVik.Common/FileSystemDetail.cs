using System;
using System.IO;

namespace CalnoVik.Common
{
	/// <summary>
	/// Provides file and directory information.
	/// </summary>
	public abstract class FileSystemDetail
	{
		/// <summary>
		/// The directory every query starts from.
		/// </summary>
		protected DirectoryInfo parent;

        public abstract FileSystemInfo[] GetFileSystemObjects(string[] patterns, bool recursive);
		
		public FileSystemDetail(DirectoryInfo parent)
		{
			this.parent = parent;
		}

		public FileSystemInfo[] GetFileSystemObjects(string[] patterns)
		{
			return GetFileSystemObjects(patterns, false);
		}

        /// <summary>
        /// Checks only the parent's own write time; recursive is ignored here and used by
        /// overrides.
        /// </summary>
        public virtual bool HasChanged(DateTime compareTime, bool recursive)
        {
            return (parent.LastWriteTime.CompareTo(compareTime) > 0);
        }

    	public DirectoryInfo Parent
		{
    		get { return parent; }
		}
	}
}
