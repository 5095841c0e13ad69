/*
 * Handles <vm:comment> blocks, whose Process override writes nothing, so their content is dropped
 * from the output.
 */
namespace IXRANEX.Web.Handlers
{
	using System.IO;
  using CalnoVik.Scripting;
  using CalnoVik.Web;

  internal class EmbeddedComment : EmbeddedTextItem
  {
    public EmbeddedComment (Template template, string text, int sequence, int start) : base(template, text, sequence, start)
    {
    }

    internal override void Process (DirectoryInfo processFolder, HttpResponse output)
    {
   		// Do nothing
    }
	}
}
