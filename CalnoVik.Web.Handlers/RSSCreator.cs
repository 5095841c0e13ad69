/*
 * Builds an RSS 2.0 feed, with media thumbnail extensions, for the media files under the requested
 * local folder. Create opens the rss and channel elements on an XML writer over the response
 * stream. CreateBody writes the channel heading and then one item per selected file. Create then
 * sets the Last-Modified and ETag headers and closes both elements. For each item, the virtual
 * SetProperties fills the shared title, author and description fields that CreateItemTag then
 * reads, so subclasses change item text by overriding it.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using CalnoVik.Common;

namespace CalnoVik.Web.Handlers
{
	internal abstract class RSSCreator : MediaListCreator
	{
		protected string author;
		protected string description;
		protected XmlWriter output;
		protected DirectoryInfo root;
		protected string title;

		public RSSCreator(HttpContext context, DateTime lastModified): base(context, lastModified)
		{
			this.root = new DirectoryInfo(this.context.Request.RequestedFile.LocalFolder);
			
			this.feedName = this.root.Name.Substring(0, this.root.Name.Length);
			int pos = this.feedName.LastIndexOf("\\");
			if ( pos > -1 )
			{
				this.feedName = this.feedName.Substring(pos + 1);
			}
		}

		internal override void Create()
		{
			context.Response.ContentType = "text/xml";
			context.Response.AppendHeader("Content-Disposition", "inline; filename=\"" + feedName + ".xml\"");
			output = new XmlTextWriter(context.Response.OutputStream, Encoding.UTF8);
			((XmlTextWriter)output).Formatting = Formatting.Indented;
			output.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
			output.WriteStartElement("rss");
			output.WriteAttributeString("version", "2.0");
			output.WriteAttributeString("xmlns:media", "http://search.yahoo.com/mrss");
			output.WriteStartElement("channel");
			CreateBody();
			// This comes after CreateBody because writing the items raises lastModified to the
			// newest file write time, so the header carries that value in RFC 1123 form.
			context.Response.AppendHeader("Last-Modified", lastModified.ToString("r"));
			context.Response.AppendHeader("ETag", "\"" + context.Server.GenerateETag(context.Request.RequestedFile.FullName) + "\"");
			output.WriteEndElement();
			output.WriteEndElement();
			output.Flush();
		}

		protected override void CreateBody()
		{
			string feedImage = this.GetFeedImage(this.root);
			// The channel link is the requested file's own URL with its query string appended, and
			// every item reuses it as its link.
			string link = "http://" + context.Request.ServerVariables["host"] + this.UrlEncodePath(context.Request.RequestedFile.FullName) + "?" + context.Request.RequestedFile.QueryString;
			this.CreateHeadingTag(feedName, link, feedName, "en-us", feedImage, feedName, "unknown");
			this.CreateFeedItemTags(root, GetFilePatterns(FilePatternType.File), link);
		}

		protected void CreateFeedItemTags(DirectoryInfo root, string[] patterns, string link)
		{
			FileSystemInfo[] files = this.GetFiles(root, patterns);
			foreach ( FileInfo file in files )
			{
				if ( file.Name.Substring(0, 1) != "." )
				{
					// Must run before CreateItemTag, which reads the title, author and description
					// fields it sets.
					this.SetProperties(file);
					string url = this.ConvertFilenameToUrl(file.FullName);
					string thumbnailUrl = this.GetMatchingThumbnailImage(file.Directory.FullName, file.Name, this.GetFilePatterns(FilePatternType.Thumbnail));
					if ( thumbnailUrl != null )
					{
						thumbnailUrl = this.ConvertFilenameToUrl(thumbnailUrl);
					}
					// pubDate is the creation time in UTC, RFC 1123 formatted, and the enclosure
					// type comes from the server's mapping for the file name.
					this.CreateItemTag(title, link, description, author, file.CreationTime.ToUniversalTime().ToString("r"), url, context.Server.GetContentType(file.Name), file.Length, thumbnailUrl);
					if ( file.LastWriteTime > lastModified )
					{
						lastModified = file.LastWriteTime;
					}
				}
			}
		}

		/// <summary>
		/// Title, author and description all become the file name without its last extension, so
		/// "my.song.mp3" gives "my.song". A name without a dot stays whole.
		/// </summary>
		protected virtual void SetProperties(FileInfo file)
		{
			string filename = file.Name;
			int lastIndex = filename.LastIndexOf(".");
			if ( lastIndex > -1 )
			{
				filename = filename.Substring(0, lastIndex);
			}
			this.title = filename;
			this.author = filename;
			this.description = filename;
		}

		protected void CreateHeadingTag(string title, string link, string description, string language, string imageUrl, string imageTitle, string copyright)
		{
			this.CreateStandardElement("title", title);
			this.CreateStandardElement("link", link);
			this.CreateStandardElement("description", description);
			this.CreateStandardElement("language", language);
			this.CreateStandardElement("copyright", copyright);
			// The image block is written only when GetFeedImage found a thumbnail somewhere under
			// the root.
			if ( imageUrl != null )
			{
				output.WriteStartElement("image");
				this.CreateStandardElement("url", imageUrl);
				this.CreateStandardElement("title", imageTitle);
				output.WriteEndElement();
			}
		}

		protected void CreateItemTag(string title, string link, string description, string author, string pubDate, string enclosureUrl, string enclosureType, long enclosureLength, string thumbnail)
		{
			output.WriteStartElement("item");
			this.CreateStandardElement("title", title);
			this.CreateStandardElement("link", link);
			this.CreateStandardElement("description", description);
			this.CreateStandardElement("author", author);
			this.CreateStandardElement("pubDate", pubDate);
			output.WriteStartElement("enclosure");
			output.WriteAttributeString("url", enclosureUrl);
			output.WriteAttributeString("type", enclosureType);
			output.WriteAttributeString("length", enclosureLength.ToString());
			output.WriteEndElement();
			if ( thumbnail != null )
			{
				output.WriteStartElement("media:thumbnail");
				output.WriteAttributeString("url", thumbnail);
				output.WriteEndElement();
			}
			output.WriteEndElement();
		}

		protected void CreateStandardElement(string name, string value)
		{
			output.WriteStartElement(name);
			output.WriteString(value);
			output.WriteEndElement();
		}

		protected virtual string ConvertFilenameToUrl(string filename)
		{
			// The local folder prefix is cut off the full path and replaced with the web folder,
			// so the path must lie inside that folder.
			return "http://" + context.Request.ServerVariables["host"] + this.UrlEncodePath(context.Request.RequestedFile.WebFolder + filename.Substring(context.Request.RequestedFile.LocalFolder.Length));
		}

		/// <summary>
		/// Searches depth-first. The first thumbnail-pattern match in searchDir wins; otherwise
		/// each subfolder is tried in turn until one yields a URL, and null comes back when none
		/// does. For root "C:\media" and a match "cover.jpg" in "C:\media\a", the URL is the host,
		/// then the encoded web folder, then "/a/", then "cover.jpg".
		/// </summary>
		protected virtual string GetFeedImage(DirectoryInfo searchDir)
		{
			string imageUrl = null;
			FileSystemDetail fileDetail = new FileDetail(searchDir);
			FileSystemInfo[] matchingFiles = fileDetail.GetFileSystemObjects(GetFilePatterns(FilePatternType.Thumbnail));
			if ( matchingFiles.Length > 0 )
			{
				imageUrl = "http://" + context.Request.ServerVariables["host"] + this.UrlEncodePath(context.Request.RequestedFile.WebFolder);
				if ( searchDir.FullName.Length > root.FullName.Length )
				{
					imageUrl += this.UrlEncodePath(searchDir.FullName.Substring(root.FullName.Length) + "/");
				}
				imageUrl += this.UrlEncodePath(matchingFiles[0].Name);
			}
			else
			{
				DirectoryInfo[] subDirs = searchDir.GetDirectories();
				foreach ( DirectoryInfo subDir in subDirs )
				{
					imageUrl = GetFeedImage(subDir);
					if ( imageUrl != null )
					{
						break;
					}
				}
			}
			return imageUrl;
		}

		protected string[] GetFilePatterns(FilePatternType patternType)
		{
			string type = null;
			if ( context.Request.QueryString["type"] != null && context.Request.QueryString["type"].Length == 1 && context.Request.QueryString["type"][0].Length > 1 )
			{
				type = context.Request.QueryString["type"][0];
			}
			string[] filePatterns = null;
			if ( patternType == FilePatternType.File )
			{
				filePatterns = context.Request.ClientSettings.FileTypeSettings[type].FilePatterns;
			}
			else
			{
				filePatterns = context.Request.ClientSettings.FileTypeSettings[type].ThumbnailFilePatterns;
			}
			return filePatterns;
		}

		/// <summary>
		/// Without a numeric randomizeMax, or with fewer matches than that number, all matches are
		/// returned. Otherwise exactly that many distinct files are drawn at random, so 10 matches
		/// and randomizeMax 3 give 3 of them in random order. A setting that fails to parse leaves
		/// the limit off.
		/// </summary>
		protected FileSystemInfo[] GetFiles(DirectoryInfo root, string[] patterns)
		{
			FileSystemDetail fileDetail = new FileDetail(root);
			FileSystemInfo[] allFiles = fileDetail.GetFileSystemObjects(patterns, true);
			FileSystemInfo[] files = null;

			int maxFiles = -1;
			string maxFilesSetting = context.Request.ClientSettings.CustomHandlerSettings["randomizeMax"];
			if ( maxFilesSetting != null && maxFilesSetting.Trim().Length > 0 )
			{
				try
				{
					maxFiles = Convert.ToInt32(maxFilesSetting);
				}
				catch{}
			}

			if ( maxFiles == -1 || allFiles.Length < maxFiles )
			{
				files = allFiles;
			}
			else
			{
				ArrayList fileList = new ArrayList();
				files = new FileSystemInfo[maxFiles];
				Random rand = new Random();
				int nextFile = 0;
				// Draws again until enough distinct picks are found; fileList records which files
				// are already taken.
				while ( nextFile < maxFiles )
				{
					int fileIndex = rand.Next(allFiles.Length);
					if ( !fileList.Contains(allFiles[fileIndex]) )
					{
						files[nextFile] = allFiles[fileIndex];
						fileList.Add(allFiles[fileIndex]);
						nextFile++;
					}
				}
			}
			return files;
		}

		/// <summary>
		/// Patterns are tried in order, and the first one with a match wins. A pattern like "*.jpg"
		/// is tied to the file's base name, so "clip.avi" searches for "clip.jpg"; other patterns
		/// are searched as given. The result is a local path joined with a backslash, or null.
		/// </summary>
		protected virtual string GetMatchingThumbnailImage(string path, string filename, string[] patternMatches)
		{
			string thumbnailImage = null;

			foreach ( string pattern in patternMatches )
			{
				string searchPattern = null;
				if ( pattern != null && pattern.Length > 2 && pattern.Substring(0, 2) == "*." )
				{
					int dotPos = filename.LastIndexOf(".");
					if ( dotPos == -1 )
					{
						searchPattern = filename + pattern.Substring(1);
					}
					else
					{
						searchPattern = filename.Substring(0, dotPos) + pattern.Substring(1);
					}
				}
				else
				{
					searchPattern = pattern;
				}
				if ( searchPattern != null )
				{
					FileInfo[] matchingFiles = new DirectoryInfo(path).GetFiles(searchPattern);
					if ( matchingFiles.Length > 0 )
					{
						thumbnailImage = path + @"\" + matchingFiles[0].Name;
						break;
					}
				}
			}
			return thumbnailImage;
		}

		protected enum FilePatternType
		{
			File,
			Thumbnail
		}
	}
}
