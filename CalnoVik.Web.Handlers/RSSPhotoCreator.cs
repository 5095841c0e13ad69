/*
 * Photo feed: the base RSS items with filename-based text, unchanged.
 */
using System;

namespace CalnoVik.Web.Handlers
{
	internal class RSSPhotoCreator : RSSCreator
	{
		public RSSPhotoCreator(HttpContext context, DateTime lastModified): base(context, lastModified){}
	}
}
