/*
 * Handles a folder request by rendering a template for it. ProcessRequest registers this assembly
 * and a Current object with the scripting engine. ProcessTemplate then reads the template, gathers
 * its vm:script code into one VB module and compiles it. If compilation succeeds, it writes the
 * template text to the response, with each top-level block replaced by that block's output.
 * Compiling must come before rendering, since script blocks call the compiled subs.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using CalnoVik.Configuration;
using CalnoVik.Scripting;
using CalnoVik.Web;

namespace CalnoVik.Web.Handlers
{
	public class FolderBrowserHandler : CalnoVik.Web.CustomWebHandler
	{
		private string selectedTemplate;
		private string templateRoot;
		private Current current;

		public FolderBrowserHandler(HttpContext context, SettingsManager settingsManager, CustomHandlerDefinition definition) : base(context, settingsManager, definition)
		{
			templateRoot = this.context.Request.ClientSettings.CustomHandlerSettings["templateRoot"];
			selectedTemplate = this.context.Request.ClientSettings.CustomHandlerSettings["selectedTemplate"];
		}

		public override void ProcessRequest()
		{
			context.ScriptingEngine.CreateReference (Assembly.GetExecutingAssembly().Location);
			
			string themeName = context.Request.ClientSettings.DefaultThemeName;
			// A non-empty theme query value overrides the client's default theme; only its first
			// value is used.
			if (context.Request.QueryString["theme"] != null && context.Request.QueryString["theme"].Length > 0)
				themeName = context.Request.QueryString["theme"][0];

			this.current = new Current(themeName);
			context.ScriptingEngine.CreateGlobalItem ("Current", this.current);

			WebFileInfo file = context.Request.RequestedFile;
			// The requested local folder is HTML-decoded before it becomes the folder whose items
			// are listed.
			ProcessTemplate(new DirectoryInfo(context.Server.HtmlDecode(file.LocalFolder)));
		}

		private void ProcessTemplate(System.IO.DirectoryInfo processFolder)
		{
			Template template = new Template(context, current, templateRoot, selectedTemplate);
			template.Read (current);

			System.Text.StringBuilder scriptText = new System.Text.StringBuilder(100);
			scriptText.Append("Imports System.IO\r\n");
			scriptText.Append("Imports Microsoft.VisualBasic\r\n");
			scriptText.Append("Imports CalnoVik.Common\r\n");
			scriptText.Append("Imports CalnoVik.Common.MetaData\r\n\r\n");
			scriptText.Append("Module Script\r\n");
			template.GetScripts(scriptText);
			scriptText.Append("End Module");

			context.ScriptingEngine.CreateCodeItem (scriptText.ToString());
			context.ScriptingEngine.CompilerException += new ScriptingEngine.CompilerExceptionEventHandler(context.scriptingEngine_CompilerException);
			
			// If compilation fails, nothing is written, and errors go to the CompilerException
			// handler.
			if (context.ScriptingEngine.Compile())
			{
				context.Response.ContentType = "text/html";

				// This is the same copy-and-replace walk as EmbeddedTextItem.ProcessChildItems,
				// but over the template's main body.
				int offset = 0;
				foreach (EmbeddedTextItem embeddedItem in template.EmbeddedItems)
				{
					if (offset < embeddedItem.Start)
						context.Response.Write(template.MainBody.Substring(offset, embeddedItem.Start - offset));

					offset = embeddedItem.Start;
					embeddedItem.Process(processFolder, context);
					offset += embeddedItem.Text.Length;
				}

				if (offset < template.MainBody.Length)
					context.Response.Write(template.MainBody.Substring(offset));
			}

		}

		public string SelectedTemplate
		{
			get
			{
				return selectedTemplate;
			}
		}

		public string TemplateRoot
		{
			get
			{
				return templateRoot;
			}
		}


	}
}
