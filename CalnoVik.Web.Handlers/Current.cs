/*
 * Holds the theme name, passed to the base class, and the directory or file the template is
 * working on. EmbeddedForEach sets it for each listed item, so template scripts reading Directory
 * or File see that item.
 */
using System.IO;

namespace CalnoVik.Web.Handlers
{
	public class Current : CalnoVik.Scripting.Current
	{
		private System.IO.DirectoryInfo directory;
		private System.IO.FileInfo file;


		public Current(string themeName) : base(themeName)
		{

		}

		internal void SetDirectory(System.IO.DirectoryInfo directory)
		{
			this.directory = directory;
		}

		internal void SetFile(System.IO.FileInfo file)
		{
			this.file = file;
		}
		internal void SetFileSystemObject(System.IO.FileSystemInfo fso)
		{
			if (fso.GetType().Name == "DirectoryInfo")
			{
				directory = ((System.IO.DirectoryInfo) fso);
			}
			else
			{
				file = ((System.IO.FileInfo) fso);
			}
		}
		public System.IO.DirectoryInfo Directory
		{
			get
			{
				return directory;
			}
		}
		public System.IO.FileInfo File
		{
			get
			{
				return file;
			}
		}
	}
}
