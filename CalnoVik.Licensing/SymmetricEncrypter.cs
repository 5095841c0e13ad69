using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;	// Import all the necessary cryptography classes

namespace CalnoVik.Licensing
{
	/// <summary>
	/// The SymmetricEncrypter class uses the Data Encryption Standard Algorithm to 
	/// symmetrically encrypt and decrypt a string using a 64-bit binary key.
	/// </summary>
	public class SymmetricEncrypter
	{
		static byte[] m_Key = new byte[8];			// holds the 64-bit key
		static byte[] m_IV = new byte[8];			// used for encryption

		/// <summary>
		/// Encrypt() uses a symmetric encryption algorithm (Data Encryption Standard) 
		/// to encrypt a string using a 64-bit binary key
		/// </summary>
		/// <param name="key">64-bit binary key</param>
		/// <param name="text">text to encrypt</param>
		/// <returns>base64 equivalent of encrypted text</returns>
		public static string Encrypt(string key, string text)
		{
			string encryptedText = null;

			// Apply a SHA-1 cryptographic transformation to our 
			// key string and store it in a global variable.
			GenerateKey(key);

			// Pad the message on the left with the length of the message 
			text = string.Format("{0,5:00000}" + text, text.Length);

			byte[] inputByteArray = new byte[text.Length];
			ASCIIEncoding ae = new ASCIIEncoding();
			// Convert the text string to a byte array
			ae.GetBytes(text, 0, text.Length, inputByteArray, 0);

			// Create a new Data Encryption Service Provider
			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			ICryptoTransform encryptor = des.CreateEncryptor(m_Key, m_IV);

			// Associate a new memory stream to the cryptographic stream for io
			MemoryStream memStream = new MemoryStream(inputByteArray);
			CryptoStream encryptStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Read);

			// Declate a new memory stream to hold the encrypted text as it is acquired
			MemoryStream retStream = new MemoryStream();

			int len;
			byte[] byteArr = new byte[1024];
			do
			{
				len = encryptStream.Read(byteArr, 0, 1024);
				if (len != 0)
				{
					retStream.Write(byteArr, 0, len);
				}
			} while (len > 0);

			// Convert the result to a string IFF we got a result
			if (retStream.Length != 0)
			{
				encryptedText = Convert.ToBase64String(retStream.GetBuffer(), 0, ((int)retStream.Length));
			}
			return encryptedText;
		}

		/// <summary>
		/// Decrypt() decrypts an encrypted string
		/// </summary>
		/// <param name="key">String used for encrypting and decrypting</param>
		/// <param name="text">Encrypted string</param>
		/// <returns>Decrypted string</returns>
		public static string Decrypt(string key, string text)
		{
			string plainText = null;

			// Apply a SHA-1 cryptographic transformation to our 
			// key string and store it in a global variable.
			GenerateKey(key);

			// Create a new Data Encryption Service Provider
			DESCryptoServiceProvider des = new DESCryptoServiceProvider();

			ICryptoTransform decryptor = des.CreateDecryptor(m_Key, m_IV);

			// Declare a new memory stream to be used in the decryption
			MemoryStream memStream = new MemoryStream();

			// Associate a new memory stream to the cryptographic stream for io
			CryptoStream decryptStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Write);

			// Create an array of bytes to hold the decoded characters
			byte[] orignalStrArr = new byte[text.Length];

			// Convert the characters from the passed string in the byte array
			orignalStrArr = Convert.FromBase64CharArray(text.ToCharArray(), 0, text.Length);

			// Declare a vairables to track the number of bytes decrypted
			long numIn = 0;
			long numberToDeCrypt = text.Length;

			// Read the byte array into the memory 
			// stream and decrypt a blocksize at a time
			while (numberToDeCrypt >= numIn)
			{
				decryptStream.Write(orignalStrArr, 0, orignalStrArr.Length);
				numIn = memStream.Length + (Convert.ToUInt32(orignalStrArr.Length / des.BlockSize * des.BlockSize));
			}

			// Read out the decrypted data into a string
			ASCIIEncoding ae = new ASCIIEncoding();
			plainText = ae.GetString(memStream.GetBuffer(), 0, ((int)memStream.Length));

			// Strip off non-original data
			string strLen = plainText.Substring(0, 5);
			int intLen = Convert.ToInt32(strLen);
			plainText = plainText.Substring(5, intLen);
			return plainText;
		}

		/// <summary>
		/// GenerateKey() uses a SHA-1 algorithm to create a 64-bit key used in 
		/// symmetric encryption. The generated key is stored the global variable key.
		/// </summary>
		/// <param name="key">String that will be used as the 64-bit encryption key</param>
		public static void GenerateKey(string key)
		{
			byte[] inputByteArray = new byte[key.Length];
			ASCIIEncoding ae = new ASCIIEncoding();

			// Convert the text string to a byte array
			ae.GetBytes(key, 0, key.Length, inputByteArray, 0);

			// Create the Secure Hashing Algorithm and truncate the 
			// result down to a 64-bit key
			SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
			byte[] outputByteArray = sha1.ComputeHash(inputByteArray);

			//strip off excess bytes...
			for (int i = 0; i < 8; i++)
				m_Key[i] = outputByteArray[i];

			// Set up the Initial Vector for the encryption from the
			// next 8 bytes of the hash.
			for (int i = 8; i < 16; i++)
				m_IV[i - 8] = outputByteArray[i];
		}
	}
}
