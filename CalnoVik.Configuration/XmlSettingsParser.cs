/*
 * Reads and writes the settings tree from an XML file that keeps settings under a vmSettings
 * element inside configuration, with one child element per environment. Reading selects the
 * environment's element, then recursively turns each element into a Settings: its attributes
 * become name-value pairs, the comment just before it becomes its description, and its children
 * form a child list registered with the manager by a slash path. Writing loads the file again and
 * rebuilds the environment's element from the manager's list at that path, using tab indentation
 * and blank lines around commented entries. It then swaps the new element in and saves, after
 * moving the old file to a .backup copy.
 */
using System.IO;
using System;
using System.Xml;
using System.Reflection;

namespace CalnoVik.Configuration
{
	public sealed class XmlSettingsParser : ISettingsParser
	{
		/// <summary>
		/// Defaults the file to the entry assembly's path plus the extension, for example
		/// run.exe.VMConfig next to run.exe.
		/// </summary>
		public XmlSettingsParser() : this(Assembly.GetEntryAssembly().Location + "." + FileExtension)
		{
		}
		
		public XmlSettingsParser(string filename)
		{
			this.filename = filename;
		}
		
		/// <summary>
		/// Reads into a manager of its own that has no environment, so the list holds the
		/// vmSettings element with every environment under it.
		/// </summary>
		public SettingsList ReadSettings()
		{
			return this.ReadSettings(new SettingsManager(), null);
		}

		public SettingsList ReadSettings(SettingsManager settingsManager, SettingChangedEventHandler eventHandler)
		{
			this.settingsManager = settingsManager;
			XmlNodeList rootXmlNodeList = this.GetRootXmlNodeList(settingsManager.Environment);
			SettingsList settingsList = null;
			
			if (rootXmlNodeList != null && rootXmlNodeList.Count > 0)
			{
				// The root list sits at "/" and holds the environment element itself. So for
				// environment "Test", its children are registered at "//Test", which is the path
				// WriteSettings reads back.
				settingsList = this.GetSettingsList(settingsManager, rootXmlNodeList, eventHandler, "/", 0);
			}

			return settingsList;
		}

		/// <summary>
		/// Writes back the manager that this parser last read into.
		/// </summary>
		public void WriteSettings()
		{
			this.WriteSettings(this.settingsManager);
		}
	
		public void WriteSettings(SettingsManager settingsManager)
		{
			XmlDocument doc = this.GetXmlDocument();
			doc.PreserveWhitespace = true;
			
			// Takes the first vmSettings element and its child named after the environment; only
			// that child is replaced, so other environments stay as they were.
			XmlNode root = this.GetRootXmlNodeList(null, doc)[0];
			XmlNode environmentRoot = root[settingsManager.Environment];
			XmlNode newEnvironmentRoot = doc.CreateNode(XmlNodeType.Element, settingsManager.Environment, null);
			
			// Depth 3 indents direct children by three tabs, and the closing whitespace uses one
			// tab fewer.
			this.AppendSettingsList(doc, newEnvironmentRoot, settingsManager.GetSettingsList("//" + settingsManager.Environment), 3);
			root.ReplaceChild(newEnvironmentRoot, environmentRoot);
			
			string fileLocation = this.filename;
			if (File.Exists(fileLocation + ".backup"))
			{
				File.Delete(fileLocation + ".backup");
			}
			
			// The old file is moved aside before saving, so if Save throws only the .backup copy
			// remains. Any existing backup is deleted first because File.Move does not overwrite.
			File.Move(fileLocation, fileLocation + ".backup");
			doc.Save(fileLocation);
		}
		
		private SettingsList GetSettingsList(SettingsManager settingsManager, XmlNodeList nodes, SettingChangedEventHandler eventHandler, string parentPath, int depth)
		{
			SettingsList settingsList = new SettingsList(parentPath);
			settingsManager.SetPath(settingsList, parentPath);
			string currentComment = null;
			
			// A comment is remembered until the next element and cleared once used; whitespace and
			// text nodes are skipped without clearing it.
			foreach (XmlNode currentNode in nodes)
			{
				if (currentNode.NodeType == XmlNodeType.Comment) 
				{ 
					currentComment = currentNode.Value; 
				}
				else if (currentNode.NodeType == XmlNodeType.Element)
				{
					Settings settings = new Settings(currentNode.Name, currentComment);
					currentComment = null;
					
					settings.Translator = settingsManager.Translator;
					// Subscribing before ChildList is assigned lets the handler see the change
					// event raised by that assignment.
					settings.SettingChanged += eventHandler;

					foreach (XmlAttribute currentAttribute in currentNode.Attributes) 
					{
						settings.Add(currentAttribute.Name, currentAttribute.Value);
					}

					settingsList.Add(settings);
					
					// Child paths append the element name, e.g. "//Test" then "//Test/Db"; the
					// recursion always returns a list, which may be empty.
					SettingsList childSettingsList = this.GetSettingsList(settingsManager, currentNode.ChildNodes, eventHandler, parentPath + "/" + currentNode.Name, depth + 1);
					if (childSettingsList != null)
					{
						settings.ChildList = childSettingsList;
					}
				}
			}
			
			return settingsList;
		}
				
		private void AppendSettingsList(XmlDocument doc, XmlNode parent, SettingsList list, int depth)
		{
			string comment = null;
			XmlNode childElement = null;

			foreach (Settings currentSettings in list) 
			{ 
				if (comment == null)
				{
					comment = currentSettings.Description;
				}

				childElement = this.AppendNodeSet(doc, parent, currentSettings.Name, depth, currentSettings.Description);
				this.AppendSettings(doc, childElement, currentSettings);

				if (currentSettings.ChildList.Count > 0)
				{
					this.AppendSettingsList(doc, childElement, currentSettings.ChildList, depth + 1);
				}

			}

			// Example at depth 3: closes the level with a newline and two tabs, preceded by an
			// extra newline when any entry had a description.
			this.AppendNode(doc, parent, XmlNodeType.Whitespace, "Whitespace", ((comment != null) ? "\r\n" : "") + "\r\n" + (new string('\t', depth - 1)));
		}

		private void AppendSettings(XmlDocument doc, XmlNode parent, Settings settings)
		{
			string[] keyValues = settings.AllKeys;
			foreach (string currentKey in keyValues)
			{
				((XmlElement)parent).SetAttribute(currentKey, null, (string)settings.GetValue(currentKey, true));
			}
		}

		private XmlNode AppendNodeSet(XmlDocument doc, XmlNode parent, string name, int depth)
		{
			return this.AppendNodeSet(doc, parent, name, depth, null);
		}
		
		/// <summary>
		/// A commented entry gets a blank line, then the indented comment, then the indented
		/// element.
		/// </summary>
		private XmlNode AppendNodeSet(XmlDocument doc, XmlNode parent, string name, int depth, string comment)
		{
			string spacer = "\r\n" + (new string('\t', depth));
			if (comment != null)
			{
				this.AppendNode(doc, parent, XmlNodeType.Whitespace, "Whitespace", "\r\n" + spacer);
				this.AppendNode(doc, parent, XmlNodeType.Comment, "Comment", comment);
			}			

			this.AppendNode(doc, parent, XmlNodeType.Whitespace, "Whitespace", spacer);
			return this.AppendNode(doc, parent, XmlNodeType.Element, name, null);
		}
		
		private XmlNode AppendNode(XmlDocument doc, XmlNode parent, XmlNodeType nodeType, string name, string text)
		{
			XmlNode node = doc.CreateNode(nodeType, name, null);
			if (text != null)
			{
				node.Value = text;
			}

			parent.AppendChild(node);
			return node;
		}
		
		private XmlNodeList GetRootXmlNodeList()
		{
			return this.GetRootXmlNodeList(null);
		}

		private XmlNodeList GetRootXmlNodeList(string environment)
		{
			return this.GetRootXmlNodeList(environment, this.GetXmlDocument());
		}
		
		private XmlNodeList GetRootXmlNodeList(string environment, XmlDocument settings)
		{
			XmlNodeList rootXmlNodeList = null;

			if (settings != null) 
			{				
				string nodePath = XmlSettingsParser.rootXPath;
				if (environment != null)
				{
					nodePath += "/" + environment;
				}

				try
				{
					// Any XPath failure, such as an environment name that is not a valid step, is
					// swallowed here and surfaces as the no-settings exception below.
					rootXmlNodeList = settings.SelectNodes(nodePath);
				}
				catch
				{			
				}
				if (rootXmlNodeList == null || rootXmlNodeList.Count == 0)
				{
					throw new Exception("No settings were present at the path \"" + nodePath + "\".  Please verify the format of the settings file and the environment value of \"" + environment + "\".");
				}			
			}

			return rootXmlNodeList;
		}
						
		private XmlDocument GetXmlDocument()
		{
			XmlDocument settings = null;
			bool fileExists = false;
			
			settings = new XmlDocument();
			settings.PreserveWhitespace = true;
			// A null resolver keeps the loader from fetching external DTDs or entities.
			settings.XmlResolver = null;
			
			string fileLocation = this.filename;
			fileExists = File.Exists(fileLocation);

			if (fileExists)
			{
				try
				{
					settings.Load(fileLocation);
				}
				catch (XmlException ex)
				{
					throw new XmlException("The settings file could not be loaded.  Please verify that the Xml in the settings document is well-formed.  The settings document is located at \"" + fileLocation + "\"\r\n\r\n" + ex.Message, ex);
				}
			}
			else
			{
				throw new FileNotFoundException("The settings file does not exist.", fileLocation);
			}
			
			return settings;
		}
		
		private void SetRootXmlNode(XmlNode settingsNode)
		{
			this.SetRootXmlNode(settingsNode, null);
		}

		private void SetRootXmlNode(XmlNode settingsNode, string environment)
		{
			XmlDocument settings = this.GetXmlDocument();
			
			if (settings != null) 
			{
				string nodePath = XmlSettingsParser.rootXPath;
				if (environment != null)
				{
					nodePath += "/" + environment;
				}
				
				XmlNode oldRootNode = settings.SelectSingleNode(nodePath);
				if (oldRootNode == null)
				{
					settings.AppendChild(settingsNode);
				}
				else
				{
					settings.ReplaceChild(settingsNode, oldRootNode);
				}
			}
		}
				
		public const string FileExtension = "VMConfig";
		private const string rootXPath = "//configuration/vmSettings";		
		private string filename;
		private SettingsManager settingsManager;
	}

}
