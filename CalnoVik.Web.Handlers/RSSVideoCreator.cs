/*
 * Video feed items take their title and description from the file's "title" metadata when the
 * reader finds one; the author stays the filename.
 */
using System;
using System.IO;
using CalnoVik.Common.MetaData;

namespace CalnoVik.Web.Handlers
{
	internal class RSSVideoCreator : RSSCreator
	{
		public RSSVideoCreator(HttpContext context, DateTime lastModified): base(context, lastModified){}
		
		protected override void SetProperties(FileInfo file)
		{
			base.SetProperties(file);
			string title = MetaDataReader.GetMetaData(file.FullName, "title");
			if ( title != null )
			{
				this.title = title;
				this.description = this.title;
			}
		}
	}
}
