using System;
using System.Security.Cryptography;
using System.Text;

namespace IXRANEX.Licensing
{
	public partial class KeyManager
	{
		private const int AsciiLettersInUsAlpha = 26;
		private const int AsciiNumberBase = 48;
		private const int AsciiCharBase = 65;
		private const int KeyLength = 20;
		private const int Sections = 4;

		/// <summary>
		/// Calculates the key. This method is private as it is also used to verify the key.
		/// </summary>
		/// <param name="productKey">The product key.</param>
		/// <param name="iteratorKey">The iterator key.</param>
		/// <returns></returns>
		private static string CalculateKey(string productKey, int iteratorKey)
		{
			byte[] outputKey = new byte[KeyLength];
			PopulatePredefiniedKeyValues(outputKey, productKey, iteratorKey);
			PopulatePrimaryCalcKeyValues(outputKey);
			PopulateSecondaryCalcKeyValues(outputKey, productKey.Length);

			string retVal = Encoding.UTF8.GetString(outputKey);
			retVal = retVal.Substring(0, 4) + "-" + retVal.Substring(4, 8) + "-" + retVal.Substring(12, 5) + "-" + retVal.Substring(17, 3);
			return retVal;
		}

		/// <summary>
		/// Gets the next iterator key.
		/// </summary>
		/// <param name="currentIteratorKey">The current iterator key.</param>
		/// <returns></returns>
		private static int GetNextIteratorKey(int currentIteratorKey)
		{
			int retVal = 0;

			int[] keyParts = GetKeyParts(currentIteratorKey, true);
			if (keyParts != null)
			{
				retVal = currentIteratorKey / GetDivisor(keyParts.Length) * GetDivisor(keyParts.Length);

				for (int i = 0; i < keyParts.Length; i++)
				{
					retVal += (keyParts[i] * GetDivisor(keyParts.Length - (i + 1)));
				}
			}
			return retVal;
		}

		/// <summary>
		/// Verifies a key represents a key generated pseudo-randomly given the header key (3 character string) and the integer
		/// representation of the key embedded in the first set of header characters in the key itself.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		internal static bool KeyIsValid(string key)
		{
			bool retVal = (key != null && key.Length == 23);

			if (retVal)
			{
				string productKey = key.Substring(0, 3);
				byte[] keyParts = new byte[KeyLength];
				int iteratorKey = 0;
				Array.Copy(Encoding.UTF8.GetBytes(key.Replace("-", "")), 0, keyParts, 0, KeyLength);

				//reverse what we did before to determine the iteratorKey (1xxxxxxx where the indeterminate x's are the iterator key)
				iteratorKey = 1000000 + (keyParts[7] - AsciiNumberBase) * 100000 + (keyParts[12] - AsciiCharBase) * 1000 +
					(keyParts[17] - AsciiNumberBase) * 100 + (keyParts[18] - AsciiCharBase);

				//verify the two keys ultimately match.
				retVal = (key == CalculateKey(productKey, iteratorKey));
			}
			return retVal;
		}

		/// <summary>
		/// Populates the predefinied key values (product and embedded key values).
		/// </summary>
		/// <param name="outputKey">The output key.</param>
		/// <param name="productKey">The product key.</param>
		/// <param name="iteratorKey">The iteratorKey.</param>
		private static void PopulatePredefiniedKeyValues(byte[] outputKey, string productKey, int iteratorKey)
		{
			//populate the product
			Array.Copy(Encoding.UTF8.GetBytes(productKey), 0, outputKey, 0, 3);

			//populate the iterator keys
			int[] keyParts = GetKeyParts(iteratorKey);
			outputKey[7] = (byte)(AsciiNumberBase + keyParts[0]);
			outputKey[12] = (byte)(AsciiCharBase + keyParts[1]);
			outputKey[17] = (byte)(AsciiNumberBase + keyParts[2]);
			outputKey[18] = (byte)(AsciiCharBase + keyParts[3]);
			outputKey[19] = (byte)(57 - keyParts[0]);
		}

		/// <summary>
		/// Populates the primary calc key values (non-hardcoded key section values).
		/// </summary>
		/// <param name="outputKey">The output key.</param>
		private static void PopulatePrimaryCalcKeyValues(byte[] outputKey)
		{
			const int Delta = 5;
			int baseCharNumber = outputKey[0];
			int baseCharLetter = outputKey[1];
			int baseCharModifier = outputKey[2];

			for (int i = 1; i < Sections; i++)
			{
				int indexBase = i * Delta;
				int randPlacement = i % 2;

				int modifier = outputKey[indexBase + 2];
				outputKey[indexBase + (1 - randPlacement)] = (byte)((((baseCharNumber + baseCharLetter + baseCharModifier)) * modifier % 10) + AsciiNumberBase);
				outputKey[indexBase + randPlacement] = (byte)((((baseCharNumber - baseCharLetter + baseCharModifier)) * modifier % (AsciiLettersInUsAlpha)) + AsciiCharBase);
			}
		}

		/// <summary>
		/// Populates the secondary calc key values (non-hardcoded key section values).
		/// </summary>
		/// <param name="outputKey">The output key.</param>
		/// <param name="baseLength">The base length.</param>
		private static void PopulateSecondaryCalcKeyValues(byte[] outputKey, int baseLength)
		{
			const int Delta = 5;
			for (int i = 0; i < Sections - 1; i++)
			{
				int indexBase = i * Delta;
				int randPlacement = i % 2;
				outputKey[indexBase + baseLength + randPlacement] = (byte)((((outputKey[indexBase + randPlacement] - outputKey[indexBase + Delta + randPlacement]) * outputKey[indexBase + Delta + (1 - randPlacement)]) % 10) + AsciiNumberBase);
				outputKey[indexBase + baseLength + (1 - randPlacement)] = (byte)((((outputKey[indexBase + Delta + (1 - randPlacement)] + outputKey[indexBase + (1 - randPlacement)]) * outputKey[indexBase + randPlacement]) % (AsciiLettersInUsAlpha)) + AsciiCharBase);
			}
		}

		private static int GetDivisor(int reference)
		{
			return System.Convert.ToInt32(Math.Pow(10, (reference) + (reference + 1) / 2));
		}

		private static int[] GetKeyParts(int currentIteratorKey)
		{
			return GetKeyParts(currentIteratorKey, false);
		}

		private static int GetModifiedSequence(int sequence, int sectionLength)
		{
			return sequence % sectionLength * sectionLength + sequence / sectionLength;
		}
	}
}
