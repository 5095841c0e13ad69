/*
 * A vm:comment block writes nothing, so its whole matched text, tags included, is left out of the
 * response.
 */
namespace CalnoVik.Web.Handlers
{
	internal class EmbeddedComment : EmbeddedTextItem
	{
		public EmbeddedComment(Template template, string text, int sequence, int start) : base(template, text, sequence, start)
		{
		}

		internal override void Process(System.IO.DirectoryInfo processFolder, HttpContext context)
		{
			return;
		}
	}
}
