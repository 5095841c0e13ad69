/*
 * Loads a template file and parses it into a tree of embedded blocks. The constructor builds one
 * regex covering every Embedded* subclass in this assembly and reads per-type page limits from
 * client settings. Read loads the file for the requested section and view, expands includes, and
 * splits the text into blocks numbered in document order. GetScripts then collects script code for
 * compilation, and the blocks use GetMaxPerPage and Current while rendering.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using CalnoVik.Scripting;
using CalnoVik.Web;

namespace CalnoVik.Web.Handlers
{
	internal class Template
	{
		private const string TemplateExtension = "vmfbt";
		private HttpContext context;
		private Current current;
		private EmbeddedTextItems embeddedItems;
		private string mainBody;
		private string name;
		private string path;
		private System.Text.RegularExpressions.Regex embeddedExp;
		private ScriptingEngine scriptingEngine;
		private string sectionName;
		private string viewName;
		private System.Collections.Hashtable maxPerPage;

		internal Template(HttpContext context, Current current, string path, string name)
		{
			this.context = context;
			this.current = current;
			this.scriptingEngine = context.ScriptingEngine;
			this.path = path;
			this.name = name;
			this.sectionName = context.Request.RequestedFile.VirtualDirectory;
			this.viewName = context.Request.RequestedFile.Title;
			this.embeddedItems = new EmbeddedTextItems();
			this.maxPerPage = new Hashtable();
			// Limits are keyed by the type attribute values "file" and "directory"; a missing
			// setting leaves that type unlimited.
			if (context.Request.ClientSettings.CustomHandlerSettings["fileMaxPerPage"] != null)
				maxPerPage.Add("file", Convert.ToInt32(context.Request.ClientSettings.CustomHandlerSettings["fileMaxPerPage"]));
			if (context.Request.ClientSettings.CustomHandlerSettings["directoryMaxPerPage"] != null)
				maxPerPage.Add("directory", Convert.ToInt32(context.Request.ClientSettings.CustomHandlerSettings["directoryMaxPerPage"]));

			SetRegularExpression();
		}

		private void GetScripts(StringBuilder scriptText, EmbeddedTextItems embeddedItems)
		{
			foreach (EmbeddedTextItem embeddedItem in embeddedItems)
			{
				// Direct-call scripts are wrapped in sub Function<sequence> for
				// EmbeddedScript.Process to call; other scripts are added as bare module code.
				if (embeddedItem.GetType().Name == "EmbeddedScript")
				{
					((EmbeddedScript) embeddedItem).CallDirectly = ScriptingEngine.IsCalledDirectly(embeddedItem.Text);
					if (((EmbeddedScript) embeddedItem).CallDirectly)
					{
						scriptText.Append("sub Function" + embeddedItem.Sequence.ToString() + "()\r\n\r\n" + embeddedItem.Body + "\r\n\r\nend sub\r\n");
					}
					else
					{
						scriptText.Append("\r\n\r\n" + embeddedItem.Body + "\r\n\r\n");
					}
				}
				// Recurses so that scripts nested in sections or forEach blocks are included too.
				if (embeddedItem.EmbeddedItems.Count > 0)
				{
					GetScripts(scriptText, embeddedItem.EmbeddedItems);
				}
			}
		}

		private void PopulateEmbeddedTextItems(Current current, EmbeddedTextItems embeddedItems, string body, ref int sequence)
		{
			embeddedItems.Clear();

			for (System.Text.RegularExpressions.Match match = this.embeddedExp.Match(body); match.Success; match = match.NextMatch())
			{
				object[] constructorParameters = new object[] {this, match.Value, sequence, match.Index};

				string controlName = "";
				// The regex has three groups per alternative. Among the name groups at 1, 4, 7 and
				// so on, only the matched alternative's group is non-empty, which gives the tag
				// name, for example "forEach" for EmbeddedForEach.
				for (int index = 1; index < match.Groups.Count; index += 3)
				{
					if (controlName.Length == 0)
						controlName = match.Groups[index].Value;
				}
				controlName = controlName.Substring(0,1).ToUpper() + controlName.Substring(1);

				Assembly assembly = Assembly.GetExecutingAssembly();
				EmbeddedTextItem embeddedItem = ((EmbeddedTextItem) assembly.CreateInstance("CalnoVik.Web.Handlers.Embedded" + controlName, false, BindingFlags.CreateInstance, null, constructorParameters, null, null));

				embeddedItems.Add(embeddedItem);
				// sequence is passed by ref so that numbers stay unique across nesting. With a
				// section holding a forEach, these get 1 and 2, and the next top-level block gets
				// 3.
				sequence++;
				if (embeddedItem.IsContainer)
					PopulateEmbeddedTextItems(current, embeddedItem.EmbeddedItems, embeddedItem.Body, ref sequence);
			}

		}

		private void SetRegularExpression()
		{
			string expression = null;

			Assembly assembly = Assembly.GetExecutingAssembly();
			Type[] types = assembly.GetTypes();
			Type baseType = Type.GetType("CalnoVik.Web.Handlers.EmbeddedTextItem");
			string prefix = "Embedded";
			string controlName;
			foreach (Type type in types)
			{
				controlName = type.Name;
				// Only subclasses whose names start with Embedded and continue past it become tag
				// names, with the first letter after the prefix lowered: EmbeddedSection gives
				// section.
				if (type.IsSubclassOf(baseType) && controlName.Length > prefix.Length && controlName.Substring(0, prefix.Length) == prefix)
				{
					if (expression != null)
						expression += "|";
					// Each alternative matches <vm:name attributes>, then a lazy body that ends at
					// the first closing tag of the same name.
					expression += "<vm:(<%typeName%>)(\\s*\\S*=\\\".*\\\")*\\s*>([\\s\\S]*?)</vm:<%typeName%>>".Replace("<%typeName%>", controlName.Substring(prefix.Length, 1).ToLower() + controlName.Substring(prefix.Length + 1));
				}
			}
			this.embeddedExp = new System.Text.RegularExpressions.Regex(expression, RegexOptions.Compiled);

		}

		internal void GetScripts(StringBuilder scriptText)
		{
			GetScripts(scriptText, embeddedItems);
		}

		internal void Read(Current current)
		{
			// With path "C:\T\", name "Blue", section "docs\" and view "index", this gives
			// C:\T\Blue\docs\index.vmfbt; a separator is added only after the name.
			string path = this.path + name + @"\" + this.sectionName + this.viewName + "." + TemplateExtension;
			if (!System.IO.File.Exists(path))
				throw new Exception("The template could not be located.  Template: " + name + ", Section: " + this.sectionName + ", View: " + this.viewName);

			System.IO.FileStream fileStream = new System.IO.FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
			BinaryReader reader = new BinaryReader(fileStream);

			byte[] buffer = new byte[fileStream.Length];
			reader.Read(buffer, 0, buffer.Length);
			// The bytes are decoded as UTF-8 and includes are expanded before parsing, so block
			// positions refer to the expanded text.
			mainBody = ScriptingEngine.ReplaceIncludes(context.Server.Wwwroot, this.path + name, System.Text.Encoding.UTF8.GetString(buffer), context.Request.ClientSettings.ClientName);

			reader.Close();
			fileStream.Close();

			int sequence = 1;
			PopulateEmbeddedTextItems(current, embeddedItems, mainBody, ref sequence);
		}

		internal int GetMaxPerPage(string type)
		{
			// -1 means no limit, and EmbeddedForEach then lists every item.
			int max = -1;

			if (maxPerPage.ContainsKey(type))
				max = Convert.ToInt32(maxPerPage[type]);

			return max;
		}

		internal Current Current
		{
			get
			{
				return current;
			}
		}
		internal EmbeddedTextItems EmbeddedItems
		{
			get
			{
				return embeddedItems;
			}
		}

		internal string MainBody
		{
			get
			{
				return mainBody;
			}
		}
		internal string Name
		{
			get
			{
				return name;
			}
		}
		internal string Path
		{
			get
			{
				return path;
			}
		}
		internal CalnoVik.Scripting.ScriptingEngine ScriptingEngine
		{
			get
			{
				return scriptingEngine;
			}
		}
		internal string SectionName
		{
			get
			{
				return sectionName;
			}
		}
		internal string ViewName
		{
			get
			{
				return viewName;
			}
		}
	} //Template
} //CalnoVik.Web.Handlers
