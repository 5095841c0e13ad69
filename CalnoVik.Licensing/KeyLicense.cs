using System;
using System.Security.Permissions;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters;

namespace CalnoVik.Licensing
{
	/// <summary>
	/// Represents a License that encapsulates a framework-presentable license if one exists.
	/// </summary>
	public class KeyLicense : License
	{
		private int version;
		private string key;
		private LicenseType licenseType = LicenseType.Basic;
		private Product product = Product.None;

		public KeyLicense(string key)
		{
			this.key = key;

			if (!KeyManager.KeyIsValid(key))
			{
				// Bad key
				this.key = null;
			}

			if (this.key != null)
			{
				SetValues();
			}
		}

		private void SetValues()
		{
			switch (key.Substring(0, 1))
			{
				case "L":
					product = Product.LocuraWebServer;
					break;
				default:
					product = Product.None;
					break;
			}

			switch (key.Substring(2, 1))
			{
				case "A": // Site Addon
					licenseType = LicenseType.SiteLicense;
					break;
				case "S": // Single User Full
					licenseType = LicenseType.FullSingleUser;
					break;
				case "M": // Multi User Full
					licenseType = LicenseType.MultiUserLicense;
					break;
				case "T": // Third Party Runtime
					licenseType = LicenseType.ThirdParty;
					break;
				default:
					licenseType = LicenseType.Basic;
					break;
			}

			version = Convert.ToInt32(key.Substring(1, 1));
		}

		public LicenseType LicenseType
		{
			get { return licenseType; }
		}

		public Product Product
		{
			get { return product; }
		}

		public int Version
		{
			get { return version; }
		}

		public override String LicenseKey
		{
			get { return key; }
		}

		/// <summary>
		/// Releases the resources used by this object.
		/// </summary>
		public override void Dispose()
		{
		}
	}
}
