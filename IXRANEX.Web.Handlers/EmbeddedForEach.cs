/*
 * Renders a template block once for each file-system object in the folder being processed. Process
 * builds a detail object named by the "type" attribute, collects objects matching the "pattern"
 * attribute and passes them to ProcessForEach. ProcessForEach writes them into an HTML table,
 * pointing the template's Current at each object before rendering the nested items into its cell.
 */
namespace IXRANEX.Web.Handlers
{
	using System;
	using System.IO;
	using System.Reflection;
	using CalnoVik.Common;
  using CalnoVik.Scripting;
  using CalnoVik.Web;

  internal class EmbeddedForEach : EmbeddedTextItem
  {
    public EmbeddedForEach (Template template, string text, int sequence, int start) : base(template, text, sequence, start)
    {
    	this.isContainer = true;
    }

    internal override void Process (DirectoryInfo processFolder, HttpResponse output)
    {
			string type = this.attributes["type"];
			type = type.Substring(0, 1).ToUpper() + type.Substring(1);
			Assembly commonAssembly = Assembly.Load("CalnoVik.Common");
			// The capitalised type picks a class in CalnoVik.Common, so "abc" yields
			// CalnoVik.Common.AbcDetail, built with the folder as its only constructor argument;
			// the attribute must be non-empty.
			FileSystemDetail fileSystemDetail = (FileSystemDetail)commonAssembly.CreateInstance("CalnoVik.Common." + type + "Detail", false, BindingFlags.CreateInstance, null, new object[] {processFolder}, null, null);
			// Without a pattern attribute every name matches; several patterns can be separated by
			// ';'.
			string pattern = "*.*";
			if (this.Attributes["pattern"] != null)
			{
				pattern = this.Attributes["pattern"];
			}

			FileSystemInfo[] fsos = null;
			if (pattern != null)
			{
				fsos = fileSystemDetail.GetFileSystemObjects(pattern.Split(';'));
			}
      // When nothing matches, nothing is written, not even an empty table.
      if ((pattern == null) || (fsos.Length > 0))
			{
        this.ProcessForEach(processFolder, output, fsos);
			}
		}
    
    internal void ProcessForEach (DirectoryInfo processFolder, HttpResponse output, FileSystemInfo[] fsos)
    {
			string type = this.attributes["type"];
			type = type.Substring(0, 1).ToUpper() + type.Substring(1);
			int itemsPerRow = 1;
			if (this.attributes["itemsPerRow"] != null)
			{
				itemsPerRow = Convert.ToInt32(this.attributes["itemsPerRow"]);
			}

      int maxPerPage = this.template.GetMaxPerPage(this.attributes["type"]);
      // A limit of -1 means no limit, and any limit is capped at the number of objects found.
      if ((maxPerPage == -1) || (fsos.Length < maxPerPage))
			{
        maxPerPage = fsos.Length;
      }

      output.Write("<table><tr>");
      for (int index = 0; index < maxPerPage; index++)
      {
        output.Write("<td>\r\n");
        this.template.Current.SetFileSystemObject(fsos[index]);
        this.ProcessChildItems(processFolder, output);
        output.Write("\r\n\t</td>");
        // Starts a new row after every itemsPerRow cells, but not after the last cell, so 5
        // objects with itemsPerRow 2 give rows of 2, 2 and 1.
        if ((index + 1) < maxPerPage && ((index + 1) % itemsPerRow) == 0)
				{
					output.Write("</tr><tr>");
				}
      }
      output.Write("</tr></table>");
		}
	}
}
