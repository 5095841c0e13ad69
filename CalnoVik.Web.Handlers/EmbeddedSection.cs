/*
 * Renders a vm:section block's contents only when the processed folder holds items of the given
 * type that match the client's file patterns; otherwise it writes the default attribute if one is
 * set. The type attribute is passed to child blocks that lack one, so nested forEach blocks
 * inherit it.
 */
using System;
using System.Collections.Specialized;
using System.Reflection;
using CalnoVik.Common;

namespace CalnoVik.Web.Handlers
{
	internal class EmbeddedSection : EmbeddedTextItem
	{
		public EmbeddedSection(Template template, string text, int sequence, int start) : base(template, text, sequence, start)
		{
			isContainer = true;
		}

		internal override void Process(System.IO.DirectoryInfo processFolder, HttpContext context)
		{
			string type = attributes["type"];
			// Capitalizes the type attribute, so "file" becomes "File" and the class loaded is
			// CalnoVik.Common.FileDetail.
			type = type.Substring(0,1).ToUpper() + type.Substring(1);

			Assembly assembly = Assembly.Load("CalnoVik.Common");
			FileSystemDetail fileDetail = ((FileSystemDetail) assembly.CreateInstance("CalnoVik.Common." + type + "Detail", false, BindingFlags.CreateInstance, null, new object[] {processFolder}, null, null));
			string[] filePatterns = context.Request.ClientSettings.FileTypeSettings.Current.FilePatterns;

			System.IO.FileSystemInfo[] fsos = null;
			if (filePatterns != null)
				fsos = fileDetail.GetFileSystemObjects(filePatterns);

			// With no file patterns, the children render without a check; with patterns but no
			// matches, they are skipped.
			if ((filePatterns == null) || fsos.Length > 0)
			{
				NameValueCollection typeValue = new NameValueCollection();
				typeValue.Add("type",attributes["type"]);
				ProcessChildItems(processFolder, context, typeValue);
			}
			else if (attributes["default"] != null)
			{
				context.Response.Write(attributes["default"]);
			}
		}
	}
}
