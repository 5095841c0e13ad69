/*
 * Stand-in for NetFwTypeLib, the interop library of the Windows Firewall COM objects (hnetcfg.dll),
 * which cannot be had here. It declares only the members CalnoVik.Setup calls to add a firewall
 * exception; there are no COM objects behind them.
 */
namespace NetFwTypeLib
{
	public enum NET_FW_SCOPE_
	{
		NET_FW_SCOPE_ALL = 0
	}

	public interface INetFwAuthorizedApplication
	{
		string Name { get; set; }
		bool Enabled { get; set; }
		string ProcessImageFileName { get; set; }
		NET_FW_SCOPE_ Scope { get; set; }
	}

	public interface INetFwAuthorizedApplications
	{
		void Add(INetFwAuthorizedApplication app);
	}

	public interface INetFwProfile
	{
		INetFwAuthorizedApplications AuthorizedApplications { get; }
	}

	public interface INetFwPolicy
	{
		INetFwProfile CurrentProfile { get; }
	}

	public interface INetFwMgr
	{
		INetFwPolicy LocalPolicy { get; }
	}
}
