/*
 * Forwards context and last-modified time to RSSCreator; adds no behaviour.
 */
using System;
using CalnoVik.Common;
using CalnoVik.Web;

namespace IXRANEX.Web.Handlers
{
	internal class RSSPhotoCreator : RSSCreator
	{
		public RSSPhotoCreator(HttpContext context, DateTime lastModified) : base(context, lastModified)
		{
		}
	}
}
