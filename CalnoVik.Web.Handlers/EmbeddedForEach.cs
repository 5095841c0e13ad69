/*
 * Renders a vm:forEach block once for each directory or file in the processed folder and lays the
 * copies out in an HTML table. The type attribute picks the CalnoVik.Common detail class that
 * lists the items, and the client's file patterns filter them. Before each copy, the item is
 * stored in Template.Current so the child blocks can read it.
 */
using System;
using System.IO;
using System.Reflection;
using CalnoVik.Common;

namespace CalnoVik.Web.Handlers
{
	internal class EmbeddedForEach : EmbeddedTextItem
	{
		public EmbeddedForEach(Template template, string text, int sequence, int start) : base(template, text, sequence, start)
		{
			isContainer = true;
		}

		internal override void Process(System.IO.DirectoryInfo processFolder, HttpContext context)
		{
			string type = attributes["type"];
			// Capitalizes the type, so "directory" loads CalnoVik.Common.DirectoryDetail, built
			// with the folder.
			type = type.Substring(0,1).ToUpper() + type.Substring(1);

			Assembly assembly = Assembly.Load("CalnoVik.Common");
			FileSystemDetail fileDetail = ((FileSystemDetail) assembly.CreateInstance("CalnoVik.Common." + type + "Detail", false, BindingFlags.CreateInstance, null, new object[] {processFolder}, null, null));
			string[] filePatterns = context.Request.ClientSettings.FileTypeSettings.Current.FilePatterns;

			System.IO.FileSystemInfo[] fsos = null;
			if (filePatterns != null)
				fsos = fileDetail.GetFileSystemObjects(filePatterns);

			// With no file patterns nothing matches, so nothing is listed, as with an empty folder.
			if (fsos != null && fsos.Length > 0)
				ProcessForEach(processFolder, context, fsos);
		}

		internal void ProcessForEach(System.IO.DirectoryInfo processFolder, HttpContext context, System.IO.FileSystemInfo[] fsos)
		{
			string type = attributes["type"];
			type = type.Substring(0,1).ToUpper() + type.Substring(1);

			int itemsPerRow = 1;
			if (attributes["itemsPerRow"] != null)
				itemsPerRow = Convert.ToInt32(attributes["itemsPerRow"]);

			int max = template.GetMaxPerPage(attributes["type"]);
			// -1 means no limit. For example, 25 items with a limit of 10 render 10, and 4 items
			// render 4.
			if (max == -1 || fsos.Length < max)
				max = fsos.Length;

			string tableWidth = null;
			if (attributes["width"] != null)
				tableWidth = " width=\"" + attributes["width"] + "\"";

			context.Response.Write("<table" + tableWidth + "><tr>");
			for (int index = 0; index < max; index++)
			{
				context.Response.Write("<td" + tableWidth + ">\r\n");
				this.Template.Current.SetFileSystemObject(fsos[index]);
				ProcessChildItems(processFolder, context);
				context.Response.Write("\r\n\t</td>");
				// Starts a new row after every itemsPerRow cells, except after the last cell. With
				// 3 per row and 7 items, the rows hold 3, 3 and 1.
				if (index + 1 < max && ((index + 1) % itemsPerRow) == 0)
					context.Response.Write("</tr><tr>");
			}
			context.Response.Write("</tr></table>");

		}

	}
}
