using System;
using System.Text;
using CalnoVik.Common;
using CalnoVik.Web;

namespace IXRANEX.Web.Handlers
{
	public abstract class MediaListCreator
	{
		protected HttpContext context;
		protected DateTime lastModified;
		protected DateTime time = DateTime.Now;
		protected string feedName;
		public MediaListCreator(HttpContext context, DateTime lastModified)
		{
			this.context = context;
			this.lastModified = lastModified;
		}
		internal abstract void Create();
		protected abstract void CreateBody();
		// Turns a web path into the path of a link: backslashes become slashes, and every other
		// character a URL path cannot hold becomes %XX in the server's code page, which the
		// server's HtmlDecode reads back; "/audio/a b&c.mp3" gives "/audio/a%20b%26c.mp3".
		protected string UrlEncodePath(string path)
		{
			return System.Web.HttpUtility.UrlEncode(path.Replace(@"\", "/"), Encoding.Default).Replace("%2f", "/").Replace("+", "%20");
		}
	}
}
