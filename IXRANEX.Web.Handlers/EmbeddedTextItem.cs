/*
 * Base for items embedded in template text. Each item keeps its nested items and its template.
 * ProcessChildItems renders the body by copying the literal text between nested items and letting
 * each one write its own output in its place.
 */
namespace IXRANEX.Web.Handlers
{
	using System.Collections.Specialized;
	using System.IO;
	using CalnoVik.Common;
  using CalnoVik.Scripting;
  using CalnoVik.Web;

  internal abstract class EmbeddedTextItem : ScriptSection
  {
    protected EmbeddedTextItems embeddedItems = null;
    protected bool              isContainer = false;

		protected Template					template;

    public EmbeddedTextItem (Template template, string text, int sequence, int start) : base(text, sequence, start)
    {
    	this.template = template;
    	this.embeddedItems = new EmbeddedTextItems();
    }

    internal void ProcessChildItems (DirectoryInfo processFolder, HttpResponse output)
    {
    	this.ProcessChildItems(processFolder, output, null);
		}
		
    internal void ProcessChildItems (DirectoryInfo processFolder, HttpResponse output, NameValueCollection passOnValues)
    {
			int index = 0;
			foreach (EmbeddedTextItem embeddedTextItem in this.embeddedItems)
			{
				if (passOnValues != null)
				{
					// Passed-down values only fill attributes the child lacks, so a value the
					// child sets itself is kept.
					foreach (string key in passOnValues.Keys)
					{
						if (embeddedTextItem.Attributes[key] == null)
						{
							embeddedTextItem.Attributes[key] = passOnValues[key];
						}
					}
				}

				// Each child's Start is an offset into this body, so children must be in ascending
				// order. With a body of length 20 and one child at Start 5 whose text is 4 long,
				// characters 0-4 are copied, then the child renders, then copying resumes at 9.
				if (index < embeddedTextItem.Start)
				{
					output.Write(this.body.Substring(index, embeddedTextItem.Start - index));
				}

				index = embeddedTextItem.Start;
				embeddedTextItem.Process(processFolder, output);
				index += embeddedTextItem.Text.Length;
			}

			if (index < this.body.Length)
			{
				output.Write(this.body.Substring(index));
			}
	    }
	    
    internal EmbeddedTextItems EmbeddedItems
    {
    	get { return this.embeddedItems; }
    }

    internal bool IsContainer
    {
    	get { return this.isContainer; }
    }
    
    internal Template Template
    {
			get { return this.template; }
    }
    
    internal abstract void Process (DirectoryInfo processFolder, HttpResponse output);
	}
}
