/*
 * Lists the products a license key can name; KeyLicense picks one from the key's first character.
 */
using System.Security.Permissions;

namespace CalnoVik.Licensing
{
	public enum Product
	{
		/// <summary>
		/// Set for any first character other than "L".
		/// </summary>
		None = 0,
		LocuraWebServer = 1,
	}
}
