/*
 * Holds the directory and file the template is currently working on, next to whatever the
 * scripting base class keeps for the theme. The internal setters fill these fields and the
 * read-only properties expose them.
 */
namespace IXRANEX.Web.Handlers
{
	using System.IO;
	
	public class Current : CalnoVik.Scripting.Current
	{
		private DirectoryInfo	directory = null;
		private FileInfo			file = null;

		public Current (string themeName) : base(themeName)
		{
		}

		internal void SetDirectory (DirectoryInfo directory)
		{
			this.directory = directory;
		}

		internal void SetFile (FileInfo file)
		{
			this.file = file;
		}

		internal void SetFileSystemObject (FileSystemInfo fso)
		{
			// Any object whose runtime type is not exactly DirectoryInfo is cast to FileInfo, so
			// any other FileSystemInfo subclass throws InvalidCastException here.
			if (fso.GetType().Name == "DirectoryInfo")
			{
				this.directory = (DirectoryInfo)fso;
			}
			else
			{
				this.file = (FileInfo)fso;
			}
		}

		public DirectoryInfo Directory
		{
			get { return this.directory; }
		}

		public FileInfo File
		{
			get { return this.file; }
		}
	}
}
