using System.Security.Permissions;
using System.Runtime.Serialization.Formatters;

namespace CalnoVik.Licensing
{
	/// <summary>
	/// The different types of licenses recognized. Each should have an implicit value assigned, but permit the type to
	/// be stored as a short, etc. versus the simple enumerated value. This has the added benefit of being permit explicit gaps
	/// to be built in later (so there will always be room to add another value.)
	/// </summary>
	public enum LicenseType
	{
		SiteLicense = 0,
		Basic = 1,
		FullSingleUser = 2,
		MultiUserLicense = 3,
		ThirdParty = 4,
	}
}
