/*
 * Loads an XML settings file, takes the element at //configuration/vmSettings/<environment>, and
 * turns it into a tree of Settings objects held in SettingsList instances. Each element becomes a
 * Settings whose attributes are its name/value pairs and whose description is the comment just
 * before it. SettingsTranslator maps placeholder tokens such as [%AppPath%] to text that
 * TranslateValue substitutes into values. Writing rebuilds the environment element from the
 * manager's list, replaces it in a fresh copy of the file, and saves after renaming the old file
 * to .backup. ReadSettings stores the manager that the parameterless WriteSettings later reuses,
 * so it must be called first.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Collections;

namespace IXRANEX.Configuration
{
	public enum SettingsChangeType
	{
		SettingAdded = 0,
		SettingChanged = 1,
		SettingRemoved = 2,
		SettingUnchanged = 3
	}

	/// <summary>
	/// ReadSettings attaches the handler it receives to the SettingChanged event of every Settings
	/// it builds.
	/// </summary>
	public delegate void SettingChangedEventHandler(object sender, SettingChangedEventArgs e);

	/// <summary>
	/// Maps placeholder tokens to replacement text; TranslateValue substitutes each token wherever
	/// it appears in a value.
	/// </summary>
	public sealed class SettingsTranslator : System.Collections.Specialized.NameValueCollection
	{
		internal SettingsTranslator() : this(null)
		{
		}

		internal SettingsTranslator(System.Collections.Specialized.NameValueCollection customTranslations) : this(customTranslations, null)
		{
		}

		/// <summary>
		/// Example: for "C:\Apps\Tool\run.exe", appName is "run", appPath is "C:\Apps\Tool" (the
		/// file's parent folder) and appParent is "C:\Apps".
		/// </summary>
		internal SettingsTranslator(System.Collections.Specialized.NameValueCollection customTranslations, string assemblyPath)
		{
			// Get the path of the application.
			string appPath = null;

			// Get the application name.
			string appName = null;

			// Get the path of the parent of the application.
			string appParent = null;

			// Try to get the path to the assembly.
			if (assemblyPath == null)
			{
				// GetEntryAssembly can return null, for example when the code is hosted from
				// unmanaged code, so the location is read only when an assembly is found.
				Assembly assembly = Assembly.GetEntryAssembly();

				if (assembly != null) assemblyPath = assembly.Location;
			}

			// If we have an assembly.
			if (assemblyPath != null)
			{
				// Parse out the path and application name.
				int index = assemblyPath.LastIndexOf("\\");

				// This needs a backslash that is not the last character; with forward slashes
				// only, appName stays null while appPath is still set.
				if (index != -1 && (index + 1) < assemblyPath.Length) 
				{
					appName = assemblyPath.Substring(index + 1);

					// Only the last extension is removed, so "my.tool.exe" gives "my.tool".
					index = appName.LastIndexOf(".");

					// Strip off the file extension from the application name.
					if (index != -1 && (index + 1) < appName.Length) appName = appName.Substring(0, index);
				}

				// Get the path of the application.
				DirectoryInfo directoryInfo = new DirectoryInfo(assemblyPath);

				// Get the application path.
				appPath = directoryInfo.Parent.FullName;

				// Get the application parent path.
				if (directoryInfo.Parent.Parent != null) appParent = directoryInfo.Parent.Parent.FullName;
			}

			// Add default translations.
			// Add the application path translation.
			if (appPath != null) Add("[%AppPath%]", appPath);

			// Add the application name translation.
			if (appName != null) Add("[%AppName%]", appName);

			// Add the application parent path translation.
			if (appParent != null) Add("[%AppParent%]", appParent);

			// Set the time, to the second, that the instance was created.
			Add("[%Now%]", DateTime.Now.ToString("yyyyMMddHHmmss"));

			// Add any custom translations.
			if (customTranslations != null)
			{
				string[] customAllKeys = customTranslations.AllKeys;

				// Set replaces any existing value, so a custom key such as [%Now%] overrides the
				// default instead of becoming a second comma-joined value, as Add would make it.
				foreach (string key in customAllKeys)
					Set(key, customTranslations[key]);
			}
		}

		/// <summary>
		/// Keys are replaced in insertion order with case-sensitive matching, so replacement text
		/// that contains a later key is translated again; a null value is returned unchanged.
		/// </summary>
		public string TranslateValue(string value)
		{
			string[] allKeys = AllKeys;

			if (value != null)
			{
				foreach (string key in allKeys)
					value = value.Replace(key, this[key]);
			}

			return value;
		}
	}

	public interface ISettingsParser
	{
		SettingsList ReadSettings();
		SettingsList ReadSettings(SettingsManager settingsManager, SettingChangedEventHandler eventHandler);
		void WriteSettings();
		void WriteSettings(SettingsManager settingsManager);
	}

	public sealed class XmlSettingsParser : ISettingsParser
	{
		/// <summary>
		/// The extension is appended to the full assembly file name, so "run.exe" reads
		/// "run.exe.VMConfig".
		/// </summary>
		public const string FileExtension = "VMConfig";
		private string filename = null;
		/// <summary>
		/// Set by ReadSettings and used by the parameterless WriteSettings.
		/// </summary>
		private SettingsManager settingsManager = null;
		private const string rootXPath = "//configuration/vmSettings";

		public XmlSettingsParser() : this(Assembly.GetEntryAssembly().Location + "." + FileExtension)
		{
		}

		public XmlSettingsParser(string filename)
		{
			this.filename = filename;
		}

		#region ISettingsParser Members
		public SettingsList ReadSettings()
		{
			return ReadSettings(new SettingsManager(), null);
		}

		/// <summary>
		/// The selected nodes are the environment elements themselves, so the environment becomes a
		/// top-level Settings at path "/" and its children get the path "//Production" for
		/// environment "Production", the same path WriteSettings requests.
		/// </summary>
		public SettingsList ReadSettings(SettingsManager settingsManager, SettingChangedEventHandler eventHandler)
		{
			this.settingsManager = settingsManager;
			XmlNodeList rootNodeList = GetRootXmlNodeList(settingsManager.Environment);

			SettingsList settingsList = null;

			if (rootNodeList != null && rootNodeList.Count > 0)
			{
				settingsList = GetSettingsList(settingsManager, rootNodeList, eventHandler, "/", 0);
			}

			return settingsList;
		}

		public void WriteSettings()
		{
			WriteSettings(this.settingsManager);
		}

		/// <summary>
		/// Rereads the file from disk, so only the environment element is regenerated and the rest
		/// of the document keeps its original content and whitespace.
		/// </summary>
		public void WriteSettings(SettingsManager settingsManager)
		{
			XmlDocument document = GetXmlDocument();
			document.PreserveWhitespace = true;
			// With a null environment this selects the vmSettings element itself; the indexer on
			// the next line returns its first child element with the environment's name.
			XmlNode configuration = GetRootXmlNodeList(null, document)[0];
			XmlNode oldEnvironmentNode = configuration[settingsManager.Environment];
			XmlNode newEnvironmentNode = document.CreateNode(XmlNodeType.Element, settingsManager.Environment, null);
			// Depth 3 indents the children with three tabs, one level below the environment
			// element.
			AppendSettingsList(document, newEnvironmentNode, settingsManager.GetSettingsList("//" + settingsManager.Environment), 3);
			configuration.ReplaceChild(newEnvironmentNode, oldEnvironmentNode);
			// Back up the prior file.
			string realFilename = filename;
			if (File.Exists(realFilename + ".backup")) File.Delete(realFilename + ".backup");
			// The old file is moved before the save, so if Save throws, the previous contents
			// remain only in the .backup file.
			File.Move(realFilename, realFilename + ".backup");
			// Write the file.
			document.Save(realFilename);
		}
		#endregion

		/// <summary>
		/// Recurses over child nodes and extends the path by element name, e.g. "//Production" plus
		/// "Db" gives "//Production/Db". A comment becomes the description of the next element
		/// only; whitespace and text nodes are skipped and do not clear it.
		/// </summary>
		private SettingsList GetSettingsList(SettingsManager settingsManager, XmlNodeList nodes,
											 SettingChangedEventHandler eventHandler, string parentPath, int depth)
		{
			SettingsList settingsList = new SettingsList(parentPath);
			settingsManager.SetPath(settingsList, parentPath);

			string comment = null;

			foreach (XmlNode element in nodes)
			{
				if (element.NodeType == XmlNodeType.Comment)
				{
					comment = element.Value;
				}
				else if (element.NodeType == XmlNodeType.Element)
				{
					Settings settings = new Settings(element.Name, comment);
					comment = null;
					settings.Translator = settingsManager.Translator;

					settings.SettingChanged += eventHandler;

					foreach (XmlAttribute attribute in element.Attributes)
						settings.Add(attribute.Name, attribute.Value);

					settingsList.Add(settings);

					// The recursion always returns a list, so each element gets a ChildList, which
					// is empty when it has no child elements.
					SettingsList childSettingsList = GetSettingsList(settingsManager, element.ChildNodes, eventHandler, parentPath + "/" + element.Name, depth + 1);

					if (childSettingsList != null)
					{
						settings.ChildList = childSettingsList;
					}
				}
			}

			return settingsList;
		}

		/// <summary>
		/// Writes each Settings as an indented element with its description as a preceding comment,
		/// recursing into children. It then adds closing whitespace one tab shallower so the
		/// parent's end tag lines up; if any item had a description, an extra blank line comes
		/// first.
		/// </summary>
		private void AppendSettingsList(XmlDocument doc, XmlNode parent, SettingsList list, int depth)
		{
			string lastComment = null;

			foreach (Settings settings in list)
			{
				if (lastComment == null) lastComment = settings.Description;

				XmlNode settingsNode = AppendNodeSet(doc, parent, settings.Name, depth, settings.Description);

				AppendSettings(doc, settingsNode, settings);

				if (settings.ChildList.Count > 0) AppendSettingsList(doc, settingsNode, settings.ChildList, depth + 1);
			}

			string whitespace = "\r\n" + new string('\t', depth - 1);
			if (lastComment != null) whitespace = "\r\n" + whitespace;
			AppendNode(doc, parent, XmlNodeType.Whitespace, "Whitespace", whitespace);
		}

		/// <summary>
		/// Each key in AllKeys order becomes an attribute with no namespace, holding the value from
		/// GetValue(key, true) cast to string.
		/// </summary>
		private void AppendSettings(XmlDocument doc, XmlNode parent, Settings settings)
		{
			string[] keys = settings.AllKeys;

			foreach(string key in keys)
				((XmlElement) parent).SetAttribute(key, null, (string) settings.GetValue(key, true));
		}

		private XmlNode AppendNodeSet(XmlDocument doc, XmlNode parent, string name, int depth)
		{
			return AppendNodeSet(doc, parent, name, depth, null);
		}

		/// <summary>
		/// Example at depth 2 with a comment: "\r\n\r\n\t\t", the comment, "\r\n\t\t", then the
		/// element, leaving a blank line before each commented element.
		/// </summary>
		private XmlNode AppendNodeSet(XmlDocument doc, XmlNode parent, string name, int depth, string comment)
		{
			string whitespace = "\r\n" + new string('\t', depth);

			if (comment != null)
			{
				AppendNode(doc, parent, XmlNodeType.Whitespace, "Whitespace", "\r\n" + whitespace);
				AppendNode(doc, parent, XmlNodeType.Comment, "Comment", comment);
			}

			AppendNode(doc, parent, XmlNodeType.Whitespace, "Whitespace", whitespace);

			return AppendNode(doc, parent, XmlNodeType.Element, name, null);
		}

		private XmlNode AppendNode(XmlDocument doc, XmlNode parent, XmlNodeType nodeType, string name, string text)
		{
			XmlNode node = doc.CreateNode(nodeType, name, null);

			// Text is set only when given, because setting Value on an element node throws
			// InvalidOperationException.
			if (text != null) node.Value = text;

			parent.AppendChild(node);

			return node;
		}

		private XmlNodeList GetRootXmlNodeList()
		{
			return GetRootXmlNodeList(null);
		}

		private XmlNodeList GetRootXmlNodeList(string environment)
		{
			return GetRootXmlNodeList(environment, GetXmlDocument());
		}

		/// <summary>
		/// Any exception from SelectNodes, such as an environment name that is not a valid XPath
		/// step, is swallowed and reported by the exception below, which names the path tried; a
		/// null environment shows as empty quotes.
		/// </summary>
		private XmlNodeList GetRootXmlNodeList(string environment, XmlDocument settings)
		{
			XmlNodeList rootNodeList = null;

			if (settings != null)
			{
				string xPath = rootXPath;
				if (environment != null) xPath = xPath + "/" + environment;

				try
				{
					rootNodeList = settings.SelectNodes(xPath);
				}
				catch {}

				if (rootNodeList == null || rootNodeList.Count == 0)
				{
					throw new Exception("No settings were present at the path \"" + xPath + "\".  Please verify the format of the settings file and the environment value of \"" + environment + "\".");
				}
			}

			return rootNodeList;
		}

		/// <summary>
		/// Each call loads a fresh copy of the file and throws instead of returning null. A missing
		/// file raises FileNotFoundException, and malformed XML is rethrown with the file path
		/// added. XmlResolver is null, so external DTDs and entities are not fetched.
		/// </summary>
		private XmlDocument GetXmlDocument()
		{
			XmlDocument document = null;
			bool fileExists = false;

			document = new XmlDocument();
			document.PreserveWhitespace = true;
			document.XmlResolver = null;

			//do try to load xml settings file
			string realFilename = filename;
			fileExists = File.Exists(realFilename);

			// Load the settings document.
			if (fileExists)
			{
				try
				{
					document.Load(realFilename);
				}
				catch (XmlException e)
				{
					throw new XmlException("The settings file could not be loaded.  Please verify that the Xml in the settings document is well-formed.  The settings document is located at \"" + realFilename + "\"\r\n\r\n" + e.Message, e);
				}
			}
			else
			{
				throw new FileNotFoundException("The settings file does not exist.", realFilename);
			}
			return document;
		}

		private void SetRootXmlNode(XmlNode settingsNode)
		{
			SetRootXmlNode(settingsNode, null);
		}

		private void SetRootXmlNode(XmlNode settingsNode, string environment)
		{
			XmlDocument document = GetXmlDocument();

			if (document != null)
			{
				string xPath = rootXPath;
				if (environment != null) xPath = xPath + "/" + environment;

				XmlNode oldNode = document.SelectSingleNode(xPath);

				if (oldNode == null)
				{
					document.AppendChild(settingsNode);
				}
				else
				{
					document.ReplaceChild(settingsNode, oldNode);
				}
			}
		}
	}

	/// <summary>
	/// Ordered, unkeyed collection of Settings; several entries may share a name, and Path records
	/// the slash-separated location given at construction.
	/// </summary>
	public sealed class SettingsList
	{
		private ArrayList settingsList;
		#region Constructors
		private string path = null;

		public SettingsList() : this(null)
		{
		}

		public SettingsList(string path)
		{
			this.path = path;
			settingsList = new ArrayList(4);
		}
		#endregion

		public void Add(Settings settings)
		{
			settingsList.Add(settings);
		}

		public void Clear()
		{
			settingsList.Clear();
		}

		public bool Contains(Settings settings)
		{
			return settingsList.Contains(settings);
		}

		public IEnumerator GetEnumerator()
		{
			return settingsList.GetEnumerator();
		}

		/// <summary>
		/// Compares the named attribute's value with ToLower, so the match ignores case, and
		/// returns the first match in list order or null.
		/// </summary>
		public Settings GetSettingsMatch(string attributeName, string attributeValue)
		{
			Settings settingsMatch = null;

			foreach (Settings settings in this)
			{
				if (settings[attributeName].ToLower() == attributeValue.ToLower())
				{
					settingsMatch = settings;
					break; // found first Settings object that matches characteristics
				}
			}
			return settingsMatch;
		}

		public void Remove(Settings settings)
		{
			settingsList.Remove(settings);
		}

		public Settings this[int index]
		{
			get
			{
				return (Settings) settingsList[index];
			}
			set
			{
				settingsList[index] = value;
			}
		}

		/// <summary>
		/// Matches Name exactly and case-sensitively and returns an empty array when nothing
		/// matches.
		/// </summary>
		public Settings[] this[string key]
		{
			get
			{
				ArrayList arrayList = new ArrayList();

				foreach(Settings settings in settingsList)
				{
					if (settings.Name == key)
					{
						arrayList.Add(settings);
					}
				}

				return (Settings[]) arrayList.ToArray(typeof(Settings));
			}
		}

		public int Count
		{
			get
			{
				return settingsList.Count;
			}
		}

		public string Path
		{
			get {return path;}
		}
	}
}
