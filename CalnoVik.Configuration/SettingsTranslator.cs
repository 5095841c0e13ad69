/*
 * Maps placeholder tokens to text and substitutes them into setting values. The constructor
 * derives the application's folder, its file name without extension and the parent folder from an
 * assembly path, stamps the current time once, then appends caller-supplied pairs. TranslateValue
 * applies every pair by plain string replacement.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;

namespace CalnoVik.Configuration
{
	public sealed class SettingsTranslator : NameValueCollection
	{	
		internal SettingsTranslator() : this(null)
		{
		}

		internal SettingsTranslator(NameValueCollection customTranslations) : this(customTranslations, null)
		{
		}
		
		internal SettingsTranslator(NameValueCollection customTranslations, string assemblyPath)
		{
			string appPath = null;
			string appName = null;
			string appParent = null;

			if (assemblyPath == null)
			{
				Assembly entryAssembly = Assembly.GetEntryAssembly(); 
				if (entryAssembly != null)
				{
					assemblyPath = entryAssembly.Location;
				}
			}

			// Example: C:\Apps\Tool\run.exe gives AppName run, AppPath C:\Apps\Tool and AppParent
			// C:\Apps; a name ending in a dot keeps that dot.
			if (assemblyPath != null)
			{
				int slashPosition = assemblyPath.LastIndexOf("\\");
				if (slashPosition != -1)
				{
					if (slashPosition + 1 < assemblyPath.Length)
					{
						appName = assemblyPath.Substring(slashPosition + 1);

						int extensionDotPosition = appName.LastIndexOf(".");
						if (extensionDotPosition != -1)
						{
							if (extensionDotPosition + 1 < appName.Length)
							{
								appName = appName.Substring(0, extensionDotPosition);
							}
						}
					}
				}

				DirectoryInfo di = new DirectoryInfo(assemblyPath);
				appPath = di.Parent.FullName;
				if (di.Parent.Parent != null)
				{
					appParent = di.Parent.Parent.FullName;
				}
			}

			if (appPath != null)
			{
				this.Add("[%AppPath%]", appPath);
			}
			if (appName != null)
			{
				this.Add("[%AppName%]", appName);
			}			
			if (appParent != null)
			{
				this.Add("[%AppParent%]", appParent);
			}			

			// Fixed at construction, so every later translation of this token yields the same
			// timestamp.
			this.Add("[%Now%]", DateTime.Now.ToString("yyyyMMddHHmmss"));
			
			if (customTranslations != null)
			{
				string[] keyValues = customTranslations.AllKeys;
				foreach (string currentKey in keyValues)
				{
					this.Add(currentKey, customTranslations[currentKey]);
				}
			}			
		}

		public string TranslateValue(string value)
		{
			string[] keyValues = this.AllKeys;
			
			if (value != null)
			{
				// Tokens are replaced in insertion order, so replacement text containing a later
				// token gets expanded too; a token mapped to null is removed from the value.
				foreach (string currentKey in keyValues)
				{
					value = value.Replace(currentKey, this[currentKey]);
				}
			}
			
			return value;
		}	
	}
}
