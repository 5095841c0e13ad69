/*
 * Serves a folder request by rendering a template chosen by the client's handler settings.
 * ProcessRequest lets the scripting engine reference this assembly, picks the theme and publishes
 * a Current object as the script global "Current". ProcessTemplate then compiles the template's
 * scripts into one module. After compiling, it writes the main body, and each embedded item
 * replaces its own markup.
 */
namespace IXRANEX.Web.Handlers
{
	using System.IO;
	using System.Reflection;
	using System.Text;
	using CalnoVik.Configuration;
	using CalnoVik.Scripting;
	using CalnoVik.Web;
	
	public class FolderBrowserHandler : CustomWebHandler
	{
		private Current current = null;
		private string							selectedTemplate;
		private string							templateRoot;

		public FolderBrowserHandler (HttpContext context, SettingsManager settingsManager, CustomHandlerDefinition definition) : base (context, settingsManager, definition)
		{
			// Both values come from the client's custom handler settings and are passed to every
			// Template built for a request.
			this.templateRoot = this.context.Request.ClientSettings.CustomHandlerSettings["templateRoot"];
			this.selectedTemplate = this.context.Request.ClientSettings.CustomHandlerSettings["selectedTemplate"];
		}

		public override void ProcessRequest ()
		{
			string themeName;

			this.context.ScriptingEngine.CreateReference(Assembly.GetExecutingAssembly().Location);
			themeName = this.context.Request.ClientSettings.DefaultThemeName;
			// A theme query value overrides the client's default theme; only its first value is
			// used.
			if ((this.context.Request.QueryString["theme"] != null) && (this.context.Request.QueryString["theme"].Length > 0))
  			{
				themeName = this.context.Request.QueryString["theme"][0];
			}

			this.current = new Current(themeName);
			this.context.ScriptingEngine.CreateGlobalItem("Current", this.current);

			WebFileInfo file = this.context.Request.RequestedFile;
			// The requested file's local folder is HTML-decoded before it becomes the folder the
			// embedded items work on.
			this.ProcessTemplate(new DirectoryInfo(this.context.Server.HtmlDecode(file.LocalFolder)));
		}

		private void ProcessTemplate (DirectoryInfo processFolder)
		{
			Template template = new Template(this.context, this.current, this.templateRoot, this.selectedTemplate);
			template.Read(this.current);

			StringBuilder scriptText = new StringBuilder(100);
			// All template scripts go into a single module named Script that imports System.IO.
			scriptText.Append("Imports System.IO\r\n\r\nmodule Script\r\n");
			template.GetScripts(scriptText);
			scriptText.Append("end module");

			this.context.ScriptingEngine.CreateCodeItem(scriptText.ToString());
			// Compiling happens before any embedded item below is processed.
			this.context.ScriptingEngine.Compile();

			int position = 0;
			// Works like ProcessChildItems but over the main body: text before each item's Start
			// is copied, the item renders, and copying resumes after its text.
			foreach (EmbeddedTextItem embeddedTextItem in template.EmbeddedItems)
			{
				if (position < embeddedTextItem.Start)
				{
					this.context.Response.Write(template.MainBody.Substring(position, embeddedTextItem.Start - position));
				}

				position = embeddedTextItem.Start;
				embeddedTextItem.Process(processFolder, this.context.Response);
				position += embeddedTextItem.Text.Length;
			}

			if (position < template.MainBody.Length)
			{
				this.context.Response.Write(template.MainBody.Substring(position));
			}
		}

		public string SelectedTemplate
		{
			get { return this.selectedTemplate; }
		}

		public string TemplateRoot
		{
			get { return this.templateRoot; }
		}
  	}
}
