/*
 * Owns one parsed settings tree for a single environment. A parser fills it through ReadSettings
 * and registers every SettingsList it builds via SetPath; callers then look lists up by path. The
 * paths table maps each path string to all lists registered under it, so repeated element names at
 * one level share a group. One translator, seeded with the environment token, is shared by every
 * Settings that is read or attached, so placeholders resolve the same way throughout. Lookups
 * throw when a path is unknown or yields no lists.
 */
using System;
using System.Collections;

namespace CalnoVik.Configuration
{
	public sealed class SettingsManager
	{
		private string environment;
		private Hashtable paths;
		private SettingsList root;
		private SettingsTranslator translator;

		public SettingsManager() : this(null, null)
		{
		}

		public SettingsManager(string environment) : this(environment, null)
		{
		}

		public SettingsManager(string environment, string assemblyPath)
		{
			this.environment = environment;
			this.paths = new Hashtable();
			// Passing a null assemblyPath makes the translator fall back to the entry assembly's
			// location.
			this.translator = new SettingsTranslator(null, assemblyPath);
			this.translator.Add("[%Environment%]", this.environment);
		}
	
		public void AttachSettings(Settings newSettings, SettingsList parentList)
		{
			parentList.Add(newSettings);
			newSettings.Translator = this.translator;
		}
		
		public Settings GetSettings(string path)
		{
			return this.GetSettings(path, null, null);
		}
	
		public Settings GetSettings(string path, string filter)
		{
			return this.GetSettings(path, filter, null);
		}
	
		/// <summary>
		/// With a key, takes the first Settings whose Name equals it; without one, takes the list's
		/// first entry; an empty list throws instead of returning null.
		/// </summary>
		public Settings GetSettings(string path, string filter, string key)
		{
			SettingsList settingsList = this.GetSettingsList(path, filter);
			Settings settings = null;
			
			if (settingsList != null)
			{
				if (settingsList.Count > 0)
				{
					if (key != null)
					{
						settings = settingsList[key][0];
					}
					else
					{
						settings = settingsList[0];
					}	
				}
				else
				{
					throw new Exception("The SettingsList at the specified path does not contain any Settings objects.");
				}
			}	
		
			return settings;
		}
		
		public SettingsList GetSettingsList(string path)
		{
			return this.GetSettingsList(path, null);
		}
	
		public SettingsList GetSettingsList(string path, string filter)
		{
			SettingsList settingsList = null;
			SettingsList[] settingsListGroup = this.GetSettingsListGroup(path, filter);
			
			if (settingsListGroup != null && settingsListGroup.Length > 0)
			{
				settingsList = settingsListGroup[0];
			}
			else
			{
				throw new Exception("Although the path exists, no SettingsList exists at that path.");
			}		
			
			return settingsList;
		}

		public SettingsList[] GetSettingsListGroup(string path)
		{
			return this.GetSettingsListGroup(path, null);
		}
		
		/// <summary>
		/// A filter keeps only lists whose own Path equals path + "/" + filter; for example
		/// "//Test" with "Db" matches "//Test/Db". Without a filter the whole registered group is
		/// returned.
		/// </summary>
		public SettingsList[] GetSettingsListGroup(string path, string filter)
		{
			ArrayList settingsListGroup = null;

			if (this.paths.ContainsKey(path))
			{
				ArrayList foundGroup = (ArrayList)this.paths[path];
				if (filter != null)
				{
					settingsListGroup = new ArrayList();
					foreach (SettingsList currentSettingsList in foundGroup)
					{
						if (path + "/" + filter == currentSettingsList.Path)
						{
							settingsListGroup.Add(currentSettingsList);
						}
					}
				}
				else
				{
					settingsListGroup = foundGroup;
				}
			}
			else
			{
				throw new Exception("No SettingsList exists at the specified path.");
			}
		
			return (SettingsList[])settingsListGroup.ToArray(typeof(SettingsList));
		}
		
		public SettingsList ReadSettings(ISettingsParser settingsParser)
		{
			this.root = settingsParser.ReadSettings(this, null);
			return this.root;
		}

		public void WriteSettings(ISettingsParser settingsParser)
		{
			settingsParser.WriteSettings(this);
		}

		/// <summary>
		/// Called by parsers for each list they create; the first registration under a path creates
		/// its group.
		/// </summary>
		internal void SetPath(SettingsList settingsList, string path)
		{
			if (this.paths.ContainsKey(path))
			{
				((ArrayList)this.paths[path]).Add(settingsList);
			}
			else
			{
				ArrayList newPathGroup = new ArrayList();
				newPathGroup.Add(settingsList);
				this.paths.Add(path, newPathGroup);	
			}
		}
		
		public string Environment
		{
			get
			{
				return this.environment;
			}
		}
		
		public SettingsList Root
		{
			get
			{
				return this.root;
			}
		}
		
		public SettingsTranslator Translator
		{
			get
			{
				return this.translator;
			}
		}
	}
}
