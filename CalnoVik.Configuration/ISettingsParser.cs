/*
 * Contract for a storage format that fills a manager's settings tree and writes it back.
 */
namespace CalnoVik.Configuration
{
	public interface ISettingsParser
	{
		SettingsList ReadSettings();
		SettingsList ReadSettings(SettingsManager settingsManager, SettingChangedEventHandler eventHandler);
		void WriteSettings();
		void WriteSettings(SettingsManager settingsManager);
	}
}
