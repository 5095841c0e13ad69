using System.Security.Permissions;

namespace IXRANEX.Licensing
{
	public enum Product
	{
		None = 0,
		LocuraWebServer = 1,
	}
}
