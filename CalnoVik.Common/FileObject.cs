using System;
using System.IO;
using Microsoft.Win32;

namespace CalnoVik.Common
{
	/// <summary>
	/// Retrieve information about a File.
	/// </summary>
	public class FileObject
	{
		/// <summary>
		/// Looks the extension up in the registry's class keys; returns null when the path is null,
		/// has no dot, or no content type is registered.
		/// </summary>
		public static string GetContentType(string path)
		{
			string extension = null;
			string contentType    = null;
			int extensionIndex = -1;
            if (path != null)
            {
                extensionIndex = path.LastIndexOf(".");
            }
			if (extensionIndex > -1)
			{
				extension = path.Substring(extensionIndex);
				RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension);
				if (key != null)
				{
					if (key.GetValue("Content Type") != null)
					{
						contentType = key.GetValue("Content Type").ToString();
					}
					// Closed only after the value is read, so the registry handle is not left
					// open.
					key.Close();
				}
			}
			return contentType;
		}

        /// <summary>
        /// Paths holding a colon are treated as absolute and returned unchanged. A leading
        /// backslash resolves against rootPath, a plain name against currentPath, and each leading
        /// "..\" climbs one parent of currentPath.
        /// </summary>
        public static string GetRelativeFilename(string rootPath, string currentPath, string filename)
        {
            if (filename.IndexOf(":") == -1)
            {
                // An empty filename makes this Substring throw.
                if (filename.Substring(0, 1) == "\\")
                {
                    // Drops one backslash so the joined path does not hold two.
                    if (rootPath != null && rootPath.Substring(rootPath.Length-1) == "\\")
                    {
                        filename = filename.Substring(1);
                    }
                    filename = rootPath + filename;
                }
                else if (filename.IndexOf("..\\") == -1)
                {
                    if (currentPath != null && currentPath.Substring(currentPath.Length-1) != "\\")
                    {
                        filename = "\\" + filename;
                    }
                    filename = currentPath + filename;
                }
                else
                {
                    DirectoryInfo current = new DirectoryInfo(currentPath);
                    while (filename.IndexOf("..\\") > -1)
                    {
                        // Strips one "..\" per loop, so these are expected only at the start of
                        // the name.
                        filename = filename.Substring(3);
                        current = current.Parent;
                    }
                    if (current.FullName != null && current.FullName.Substring(current.FullName.Length-1) != "\\")
                    {
                        filename = "\\" + filename;
                    }
                    filename = current.FullName + filename;
                }
            }
            return filename;
        }

        public static string GetFileText(string filename)
        {
            TextReader reader = File.OpenText(filename);
            string fileText = reader.ReadToEnd();
            reader.Close();
            return fileText;
        }
	}
}
