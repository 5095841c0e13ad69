/*
 * Handles <vm:script> blocks; Process runs the generated method "Function" plus the item's
 * sequence, such as Function3, unless Template.GetScripts found END FUNCTION or END SUB and
 * cleared CallDirectly.
 */
namespace IXRANEX.Web.Handlers
{
	using System.IO;
  using CalnoVik.Scripting;
  using CalnoVik.Web;

  internal class EmbeddedScript : EmbeddedTextItem
  {
		protected bool	callDirectly = true;

    public EmbeddedScript (Template template, string text, int sequence, int start) : base(template, text, sequence, start)
    {
    }

		public bool CallDirectly
		{
			get { return this.callDirectly; }
			set { this.callDirectly = value; }
		}

    internal override void Process (DirectoryInfo processFolder, HttpResponse output)
    {
    	if (this.callDirectly)
    	{
				this.Template.ScriptingEngine.RunMethod("Function" + this.sequence);
			}
		}
	}
}
