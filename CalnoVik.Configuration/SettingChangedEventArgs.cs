/*
 * Carries a settings list and the list it replaced to subscribers of a change. The kind of change
 * is fixed once, at construction, from which of the two lists are null and whether they compare
 * equal.
 */
using System;

namespace CalnoVik.Configuration
{   
	public sealed class SettingChangedEventArgs : EventArgs
	{      	
		private readonly SettingsList settingsList;
		private readonly SettingsList previousSettingsList;
		private readonly SettingsChangeType changeType;

		public SettingChangedEventArgs(SettingsList settingsList) : this(settingsList, null)
		{
		}
		
		/// <summary>
		/// Example: a new list with a null previous list gives SettingAdded, a null new list with a
		/// previous one gives SettingRemoved, and two null lists give SettingUnchanged.
		/// </summary>
		public SettingChangedEventArgs(SettingsList settingsList, SettingsList previousSettingsList)
		{
			this.settingsList = settingsList;
			this.previousSettingsList = previousSettingsList;

			if (this.settingsList == null && this.previousSettingsList != null)
			{
				this.changeType = SettingsChangeType.SettingRemoved;
			}
			else if (this.settingsList != null && this.previousSettingsList == null)
			{
				this.changeType = SettingsChangeType.SettingAdded;
			}
			else if (this.settingsList != null && !this.settingsList.Equals(this.previousSettingsList))
			{
				this.changeType = SettingsChangeType.SettingChanged;
			}
			else
			{
				this.changeType = SettingsChangeType.SettingUnchanged;
			}
		}

		public SettingsChangeType ChangeType
		{
			get
			{
				return this.changeType;
			}
		}

		public SettingsList PreviousSettingsList
		{
			get
			{
				return this.previousSettingsList;
			}
		}
		
		public SettingsList SettingsList
		{
			get
			{
				return this.settingsList;
			}
		}
	}
}
