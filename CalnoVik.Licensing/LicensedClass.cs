using System;
using System.Security.Permissions;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters;

namespace CalnoVik.Licensing
{
	[LicenseProvider(typeof(KeyLicenseProvider))]
	public abstract class LicensedClass : IDisposable
	{
		/// <summary>
		/// Holds a reference to the current license (or null if there isn't one).
		/// This can be used by derived classes to function on an as-needed licensing
		/// basis.
		/// </summary>
		protected KeyLicense componentLicense = null;

		/// <summary>
		/// Initializes the <see cref="LicensedClass" /> base class.
		/// </summary>
		public LicensedClass()
		{
			componentLicense = (KeyLicense)LicenseManager.Validate(typeof(LicensedClass), this);
		}

		/// <summary>
		/// Releases the resources used by this object.
		/// </summary>
		public virtual void Dispose()
		{
			// Dispose of any license that we're floating
			if (componentLicense != null)
			{
				componentLicense.Dispose();
				componentLicense = null;
			}
		}
	}
}
