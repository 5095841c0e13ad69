/*
 * Maps request URLs to files on disk and answers lookups the response needs: content types, ETags,
 * decoded paths and the connection log. The constructor reads wwwroot, the default content type
 * and the virtual directory table from settings. MapPath routes a decoded path either into a
 * matching virtual directory or under wwwroot, and EnsureWithin throws when the result lands
 * outside that base.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;

using Microsoft.Win32;

using IXRANEX.Common;
using IXRANEX.Configuration;
using IXRANEX.Licensing;

namespace IXRANEX.Web
{
	public class HttpServerUtility : LicensedClass
	{
		private HttpContext						context;
		private NameValueCollection				virtualDirs;
		private string							defaultContentType;
		private string							wwwroot;
		
		#region Constructor(s)

		internal HttpServerUtility( HttpContext context, SettingsManager settingsManager )
		{
			this.context					= context;

			wwwroot							= (string) settingsManager.GetSettings("//system/server/standardDirs", null, "wwwroot").GetValue("path", false, true, typeof(string), 1, 255);
			defaultContentType				= (string) settingsManager.GetSettings("//system", null, "server").GetValue("defaultContentType", false, true, typeof(string), 1, 255, "application/octet-stream");


			virtualDirs = new NameValueCollection();

			SettingsList		dirList		= settingsManager.GetSettingsList("//system/server/virtualDirs");

			foreach( Settings dirSetting in dirList )
			{
				virtualDirs.Add( (string) dirSetting.GetValue("directoryName", false, true, typeof(string), 1, 255), (string) dirSetting.GetValue("path", false, true, typeof(string), 1, 255) );
			}
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// Appends a two-line entry: the time, remote address, method and URL, then the status
		/// number and user agent. Nothing is written without a log file, and any failure while
		/// writing is ignored.
		/// </summary>
		internal void LogConnection()
		{
			string		data	= DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " " + context.Request.RemoteIP + " " + context.Request.RequestMethod + " " + context.Request.RequestedFile.Url + "\r\n" + (int) context.Response.StatusCode + " " + context.Request.ServerVariables["user-agent"];

			if( context.LogFile != null )
			{
				try
				{
					TextWriter		log		= File.AppendText( context.LogFile );

					log.WriteLine( data );
					log.Close();
				}
				catch
				{
				}
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Returns the MD5 of the given text as 32 lowercase hex characters, so the same name
		/// always yields the same tag.
		/// </summary>
		public string GenerateETag( string name )
		{
			MD5				md5				= new MD5CryptoServiceProvider();
				
			byte[]			bytes			= md5.ComputeHash( Encoding.UTF8.GetBytes(name) );
			StringBuilder	hash			= new StringBuilder(100);
			
			for( int counter = 0; counter < bytes.Length; counter++ )
			{
				hash.Append( bytes[counter].ToString("x2") );
			}

			return hash.ToString();
		}

		public string GetContentType()
		{
			return GetContentType(null);
		}

		/// <summary>
		/// Looks up the part from the last dot, such as .mp3, under HKEY_CLASSES_ROOT and uses its
		/// Content Type value. A path without a dot, a missing key or a missing value gives the
		/// configured default.
		/// </summary>
		public string GetContentType( string path )
		{
			string		extension			= null;
			string		contentType			= defaultContentType;

			int			pos					= -1;

			if( path != null )
			{
				pos						= path.LastIndexOf(".");
			}

 			if( pos > -1 )
			{
				extension					= path.Substring(pos);

				RegistryKey		fileType	= Registry.ClassesRoot.OpenSubKey(extension);

				if( fileType != null )
				{
					if( fileType.GetValue("Content Type") != null )
					{
						contentType					= fileType.GetValue("Content Type").ToString();
					}

					fileType.Close();
				}
			}

			return contentType;
		}

		/// <summary>
		/// Compares the text after the leading slash with each virtual directory name, ignoring
		/// case, and requires the path to be longer than the name. When several names match, the
		/// last in the table wins; the root path never matches.
		/// </summary>
		public string GetVirtualDirectoryMatch( string path )
		{
			string		result			= null;
			
			if( path != "/" )
			{
				string[]		dirNames	= virtualDirs.AllKeys;

				foreach( string dirName in dirNames )
				{
					if( path.Length > dirName.Length && path.Substring(1, dirName.Length).ToLower() == dirName.ToLower() )
					{
						result = dirName;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Decodes HTML entities first and then percent escapes. Each run of escapes is replaced
		/// wherever it occurs in the string, and scanning resumes one character after the run's
		/// start.
		/// </summary>
		public string HtmlDecode( string s )
		{
			s = HttpUtility.HtmlDecode( s );

			int					index		= s.IndexOf("%");

			while( index != -1 )
			{
				if( Uri.IsHexEncoding( s, index ) )
				{
					// Decode a run of escapes together, as one character may take several UTF-8 bytes.
					int				end			= index;
					MemoryStream	bytes		= new MemoryStream();

					while( Uri.IsHexEncoding( s, end ) )
					{
						bytes.WriteByte( (byte) Uri.HexUnescape( s, ref end ) );
					}

					s = s.Replace( s.Substring(index, end - index), Encoding.UTF8.GetString(bytes.ToArray()) );
				}
				
				index = s.IndexOf("%", index + 1);
			}

			return s;
		}

		public string HtmlEncode( string s )
		{
			return HttpUtility.HtmlEncode(s).Replace("\\", "/").Replace(" ", "%20");
		}

		/// <summary>
		/// For a virtual directory named music with path D:\Media\, "/music/a/b.mp3" maps to
		/// D:\Media\a\b.mp3, since the configured path is joined without adding a separator. Any
		/// other path goes under wwwroot with a trailing backslash, so "/docs/x" becomes wwwroot +
		/// "docs\x\".
		/// </summary>
		public string MapPath( string path )
		{
			path = HtmlDecode(path);

			if( path == "/" )
			{
				path = wwwroot;
			}
			else
			{
				string		match	= GetVirtualDirectoryMatch( path );

				if( match != null )
				{
					string				subPath		= null;

					if( path.Length > match.Length )
					{
						subPath = path.Substring(match.Length + 1).Replace( "/", "\\" );
					}

					path				= virtualDirs[match] + subPath;

					EnsureWithin( path, virtualDirs[match] );
				}
				else
				{
					path = wwwroot + path.Substring(1).Replace( "/", "\\" );
					
					if( path.Substring(path.Length - 1) != "\\" )
					{
						path += "\\";
					}

					EnsureWithin( path, wwwroot );
				}
			}

			return path;
		}

		/// <summary>
		/// Both paths are made absolute and given a trailing separator, so C:\www2\ does not count
		/// as inside C:\www\. The comparison ignores case. A path like "/../secret" resolves above
		/// the base and throws UnauthorizedAccessException.
		/// </summary>
		private static void EnsureWithin( string path, string baseDir )
		{
			string		root	= Path.GetFullPath( (baseDir == null || baseDir.Length == 0) ? "." : baseDir );
			string		full	= Path.GetFullPath( path.Length == 0 ? "." : path );

			if( !root.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
			{
				root += Path.DirectorySeparatorChar;
			}

			if( !full.EndsWith( Path.DirectorySeparatorChar.ToString() ) )
			{
				full += Path.DirectorySeparatorChar;
			}

			if( !full.StartsWith( root, StringComparison.OrdinalIgnoreCase ) )
			{
				throw new UnauthorizedAccessException("The requested path lies outside its base directory.");
			}
		}

		#endregion

		#region Public Properties

		public LicenseType AppLicenseType
		{
			get
			{
				return context.AppLicenseType;
			}
		}

		public string DefaultContentType
		{
			get
			{
				return defaultContentType;
			}
		}

		public string Wwwroot
		{
			get
			{
				return wwwroot;
			}
		}
		#endregion
	}
}
