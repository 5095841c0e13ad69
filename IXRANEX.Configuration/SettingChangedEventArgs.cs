/*
 * Describes a swap of one settings list for another, carrying the new and previous lists and
 * classifying the change from them.
 */
using System;

namespace IXRANEX.Configuration {
    public sealed class SettingChangedEventArgs : EventArgs {
        private readonly SettingsList settingsList;
        private readonly SettingsList previousSettingsList;
        private readonly SettingsChangeType changeType = SettingsChangeType.SettingAdded;

        public SettingChangedEventArgs(SettingsList settingsList) : this(settingsList, null) {}

        /// <summary>
        /// A null new list with a previous one present is a removal, and a new list with no
        /// previous one is an addition. Two lists that Equals reports as different are a change;
        /// anything else, including both null or equal lists, is unchanged.
        /// </summary>
        public SettingChangedEventArgs(SettingsList settingsList, SettingsList previousSettingsList) {
            this.settingsList = settingsList;
            this.previousSettingsList = previousSettingsList;
            if (this.settingsList == null && this.previousSettingsList != null) {
                this.changeType = SettingsChangeType.SettingRemoved;
            } else if (this.settingsList != null && this.previousSettingsList == null) {
                this.changeType = SettingsChangeType.SettingAdded;
            } else if (this.settingsList != null && !this.settingsList.Equals(this.previousSettingsList)) {
                this.changeType = SettingsChangeType.SettingChanged;
            } else {
                this.changeType = SettingsChangeType.SettingUnchanged;
            }
        }

        public SettingsChangeType ChangeType { get { return (this.changeType); } }
        public SettingsList PreviousSettingsList { get { return (this.previousSettingsList); } }
        public SettingsList SettingsList { get { return (this.settingsList); } }
    }
}
