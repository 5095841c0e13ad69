using System;
using System.IO;
using System.Collections.Specialized;
using System.Text;
using System.Globalization;
using System.Security.Cryptography;
using CalnoVik.Common;
using CalnoVik.Configuration;
using CalnoVik.Licensing;

namespace CalnoVik.Web
{
    /// <summary>
    /// Responsible for handling general server related functions
    /// such as Log File writing, Content-Type determination, etc.
    /// </summary>
    public class HttpServerUtility : LicensedClass
    {
        #region Fields

        #region Other

        private HttpContext context;
        private NameValueCollection virtualDirs;
        private string defaultContentType;
        private string wwwroot;

        #endregion

        #endregion

        #region Constructors & Destructors

        internal HttpServerUtility(HttpContext context, SettingsManager settingsManager)
        {
            this.context = context;
            wwwroot = (string)settingsManager.GetSettings(
                "//system/server/standardDirs",null,"wwwroot").GetValue(
                "path",false,true,typeof(System.String),1,255);
            this.defaultContentType = (string)settingsManager.GetSettings(
                "//system",null,"server").GetValue("defaultContentType",false,
                true,typeof(System.String),1,255,"application/octet-stream");
            virtualDirs = new NameValueCollection();
            SettingsList vDirSettingsList = settingsManager.GetSettingsList("//system/server/virtualDirs");
            foreach(Settings vDir in vDirSettingsList)
            {
                virtualDirs.Add((string)vDir.GetValue(
                    "directoryName",false,true,typeof(System.String),1,255),
                    (string)vDir.GetValue("path",false,true,typeof(System.String),1,255));
            }
        }

        #endregion

        #region Internal Methods

        #region LogConnection

        internal void LogConnection()
        {
            string logEntry = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss")
                + " " + context.Request.RemoteIP + " "
                + context.Request.RequestMethod + " "
                + context.Request.RequestedFile.Url + "\r\n"
                + ((int)context.Response.StatusCode).ToString() 
                + " " + context.Request.ServerVariables["user-agent"];

            if(context.LogFile != null)
            {
                try
                {
                    TextWriter outFile = File.AppendText(context.LogFile);
                    outFile.WriteLine(logEntry);
                    outFile.Close();
                }
                catch{} // Ignore any exceptions writing to the log file
            }
        }
        #endregion

        #endregion

        #region Public Methods

        #region GenerateETag
        /// <summary>
        /// Generate a MD5 Hash based entity tag for a given string such as a filename
        /// </summary>
        /// <param name="name">A string to generate the ETag for</param>
        /// <returns>An ETag value</returns>
        public string GenerateETag(string name)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(name));
            StringBuilder eTag = new StringBuilder(100);
            for(int b = 0; b < hash.Length; b++)
            {
                eTag.Append(hash[b].ToString("x2"));
            }
            return eTag.ToString();
        }
        #endregion

        #region GetContentType
        /// <summary>
        /// Get's the default content type
        /// </summary>
        /// <returns>The default content type</returns>
        public string GetContentType()
        {
            return GetContentType(null);
        }

        /// <summary>
        /// Gets the HTTP response content type for the currently
        /// requested file or for the path specified
        /// </summary>
        /// <returns>The content type for the file</returns>
        public string GetContentType(string path)
        {
            string contentType = FileObject.GetContentType(path);
            if(contentType == null) contentType = defaultContentType;
            return contentType;
        }
        #endregion
        #region GetVirtualDirectoryMatch
        /// <summary>
        /// Returns the virtual directory match for the supplied path
        /// </summary>
        /// <param name="path">A request path (with the leading "/")</param>
        /// <returns>The matching virtual directory name, or null if there is none</returns>
        public string GetVirtualDirectoryMatch(string path)
        {
            string virtualDirectory = null;

            // Return null if it is the root directory
            if(path != "/")
            {
                foreach(string currentVirtualDirectory in virtualDirs.AllKeys)
                {
                    // The name must be a whole folder name: "/photos" is not in "photo"
                    if(path.Length > currentVirtualDirectory.Length
                        && path.Substring(1,currentVirtualDirectory.Length).ToLower()
                        == currentVirtualDirectory.ToLower()
                        && (path.Length == currentVirtualDirectory.Length + 1
                        || path[currentVirtualDirectory.Length + 1] == '/'))
                    {
                        virtualDirectory = currentVirtualDirectory;
                    }
                }
            }

            return virtualDirectory;
        }
        #endregion

        #region HtmlDecode

        /// <summary>
        /// Converts the encoded string into decoded characters.
        /// </summary>
        /// <param name="s">The encoded string.</param>
        /// <returns>A decoded string.</returns>
        public string HtmlDecode(string s)
        {
            s = System.Web.HttpUtility.HtmlDecode(s);

            // Loop to check for any hex values which is not compatible with
            // the System.Web.HttpUtilty html decoding method; a percent sign
            // not followed by two hex digits is kept as it is
            for(int value = s.IndexOf("%"); value != -1; 
                value = s.IndexOf("%", value+1))
            {
                int intVal;
                if ((value + 2) < s.Length && int.TryParse(s.Substring(value+1, 2), 
                    NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out intVal))
                {
                    byte[] convertedString = new byte[]{(byte)intVal};

                    s = s.Replace(s.Substring(value, 3), 
                        Encoding.Default.GetString(convertedString));
                }
            }

            return s;
        }

        #endregion

        #region HtmlEncode

        /// <summary>
        /// Converts the specified string into an HTML-encoded string.
        /// </summary>
        /// <param name="s">The text to encode.</param>
        /// <returns>A string that is encoded for HTML.</returns>
        public string HtmlEncode(string s)
        {
            s = System.Web.HttpUtility.HtmlEncode(s).Replace(@"\","/").Replace(" ","%20");

            // Loop to check for any special HTML Characters that were unable
            // to be encoded because only certain ones are allowed
            for(int value = s.IndexOf("&#"); value != -1; 
                value = s.IndexOf("&#", value+1))
            {
                // The number runs to the semicolon: "&#39;" has two digits, "&#233;" three
                int end = s.IndexOf(";", value);
                if (end > value + 2)
                {
                    s = s.Replace(s.Substring(value, end - value + 1), 
                        "%" + Convert.ToInt32(
                        s.Substring(value+2, end - value - 2)).ToString("X"));
                }
            }

            return s;
        }
        #endregion

        #region MapPath

        /// <summary>
        /// Returns the physical file path on disk that corresponds to the specified 
        /// virtual path on the Web server.
        /// </summary>
        /// <param name="path">A virtual path.</param>
        /// <returns>
        /// The physical file path on disk that the virtual file path maps to.
        /// </returns>
        public string MapPath(string path)
        {
            string virtualDirectory = null;

            path = HtmlDecode(path);

            // If path is root directory, leave alone otherwise
            // determin if the path is a virtual directory
            if(path == "/")
            {
                path = wwwroot;
            }
            else
            {
                virtualDirectory = GetVirtualDirectoryMatch(path);

                // Folder is a virtual directory
                if(virtualDirectory != null)
                {
                    //Get the substring/relative path of the directory
                    string appendPath = null;
                    if(path.Length > virtualDirectory.Length)
                        appendPath = path.Substring(
                            virtualDirectory.Length + 1).Replace("/","\\");
                    path = EnsureWithinFolder(virtualDirs[virtualDirectory],
                        virtualDirs[virtualDirectory] + appendPath);
                }
                // Folder is in the wwwroot
                else
                {
                    path = wwwroot + path.Substring(1).Replace("/","\\");
                    if(path.Substring(path.Length - 1) != "\\") path += "\\";
                    path = EnsureWithinFolder(wwwroot, path);
                }
            }

            return path;
        }

        private static string EnsureWithinFolder(string baseDir, string path)
        {
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir)
                .TrimEnd('\\', '/') + "\\";
            string fullPath = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
            if(!(fullPath.TrimEnd('\\', '/') + "\\").StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
                throw new UnauthorizedAccessException("The requested path is outside of the served folder.");
            return path;
        }
        #endregion

        #endregion

        #region Properties

        #region AppLicenseType

        /// <summary>
        /// Fetches the application license type for the solution
        /// </summary>
        public LicenseType AppLicenseType
        {
            get { return context.AppLicenseType; }
        }
        #endregion

        #region DefaultContentType
        /// <summary>
        /// Fetches the default content type for the application
        /// </summary>
        public string DefaultContentType
        {
            get { return defaultContentType; }
        }
        #endregion

        #region Wwwroot

        /// <summary>
        /// The root directory the web server is serving files from
        /// </summary>
        public string Wwwroot
        {
            get { return wwwroot; }
        }

        #endregion

        #endregion
    }
}
