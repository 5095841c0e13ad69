/*
 * Runs a vm:script block where it stands, as the sub Function<sequence> that Template.GetScripts
 * wrapped it in; other scripts run nothing here.
 */
namespace CalnoVik.Web.Handlers
{
	internal class EmbeddedScript : EmbeddedTextItem
	{
		public EmbeddedScript(Template template, string text, int sequence, int start) : base(template, text, sequence, start)
		{
		}

		internal override void Process(System.IO.DirectoryInfo processFolder, HttpContext context)
		{
			if (callDirectly)
			{
				Template.ScriptingEngine.RunMethod("Function" + sequence.ToString());
			}
		}
	}
}
