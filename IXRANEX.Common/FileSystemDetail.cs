/*
 * Base class that holds the root directory its subclasses search with wildcard patterns. The
 * one-argument GetFileSystemObjects is a non-recursive shortcut to the abstract overload.
 */
using System;
using System.IO;

namespace IXRANEX.Common
{
	public abstract class FileSystemDetail
	{
		protected DirectoryInfo parent;
		
		public FileSystemDetail(DirectoryInfo parent)
		{
			this.parent = parent;
		}

		public DirectoryInfo Parent
		{
			get 
			{
				return this.parent;
			}
		}
		
		public FileSystemInfo[] GetFileSystemObjects(string[] patterns)
		{
			return this.GetFileSystemObjects(patterns, false);
		}

		public virtual bool HasChanged(DateTime compareTime, bool recursive)
		{
			// Default check looks only at the root's own time and ignores recursive; a later time
			// counts, an equal one does not.
			return (this.parent.LastWriteTime.CompareTo(compareTime) > 0);
		}
		
		public abstract FileSystemInfo[] GetFileSystemObjects(string[] patterns, bool recursive);
	}
}
