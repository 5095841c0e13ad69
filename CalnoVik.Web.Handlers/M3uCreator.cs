/*
 * Writes an M3U playlist with one absolute URL per line for each file under the requested local
 * folder that matches the request's type patterns, walking into subfolders. Create sets the
 * response headers and wraps the response stream in the writer that CreateBody and the recursive
 * CreatePlaylist share through the output field, then flushes it. output is null until Create
 * runs. The inherited lastModified rises to the newest write time among the listed files.
 */
using System;
using System.IO;
using CalnoVik.Common;

namespace CalnoVik.Web.Handlers
{
	public class M3uCreator : MediaListCreator
	{
		protected DirectoryInfo root;
		protected TextWriter output;

		public M3uCreator(HttpContext context, DateTime lastModified): base(context, lastModified)
		{
			// The feed name in the download filename comes from the last segment of the requested
			// local folder.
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
			context.Response.ContentType = "audio/x-mpegurl";
			context.Response.AppendHeader("Content-Disposition", "inline; filename=\"" + feedName + ".m3u\"");
			output = new StreamWriter(context.Response.OutputStream);
			CreateBody();
			output.Flush();
		}

		protected override void CreateBody()
		{
			string type = null;
			// The type query value is used only when exactly one is given and it is longer than
			// one character; otherwise type stays null.
			if ( context.Request.QueryString["type"] != null && context.Request.QueryString["type"].Length == 1 && context.Request.QueryString["type"][0].Length > 1 )
			{
				type = context.Request.QueryString["type"][0];
			}
			string[] filePatterns = context.Request.ClientSettings.FileTypeSettings[type].FilePatterns;
			this.CreatePlaylist(root, filePatterns);
		}

		private void CreatePlaylist(DirectoryInfo root, string[] patterns)
		{
			FileSystemDetail fileDetail = new FileDetail(root);
			FileSystemInfo[] files = fileDetail.GetFileSystemObjects(patterns);
			foreach ( FileInfo file in files )
			{
				// Names starting with a dot are left out of the playlist.
				if ( file.Name.Substring(0, 1) != "." )
				{
					// The host header and the web folder are joined with the path relative to the
					// local folder, URL-encoded with backslashes turned into slashes, so
					// "C:\media\a\b c.mp3" under local folder "C:\media" becomes ".../a/b%20c.mp3".
					string url = "http://" + context.Request.ServerVariables["host"] + this.UrlEncodePath(context.Request.RequestedFile.WebFolder + file.FullName.Substring(context.Request.RequestedFile.LocalFolder.Length));
					string title = file.Name.Substring(0, file.Name.LastIndexOf("."));
					title = title.Replace("_", "-").Replace("-", " - ");
					output.WriteLine(url);
					if ( file.LastWriteTime > lastModified )
					{
						lastModified = file.LastWriteTime;
					}
				}
			}
			DirectoryDetail dirDetail = new DirectoryDetail(root);
			FileSystemInfo[] subdirs = dirDetail.GetFileSystemObjects(patterns);
			// Subfolders are recursed depth-first after this folder's files, so a parent's files
			// come before its children's.
			foreach ( DirectoryInfo subdir in subdirs )
			{
				this.CreatePlaylist(subdir, patterns);
			}
		}
	}
}
