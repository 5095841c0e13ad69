/*
 * Splits a request URL into query string, web folder, title and extension, maps the folder to a
 * local path, and falls back to a default file when the URL names none. The properties rejoin
 * these parts into names, local paths and URLs.
 */
namespace CalnoVik.Web {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Web;

	public class WebFileInfo {
		private string extension;
		private string localFolder;
		private string queryString;
		private string title;
		private string virtualDirectory;
		private string webFolder;

		/// <summary>
		/// Order matters: localFolder must be set before SetDefaultFileName, which builds file
		/// paths from it.
		/// </summary>
		internal WebFileInfo(HttpServerUtility server, string url, string[] defaultFiles) {
			ParseUrl(server.HtmlDecode(url));

			this.localFolder = server.MapPath(webFolder);
			this.virtualDirectory = server.GetVirtualDirectoryMatch(webFolder);

			if(title == null) {
				SetDefaultFileName(defaultFiles);
			}
		}

		/// <summary>
		/// The first name in list order that exists wins; a match without a dot leaves title and
		/// extension null.
		/// </summary>
		private void SetDefaultFileName(string[] defaultFiles) {
			string defaultFile = null;

			foreach(string name in defaultFiles) {
				if(File.Exists(localFolder + name)) {
					defaultFile = name;
					break;
				}
			}

			if(defaultFile != null) { 
				int dotIndex = defaultFile.LastIndexOf('.');
				if(dotIndex > -1) {
					this.extension = defaultFile.Substring(dotIndex + 1);
					this.title = defaultFile.Substring(0, dotIndex);
				}
			}
		}

		/// <summary>
		/// Folder and file are told apart by the last dot anywhere in the path, e.g. /a/c/page.htm
		/// gives folder /a/c/, title page, extension htm; a path with no dot becomes the whole
		/// folder, leaving title null.
		/// </summary>
		private string ParseFullName(string url) {
			int slashIndex, dotIndex;
			dotIndex = url.LastIndexOf('.');
			
			if(dotIndex == -1) {
				webFolder = url;
			} else {
				slashIndex = url.LastIndexOf('/');
				webFolder = url.Substring(0, slashIndex + 1); // leave the last '/'
				url = url.Substring(slashIndex + 1);

				dotIndex = url.LastIndexOf('.');
				if(dotIndex > -1) {
					this.extension = url.Substring(dotIndex + 1);
					this.title = url.Substring(0, dotIndex);
				} else if(url.Length > 0) {
					this.title = url;
				}
			}

			return null;
		}

		private string ParseQueryString(string url) {
			int queryIndex = url.IndexOf('?');
			
			if(queryIndex > -1) {
				this.queryString = url.Substring(queryIndex + 1);
				return url.Substring(0, queryIndex);
			} else {
				return url;
			}
		}

		private void ParseUrl(string url) {
			url = ParseQueryString(url);
			url = RemoveDotSegments(url);
			url = ParseFullName(url);
		}

		/// <summary>
		/// Paths without .. come back untouched, backslashes and single dots included. Otherwise ..
		/// pops the last kept segment and is dropped once none remain, so /a/b/../c gives /a/c and
		/// /.. gives /; a trailing empty, . or .. segment keeps a closing slash.
		/// </summary>
		private static string RemoveDotSegments(string path) {
			if(path.IndexOf("..") == -1) {
				return path;
			}

			path = path.Replace('\\', '/');
			string[] segments = path.Split('/');
			List<string> kept = new List<string>();
			string last = segments[segments.Length - 1];
			bool trailing = last.Length == 0 || last == "." || last == "..";

			foreach(string segment in segments) {
				if(segment.Length == 0 || segment == ".") {
					continue;
				}
				if(segment == "..") {
					if(kept.Count > 0) {
						kept.RemoveAt(kept.Count - 1);
					}
					continue;
				}
				kept.Add(segment);
			}

			string result = (path.StartsWith("/") ? "/" : "") + string.Join("/", kept.ToArray());
			if(trailing && kept.Count > 0) {
				result += "/";
			}
			return result;
		}

		public string Extension {
			get { return extension; }
		}

		public string FullName {
			get { return this.webFolder + this.Name; }
		}

		public string LocalFolder {
			get { return localFolder; }
		}

		public string LocalFullName {
			get { return localFolder + Name; }
		}

		/// <summary>
		/// Null when neither title nor extension is set.
		/// </summary>
		public string Name {
			get {
				string name = this.title;
				if(extension != null)
					name += "." + extension;
				return name;
			}
		}

		public string QueryString {
			get { return queryString; }
		}

		public string Title {
			get { return title; }
		}

		public string Url {
			get {
				string url = this.FullName;

				if(queryString != null)
					url += "?" + queryString;

				return url;
			}
		}

		public string VirtualDirectory {
			get { return virtualDirectory; }
		}

		public string WebFolder {
			get { return webFolder; }
		}
	}
}
