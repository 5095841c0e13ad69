/*
 * Streams an M3U playlist for the requested folder by writing one absolute URL per line to the
 * response. The constructor fixes the root folder and the feed name, then Create sets the headers,
 * wraps the response stream and runs CreateBody. CreateBody reads the file patterns from the
 * client settings, and CreatePlaylist lists matching files in each folder before recursing into
 * its subfolders.
 */
using System;
using System.IO;
using CalnoVik.Common;
using CalnoVik.Web;

namespace IXRANEX.Web.Handlers
{
	public class M3uCreator : MediaListCreator
	{
		protected DirectoryInfo root;
		protected TextWriter output;
		public M3uCreator(HttpContext context, DateTime lastModified) : base(context, lastModified)
		{
			// The feed name is the folder's own name, so C:\media\jazz is served as jazz.m3u.
			root = new DirectoryInfo(this.context.Request.RequestedFile.LocalFolder);
			feedName = root.Name.Substring(0, root.Name.Length);
			int inx = feedName.LastIndexOf("\\");
			if (inx > -1)
				feedName = feedName.Substring(inx + 1);
		}
		internal override void Create()
		{
			context.Response.ContentType = "audio/x-mpegurl";
			context.Response.AppendHeader("Content-Disposition", "inline; filename=" + feedName + ".m3u");
			// The writer buffers, so the Flush below is what sends the lines to the client.
			output = new StreamWriter(context.Response.OutputStream);
			CreateBody();
			output.Flush();
		}
		protected override void CreateBody()
		{
			string feedType = null;
			// Only a single type value longer than one character counts; with none, the key is
			// plain "FileTypes", and "video" gives "videoFileTypes".
			if ((context.Request.QueryString["type"] != null) && (context.Request.QueryString["type"].Length == 1) && (context.Request.QueryString["type"][0].Length > 1))
			{
				feedType = context.Request.QueryString["type"][0];
			}
			string[] patterns = context.Request.ClientSettings.CustomHandlerSettings[feedType + "FileTypes"].Split(';');
			CreatePlaylist(root, patterns);
		}
		private void CreatePlaylist(DirectoryInfo root, string[] patterns)
		{
			FileSystemDetail fileDetail = new FileDetail(root);
			FileSystemInfo[] items = fileDetail.GetFileSystemObjects(patterns);
			foreach (FileSystemInfo item in items)
			{
				FileInfo file = (FileInfo) item;
				if (file.Name.Substring(0,1) == ".")
					continue;
				string location = "http://" + context.Request.ServerVariables["host"] + UrlEncodePath(context.Request.RequestedFile.WebFolder + file.FullName.Substring(context.Request.RequestedFile.LocalFolder.Length));
				string name = file.Name.Substring(0, file.Name.LastIndexOf("."));
				name = name.Replace("_", "-").Replace("-", " - ");
				output.WriteLine(location);
				if (file.LastWriteTime > lastModified)
					lastModified = file.LastWriteTime;
			}
			FileSystemDetail dirDetail = new DirectoryDetail(root);
			FileSystemInfo[] subdirs = dirDetail.GetFileSystemObjects(patterns);
			foreach (FileSystemInfo subdir in subdirs)
			{
				CreatePlaylist((DirectoryInfo) subdir, patterns);
			}
		}
	}
}
