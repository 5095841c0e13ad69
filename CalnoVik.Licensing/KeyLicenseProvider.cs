using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Security.Cryptography;
using System.ComponentModel;

namespace CalnoVik.Licensing
{
	/// <summary>
	/// Provides an implementation of a <see cref="System.ComponentModel.LicenseProvider"/> derived class
	/// that creates a license where a valid license key exists.
	/// </summary>
	public class KeyLicenseProvider : LicenseProvider
	{
		private const string LceFileName = "License.vmlic";

		/// <summary>
		/// Provides a license based on where a valid license can be found.
		/// </summary>
		/// <param name="context">The <see cref="LicenseContext" /> context.</param>
		/// <param name="type">The <see cref="Type" /> of extender object (typically a <see cref="KeyLicense" />).</param>
		/// <param name="instance">An <see cref="Object" />, which is the instance that requesting the license.</param>
		/// <param name="allowExceptions">true to allow a <see cref="LicenseException" /> to be thrown; otherwise, false.</param>
		/// <returns>
		/// A <see cref="License" /> if a valid third-party license can be found, otherwise null.
		/// </returns>
		public override License GetLicense(LicenseContext context, Type type, Object instance, bool allowExceptions)
		{
			bool keyIsvalid = false;
			String key = null;
			KeyLicense lic = null;

			if (context != null)
			{
				// Check in a saved key only if we are at runtime.
				if (context.UsageMode == LicenseUsageMode.Runtime)
				{
					// Get a key out of the LC saved state
					key = context.GetSavedLicenseKey(type, null);

					// Verify that the key is valid.
					keyIsvalid = KeyManager.KeyIsValid(key);
				}

				// Check out the local VMLic file
				if (!keyIsvalid)
				{
					key = GetKey(instance.GetType().Assembly);

					// Verify that the local VMLic key is valid.
					keyIsvalid = KeyManager.KeyIsValid(key);
					if (keyIsvalid)
					{
						// If valid, update the LC's saved state
						context.SetSavedLicenseKey(type, key);
					}
				}

				//set the license key
				if (keyIsvalid)
				{
					lic = new KeyLicense(key);
				}

				// Finally, only a third-party runtime license is returned
				if (keyIsvalid)
				{
					keyIsvalid = (lic.LicenseType == LicenseType.ThirdParty);
					if (!keyIsvalid)
					{
						lic = null;
					}
				}

			}
			return lic;
		}


		private string GetKey(Assembly callingAssembly)
		{
			string key = null;

			//look for the .vmlic file.
			string[] resourceNames = callingAssembly.GetManifestResourceNames();
			string licnameSpace = null;

			// Find the resource whose name ends with the license file name.
			foreach (string resourceName in resourceNames)
			{
				int fileDelta = resourceName.Length - LceFileName.Length;
				if (fileDelta > 0 && resourceName.Substring(fileDelta) == LceFileName)
				{
					licnameSpace = resourceName;
					break;
				}
			}

			// Attempt to read the contents.
			if (licnameSpace != null)
			{
				TextReader textReader = new StreamReader(callingAssembly.GetManifestResourceStream(licnameSpace));

				byte[] tKey = Encoding.ASCII.GetBytes("LICENSE_KEY_PLACEHOLDER");
				key = SymmetricEncrypter.Decrypt(Encoding.ASCII.GetString(tKey), textReader.ReadLine());
			}
			return key;
		}
	}
}
