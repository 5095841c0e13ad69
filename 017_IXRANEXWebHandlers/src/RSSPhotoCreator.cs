using System;
using IXRANEX.Common;

namespace IXRANEX.Web.Handlers
{
	internal class RSSPhotoCreator : RSSCreator
	{
		public RSSPhotoCreator(HttpContext context, DateTime lastModified) : base(context, lastModified)
		{
		}
	}
}
