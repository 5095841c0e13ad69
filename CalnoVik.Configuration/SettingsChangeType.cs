/*
 * Kinds of change a SettingChangedEventArgs reports from its two lists.
 */
namespace CalnoVik.Configuration
{
	public enum SettingsChangeType
	{
		SettingAdded = 0,
		SettingChanged = 1,
		SettingRemoved = 2,
		SettingUnchanged = 3,
	}
}
