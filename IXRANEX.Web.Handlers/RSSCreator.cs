/*
 * Builds an RSS 2.0 feed for the requested folder and its files, with one item per media file and
 * a media enclosure. Create opens the rss and channel elements, lets CreateBody write the channel
 * heading and the items, then closes both. Per file, SetProperties fills the title, author and
 * description fields, and CreateItemTag reads them, so subclasses such as the audio one change
 * items by overriding SetProperties. File and image patterns come from the client settings, and
 * randomizeMax can limit the items to a random subset.
 */
using System;
using System.Xml;
using System.IO;
using CalnoVik.Common;
using CalnoVik.Web;

namespace IXRANEX.Web.Handlers
{
	/// <summary>
	/// Contains common methods for deriving classes.
	/// </summary>
	internal abstract class RSSCreator : MediaListCreator
	{
		/// <summary>
		/// The writer is set in Create and used by every element helper, so those helpers only work
		/// during Create.
		/// </summary>
		protected XmlWriter output;
		/// <summary>
		/// Set by SetProperties for each file just before its item is written.
		/// </summary>
		protected string author = null;
		protected string description = null;
		protected string title = null;
		protected DirectoryInfo root;

		public RSSCreator(HttpContext context, DateTime lastModified) : base(context, lastModified)
		{
			root = new DirectoryInfo(this.context.Request.RequestedFile.LocalFolder);
			feedName = root.Name.Substring(0, root.Name.Length);
			int inx = feedName.LastIndexOf("\\");
			if (inx > -1)
				feedName = feedName.Substring(inx + 1);
		}

		internal override void Create()
		{
			context.Response.ContentType = "text/xml";
			context.Response.AppendHeader("Content-Disposition", "inline; filename=" + feedName + ".xml");
			output = new XmlTextWriter(context.Response.OutputStream, System.Text.Encoding.UTF8);
			output.WriteStartElement("rss");
			output.WriteAttributeString("version", "2.0");
			output.WriteStartElement("channel");
			CreateBody();
			// This runs after CreateBody because building the items raises lastModified to the
			// newest file write time.
			context.Response.AppendHeader("Last-Modified", lastModified.ToString("r"));
			context.Response.AppendHeader("ETag", context.Server.GenerateETag(context.Request.RequestedFile.FullName));
			output.WriteEndElement();
			output.WriteEndElement();
			output.Flush();
		}
		
		protected override void CreateBody()
		{
			// Create channel
			string image = GetFeedImage(root);
			// Every item uses this link back to the feed, including its query string.
			string link = "http://" + context.Request.ServerVariables["host"] + UrlEncodePath(context.Request.RequestedFile.FullName) + "?" + context.Request.RequestedFile.QueryString;
			CreateHeadingTag(feedName, link, feedName, "en-us", image, feedName, "unknown");
			CreateFeedItemTags(root, GetFilePatterns(FilePatternType.File), link);
		}

		protected void CreateFeedItemTags(DirectoryInfo root, string[] patterns, string link)
		{
			// Files whose names start with "." are left out.
			FileSystemInfo[] items = GetFiles(root, patterns);
			foreach (FileSystemInfo item in items)
			{
				FileInfo file = (FileInfo) item;
				if (file.Name.Substring(0,1) == ".")
					continue;
				SetProperties(file);
				string location = "http://" + context.Request.ServerVariables["host"] + UrlEncodePath(context.Request.RequestedFile.WebFolder + file.FullName.Substring(context.Request.RequestedFile.LocalFolder.Length));
				string name = file.Name.Substring(0, file.Name.LastIndexOf("."));
				name = name.Replace("_", "-").Replace("-", " - ");
				// The pubDate is the file's creation time in UTC, in RFC 1123 form.
				CreateItemTag(title, link, description, author, file.CreationTime.ToUniversalTime().ToString("r"), location, context.Server.GetContentType(file.Name));
				if (file.LastWriteTime > lastModified)
					lastModified = file.LastWriteTime;
			}
		}

		/// <summary>
		/// Searches depth-first for the first image that matches the patterns and returns null if
		/// there is none. With null, CreateHeadingTag writes no image element.
		/// </summary>
		protected virtual string GetFeedImage(DirectoryInfo searchDir)
		{
			string img = null;
			FileSystemDetail fileDetail = new FileDetail(searchDir);
			FileSystemInfo[] matchingFiles = fileDetail.GetFileSystemObjects(GetFilePatterns(FilePatternType.Image));
			if (matchingFiles.Length > 0)
			{
				img = "http://" + context.Request.ServerVariables["host"] + (UrlEncodePath(context.Request.RequestedFile.WebFolder));
				if (searchDir.FullName.Length > root.FullName.Length)
					img += (UrlEncodePath(searchDir.FullName.Substring(root.FullName.Length) + "/"));
				img += UrlEncodePath(matchingFiles[0].Name);
			}
			else
			{
				DirectoryInfo[] subDirs = searchDir.GetDirectories();
				foreach (DirectoryInfo dir in subDirs)
				{
					img = GetFeedImage(dir);
					if (img != null)
						break;
				}
			}
			return img;
		}

		/// <summary>
		/// The name without its last extension fills all three fields, so "my_song.mp3" gives
		/// "my_song".
		/// </summary>
		protected virtual void SetProperties(FileInfo file)
		{
			string givenName = file.Name;
			int inx = givenName.LastIndexOf(".");
			if (inx > -1)
				givenName = givenName.Substring(0, inx);
			title = givenName;
			author = givenName;
			description = givenName;
		}

		protected void CreateHeadingTag(string title, string link, string description, string language, string imageUrl, string imageTitle, string copyright)
		{
			CreateStandardElement("title", title);
			CreateStandardElement("link", link);
			CreateStandardElement("description", description);
			CreateStandardElement("language", language);
			if (imageUrl != null)
			{
				output.WriteStartElement("image");
				CreateStandardElement("url", imageUrl);
				CreateStandardElement("title", imageTitle);
				output.WriteEndElement();
			}
			CreateStandardElement("copyright", copyright);
		}

		protected void CreateItemTag(string title, string link, string description, string author, string pubDate, string enclosureUrl, string enclosureType)
		{
			output.WriteStartElement("item");
			CreateStandardElement("title", title);
			CreateStandardElement("link", link);
			CreateStandardElement("description", description);
			CreateStandardElement("author", author);
			CreateStandardElement("pubDate", pubDate);
			output.WriteStartElement("enclosure");
			output.WriteAttributeString("url", enclosureUrl);
			output.WriteAttributeString("type", enclosureType);
			output.WriteEndElement();
			output.WriteEndElement();
		}

		protected void CreateStandardElement(string name, string value)
		{
			output.WriteStartElement(name);
			output.WriteString(value);
			output.WriteEndElement();
		}

		/// <summary>
		/// The setting key is the feed type plus "File" or "Image" plus "Types", for example
		/// "videoImageTypes"; the value is split on ';'.
		/// </summary>
		protected string[] GetFilePatterns(FilePatternType patternType)
		{
			string feedType = null;
			if ((context.Request.QueryString["type"] != null) && (context.Request.QueryString["type"].Length == 1) && (context.Request.QueryString["type"][0].Length > 1))
			{
				feedType = context.Request.QueryString["type"][0];
			}
			return context.Request.ClientSettings.CustomHandlerSettings[feedType + patternType.ToString() + "Types"].Split(';');
		}

		protected FileSystemInfo[] GetFiles(DirectoryInfo root, string[] patterns)
		{
			FileSystemDetail fileDetail = new FileDetail(root);
			FileSystemInfo[] allFiles = fileDetail.GetFileSystemObjects(patterns, true);
			FileSystemInfo[] limitedResults = null;
			int limit = -1;
			// A setting that is blank or not a number leaves limit at -1, so every file is
			// returned.
			string randomizeMax = context.Request.ClientSettings.CustomHandlerSettings["randomizeMax"];
			if (randomizeMax != null && randomizeMax.Trim().Length > 0)
			{
				try
				{
					limit = Convert.ToInt32(randomizeMax);
				}
				catch{}
			}
			// With 10 files and randomizeMax 3, three distinct random files are returned; with 2
			// files, both are returned in their listed order.
			if ( (limit != -1) && allFiles.Length >= limit )
			{
				System.Collections.ArrayList usedFiles = new System.Collections.ArrayList();
				limitedResults = new FileSystemInfo[limit];
				Random rand = new Random();
				int i = 0;
				// Draws are repeated until an unused file comes up, and the loop ends because
				// limit is never more than the file count.
				while ( i < limit )
				{
					int fileIndex = rand.Next(allFiles.Length);
					if (!usedFiles.Contains( allFiles[fileIndex] ))
					{
						limitedResults[i] = allFiles[fileIndex];
						usedFiles.Add( allFiles[fileIndex] );
						i++;
					}
				}
			}
			else
			{
				limitedResults = allFiles;
			}
			return limitedResults;
		}

		/// <summary>
		/// The member names make up part of the settings key in GetFilePatterns.
		/// </summary>
		protected enum FilePatternType
		{
			File,
			Image
		}
	}
}
