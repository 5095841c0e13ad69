/*
 * Loads a view's template file, expands include directives and parses <vm:...> tags into a tree of
 * embedded items numbered by one shared sequence. The tag pattern is built by reflection from
 * every Embedded* item class, and each match becomes an instance of the matching class. GetScripts
 * then joins the script items into one script text and wraps plain snippets as FunctionN subs,
 * which EmbeddedScript.Process calls. Read must run before GetScripts, because both walk
 * embeddedItems.
 */
namespace IXRANEX.Web.Handlers
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Reflection;
	using System.Text;
	using System.Text.RegularExpressions;
	using CalnoVik.Common;
	using CalnoVik.Scripting;
	using CalnoVik.Web;

	internal class Template
	{
		private const string TemplateExtension = "vmfbt";

		private Current								current;
		private EmbeddedTextItems			embeddedItems;
		private string								mainBody;
		private string								name;
		private string								path;
		private Regex									embeddedExp;
		private ScriptingEngine				  scriptingEngine;
		private string								sectionName;
		private string								viewName;
    /// <summary>
    /// Page limits for each type, keyed "file" and "directory" and filled from the client's custom
    /// handler settings.
    /// </summary>
    private Hashtable             maxPerPage;

    internal Template (HttpContext context, Current current, string path, string name)
		{
			this.current = current;
			this.scriptingEngine = context.ScriptingEngine;
			this.path = path;
			this.name = name;
			this.sectionName = context.Request.RequestedFile.VirtualDirectory;
			this.viewName = context.Request.RequestedFile.Title;

			this.embeddedItems = new EmbeddedTextItems();

      this.maxPerPage = new Hashtable();
			if (context.Request.ClientSettings.CustomHandlerSettings["fileMaxPerPage"] != null)
			{
        this.maxPerPage.Add("file", Convert.ToInt32(context.Request.ClientSettings.CustomHandlerSettings["fileMaxPerPage"]));
			}
			if (context.Request.ClientSettings.CustomHandlerSettings["directoryMaxPerPage"] != null)
			{
        this.maxPerPage.Add("directory", Convert.ToInt32(context.Request.ClientSettings.CustomHandlerSettings["directoryMaxPerPage"]));
			}

			this.SetRegularExpression();
		}

		private void GetScripts(StringBuilder scriptText, EmbeddedTextItems embeddedItems)
		{
			foreach (EmbeddedTextItem embeddedTextItem in embeddedItems)
			{
				// Text that contains END FUNCTION or END SUB, in any case, already defines its own
				// routines and is appended as it is. Any other text is wrapped in a parameterless
				// sub named after its sequence.
				if (embeddedTextItem.GetType().Name == "EmbeddedScript")
				{
					((EmbeddedScript)embeddedTextItem).CallDirectly = (embeddedTextItem.Text.ToUpper().IndexOf("END FUNCTION") == -1) && (embeddedTextItem.Text.ToUpper().IndexOf("END SUB") == -1);

					if (((EmbeddedScript)embeddedTextItem).CallDirectly)
					{
						// For sequence 2 and body x = 1, this appends sub Function2(), then the
						// body, then end sub, separated by blank lines.
						scriptText.Append("sub Function" + embeddedTextItem.Sequence + "()\r\n\r\n"  + embeddedTextItem.Body + "\r\n\r\nend sub\r\n");
					}
					else
					{
						scriptText.Append("\r\n\r\n" + embeddedTextItem.Body + "\r\n\r\n");
					}
				}

				if (embeddedTextItem.EmbeddedItems.Count > 0)
				{
					// The walk is depth-first, so a nested item's script follows its parent's
					// script in the text.
					this.GetScripts(scriptText, embeddedTextItem.EmbeddedItems);
				}
			}
		}

		private void PopulateEmbeddedTextItems (Current current, EmbeddedTextItems embeddedItems, string body, ref int sequence)
		{
			// Clearing first lets a repeated Read rebuild the tree without duplicating items.
			embeddedItems.Clear();

			for (Match mainMatch = this.embeddedExp.Match(body); mainMatch.Success; mainMatch = mainMatch.NextMatch())
			{
				string templateTag = string.Empty;
				// Each alternative in embeddedExp has three groups (tag, attributes, body), so tag
				// names sit at groups 1, 4, 7 and so on. Only the alternative that matched fills
				// its own group.
				for (int index = 1; index < mainMatch.Groups.Count; index = index + 3)
				{
					if (templateTag.Length == 0)
					{
						templateTag = mainMatch.Groups[index].Value;
					}
				}

				templateTag = templateTag.Substring(0, 1).ToUpper() + templateTag.Substring(1);
				Assembly assembly = Assembly.GetExecutingAssembly();
				// Every item class needs a constructor taking (Template, string, int, int). The
				// text passed in includes the opening and closing tags, and the index is the
				// match's offset within the body being searched.
				EmbeddedTextItem embeddedItem = (EmbeddedTextItem)assembly.CreateInstance("IXRANEX.Web.Handlers.Embedded" + templateTag, false, BindingFlags.CreateInstance, null, new object[] {this, mainMatch.Value, sequence, mainMatch.Index}, null, null);

				embeddedItems.Add(embeddedItem);
				// Because sequence is passed by ref through the recursion, numbers are unique
				// across the whole tree, with parents numbered before their children.
				sequence = sequence + 1;

				if (embeddedItem.IsContainer)
				{
					this.PopulateEmbeddedTextItems(current, embeddedItem.EmbeddedItems, embeddedItem.Body, ref sequence);
				}
			}
		}

		private string ReplaceIncludes (string path, string inputText)
		{
			// The letters are written as character classes so the directive matches in any case;
			// the Filename group takes everything between the quotes.
			Regex includeExp = new Regex("<!--(\\s*)#[iI][nN][cC][lL][uU][dD][eE](\\s*)[fF][iI][lL][eE](\\s*)=(\\s*)\\\"(?<Filename>[^\\\"]*?)\\\"(\\s*)-->");

			Match match = includeExp.Match(inputText);
			string replacedText = null;
			int matchPosition = 0;
			for (; match.Success; match = match.NextMatch())
			{
				string filename = FileObject.GetRelativeFilename(path, path, match.Groups["Filename"].Value.Trim());
				string filenameText = FileObject.GetFileText(filename);

				// Each pass appends the text since the previous match, then the included file.
				// Included text is not scanned again, so nested include directives stay as
				// written.
				replacedText += inputText.Substring(matchPosition, match.Index - matchPosition) + filenameText;
				matchPosition = match.Index + match.Length;
			}

			// matchPosition stays 0 only when nothing matched, and in that case the input is
			// returned unchanged.
			if (matchPosition == 0)
			{
				replacedText = inputText;
			}
			else
			{
				replacedText += inputText.Substring(matchPosition);
			}

			return replacedText;
		}

		private void SetRegularExpression()
		{
			string expression = null;

			Assembly assembly = Assembly.GetExecutingAssembly();
			Type[] types = assembly.GetTypes();
			Type embeddedTextItemType = Type.GetType("IXRANEX.Web.Handlers.EmbeddedTextItem");
			string identifier = "Embedded";
			foreach (Type type in types)
			{
				string typeName = type.Name;

				// Only subclasses of EmbeddedTextItem whose name starts with, and is longer than,
				// "Embedded" become tags.
				if ((type.IsSubclassOf(embeddedTextItemType)) && (typeName.Length > identifier.Length) && (typeName.Substring(0, identifier.Length) == identifier))
				{
					if (expression != null)
					{
						expression += "|";
					}

					// The tag is the rest of the class name with its first letter lowered, so
					// EmbeddedSection gives <vm:section ...>...</vm:section>. The lazy body group
					// stops at the first matching closing tag.
					expression = expression + "<vm:(<%typeName%>)(\\s*\\S*=\\\".*\\\")*\\s*>([\\s\\S]*?)</vm:<%typeName%>>".Replace("<%typeName%>", typeName.Substring(identifier.Length, 1).ToLower() + typeName.Substring(identifier.Length + 1));
				}
			}

			this.embeddedExp = new Regex(expression, RegexOptions.Multiline);
		}

		internal void GetScripts (StringBuilder scriptText)
		{
			this.GetScripts(scriptText, this.embeddedItems);
		}

		internal void Read (Current current)
		{
			// The parts are joined with no separators added. Path C:\t\, name Blue, section
			// photos\ and view index give C:\t\Blue\photos\index.vmfbt.
			string fileName = this.path + this.name + @"\" + this.sectionName + this.viewName + "." + TemplateExtension;
			if (!File.Exists(fileName))
			{
				throw new Exception("The template could not be located.  Template: " + this.name + ", Section: " + this.sectionName + ", View: " + this.viewName);
			}

			FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			BinaryReader binaryReader = new BinaryReader(fileStream);
			byte[] fileData = new byte[fileStream.Length];

			// The whole file is read in one call and decoded as UTF-8 before the include
			// directives are expanded.
			binaryReader.Read(fileData,0,fileData.Length);

			this.mainBody = this.ReplaceIncludes(this.path + this.name, Encoding.UTF8.GetString(fileData));

			binaryReader.Close();
			fileStream.Close();

			int sequence = 1;		// Sequence is a 1 based index...
			this.PopulateEmbeddedTextItems(current, this.embeddedItems, this.mainBody, ref sequence);
		}

		internal int GetMaxPerPage (string type)
		{
			// A type with no configured limit gets -1.
			int maximum = -1;
      if (this.maxPerPage.ContainsKey(type))
			{
        maximum = Convert.ToInt32(this.maxPerPage[type]);
      }
      
      return maximum;
    }

		internal Current Current
		{
			get { return this.current; }
		}

		internal EmbeddedTextItems EmbeddedItems
		{
			get { return this.embeddedItems; }
		}
		
		internal string MainBody
		{
			get { return this.mainBody; }
		}

		internal string Name
		{
			get { return this.name; }
		}

		internal string Path
		{
			get { return this.path; }
		}

		internal ScriptingEngine ScriptingEngine
		{
			get { return this.scriptingEngine; }
		}

		internal string SectionName
		{
			get { return this.sectionName; }
		}

		internal string ViewName
		{
			get { return this.viewName; }
		}
	}
}
