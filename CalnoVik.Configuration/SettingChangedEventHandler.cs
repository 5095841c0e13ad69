/*
 * Signature of handlers notified when a Settings replaces its child list.
 */
namespace CalnoVik.Configuration
{
	public delegate void SettingChangedEventHandler(object sender, SettingChangedEventArgs e);
}
