using System;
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
	}
}
