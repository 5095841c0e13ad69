/*
 * Holds an ordered, growable list of Settings objects together with the slash-separated path it
 * was registered under, and offers lookups by attribute value and by element name.
 */
using System;
using System.Collections;

namespace CalnoVik.Configuration
{
	public sealed class SettingsList
	{
		private ArrayList settingsList;
		private string path;

		public SettingsList() : this(null)
		{
		}
		
		public SettingsList(string path)
		{
			this.path = path;
			this.settingsList = new ArrayList(4);
		}
		
		public void Add(Settings settings)
		{
			this.settingsList.Add(settings);
		}

		public void Clear()
		{
			this.settingsList.Clear();
		}
		
		public bool Contains(Settings settings)
		{
			return this.settingsList.Contains(settings);
		}

		public IEnumerator GetEnumerator()
		{
			return this.settingsList.GetEnumerator();
		}
		
		/// <summary>
		/// Lowercases both the attribute's value and the given value before comparing them, and
		/// returns the first Settings in list order that matches, or null when none does. A
		/// Settings that lacks the attribute is passed over.
		/// </summary>
		public Settings GetSettingsMatch(string attributeName, string attributeValue)
		{			
			Settings settingsMatch = null;
			
			foreach (Settings currentSettings in this)
			{
				if (currentSettings[attributeName] != null && currentSettings[attributeName].ToLower() == attributeValue.ToLower())
				{
					settingsMatch = currentSettings;
					break;
				}
			}

			return settingsMatch;
		}
		
		public void Remove(Settings settings)
		{
			this.settingsList.Remove(settings);
		}
	
		public Settings this[int index]
		{
			get
			{
				return (Settings)this.settingsList[index];
			}
			set
			{
				this.settingsList[index] = value;
			}
		}

		/// <summary>
		/// Matching on Name is exact and case-sensitive; all matches come back in list order, and
		/// no match gives an empty array rather than null.
		/// </summary>
		public Settings[] this[string key]
		{
			get
			{
				ArrayList returnList = new ArrayList();

				foreach (Settings currentSettings in this.settingsList)
				{
					if (currentSettings.Name == key)
					{
						returnList.Add(currentSettings);
					}

				}

				return (Settings[])returnList.ToArray(typeof(Settings));
			}	
		}

		public int Count
		{
			get
			{
				return this.settingsList.Count;
			}
		}

		public string Path
		{
			get
			{
				return this.path;
			}
		}

	}
}
