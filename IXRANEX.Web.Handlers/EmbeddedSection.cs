/*
 * Renders a <vm:section> block only when the processed folder has matching entries. The type
 * attribute picks a CalnoVik.Common detail class by reflection, and the pattern attribute filters
 * its entries. On a match the nested items are processed with the type passed on; otherwise the
 * default attribute's text, if any, is written.
 */
namespace IXRANEX.Web.Handlers
{
	using System;
	using System.Collections.Specialized;
	using System.IO;
	using System.Reflection;
	using CalnoVik.Common;
  using CalnoVik.Scripting;
  using CalnoVik.Web;

  internal class EmbeddedSection : EmbeddedTextItem
  {
    public EmbeddedSection (Template template, string text, int sequence, int start) : base(template, text, sequence, start)
    {
    	// Marking the item as a container makes Template parse its body for nested tags.
    	this.isContainer = true;
    }

    internal override void Process (DirectoryInfo processFolder, HttpResponse output)
    {
			string type = this.attributes["type"];
			// Capitalising the first letter means type="file" loads CalnoVik.Common.FileDetail. A
			// missing or empty type attribute throws here.
			type = type.Substring(0, 1).ToUpper() + type.Substring(1);
			Assembly commonAssembly = Assembly.Load("CalnoVik.Common");
			FileSystemDetail fileSystemDetail = (FileSystemDetail)commonAssembly.CreateInstance("CalnoVik.Common." + type + "Detail", false, BindingFlags.CreateInstance, null, new object[] {processFolder}, null, null);
			string pattern = "*.*";
			if (this.Attributes["pattern"] != null)
			{
				pattern = this.Attributes["pattern"];
			}
			
			FileSystemInfo[] fsos = null;
			if (pattern != null)
			{
				// Several patterns can be given at once, separated by semicolons, such as
				// "*.jpg;*.gif".
				fsos = fileSystemDetail.GetFileSystemObjects(pattern.Split(';'));
			}
			if ((pattern == null) || (fsos.Length > 0))
			{
				NameValueCollection passOnValues = new NameValueCollection();
				passOnValues.Add("type", this.attributes["type"]);
      	this.ProcessChildItems(processFolder, output, passOnValues);
			}
			else if (this.attributes["default"] != null)
			{
				output.Write(this.attributes["default"]);
			}
		}
	}
}
