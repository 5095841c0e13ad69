using System;
using System.Text;

namespace CalnoVik.Web.Handlers
{
	/// <summary>
	/// Base for every playlist or feed writer; subclasses are built by reflection with exactly a
	/// context and a DateTime, so that constructor shape must be kept.
	/// </summary>
	public abstract class MediaListCreator
	{
		protected HttpContext context;
		protected DateTime lastModified;
		protected string feedName;
		/// <summary>
		/// Captured once at construction.
		/// </summary>
		protected DateTime time = DateTime.Now;

		public MediaListCreator(HttpContext context, DateTime lastModified)
		{
			this.context = context;
			this.lastModified = lastModified;
		}

		internal abstract void Create();
		protected abstract void CreateBody();

		/// <summary>
		/// Turns a web path into the path of a link: backslashes become slashes, and every other
		/// character a URL path cannot hold becomes %XX in the server's code page, which the
		/// server's HtmlDecode reads back; "/audio/a b&amp;c.mp3" gives "/audio/a%20b%26c.mp3".
		/// </summary>
		protected string UrlEncodePath(string path)
		{
			return System.Web.HttpUtility.UrlEncode(path.Replace(@"\", "/"), Encoding.Default).Replace("%2f", "/").Replace("+", "%20");
		}
	}
}
