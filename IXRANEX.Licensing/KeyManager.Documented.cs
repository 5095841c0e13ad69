/*
 * Builds and checks 20-character licence keys, shown as groups of 4, 8, 5 and 3 characters joined
 * by hyphens. CalculateKey fills a byte array in three stages, and the order is required because
 * each stage reads bytes written by the one before: fixed positions get the product key and
 * characters from the iterator key's parts, the primary pass fills two positions in each of
 * sections 1 to 3, and the secondary pass fills two positions in each of sections 0 to 2. With a
 * three-character product key, every byte is written exactly once. KeyIsValid reads the iterator
 * key back from positions 7, 12, 17 and 18, rebuilds the key and compares the strings.
 */
using System;
using System.Text;

namespace IXRANEX.Licensing
{
	/// <summary>
	/// Implements the methods for generating and validating Locura SP2 license keys.
	/// </summary>
	public partial class KeyManager
	{
		private const int AsciiLettersInUsAlpha = 26;
		private const int AsciiNumberBase       = 48;
		private const int AsciiCharBase         = 65;

		private const int KeyLength             = 20;
		private const int Sections              =  4;

		/// <summary>
		/// Calculates the key string based on the product and key values.
		/// </summary>
		/// <param name="productKey">The first 3 bytes of the key.</param>
		/// <param name="iteratorKey">The iterator key.</param>
		/// <returns>The formatted key string.</returns>
		private static string CalculateKey(string productKey, int iteratorKey)
		{
			byte[] key = new byte[KeyLength];

			PopulatePredefiniedKeyValues(key, productKey, iteratorKey);
			PopulatePrimaryCalcKeyValues(key);
			PopulateSecondaryCalcKeyValues(key, productKey.Length);
	
			// The groups cover bytes 0–3, 4–11, 12–16 and 17–19, giving 20 characters plus three
			// hyphens.
			string text = Encoding.UTF8.GetString(key);
			text = text.Substring(0, 4) + "-" +
				text.Substring(4, 8) + "-" +
				text.Substring(12, 5) + "-" +
				text.Substring(17, 3);

			return text;
		}

		/// <summary>
		/// Based on the current iterator key, will return the next value in the list.
		/// </summary>
		/// <param name="currentIteratorKey">The current iterator key.</param>
		/// <returns>Next iterator key in the list.</returns>
		private static int GetNextIteratorKey(int currentIteratorKey)
		{
			int nextIteratorKey = 0;
			int[] keys = GetKeyParts(currentIteratorKey, true);

			if (keys != null)
			{
				// Keeps the digits at and above GetDivisor(n) and replaces the lower ones. With
				// four parts, GetDivisor(4) is 10^6, and the weights GetDivisor(3..0) are 100000,
				// 1000, 100 and 1, the same weights KeyIsValid uses. A null parts array gives 0.
				nextIteratorKey = currentIteratorKey / GetDivisor(keys.Length) * GetDivisor(keys.Length);

				for (int i = 0; i < keys.Length; i++)
				{
					nextIteratorKey += keys[i] * GetDivisor(keys.Length - (i + 1));
				}
			}

			return nextIteratorKey;
		}

		/// <summary>
		/// Ensures that the provided key is valid by rebuilding it from its
		/// product key and the iterator key encoded in it.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>True if the key is valid; false otherwise.</returns>
		internal static bool KeyIsValid(string key)
		{
			// KeyLength + 3 allows for the three hyphens.
			bool isValid = (key != null && key.Length == KeyLength + 3);

			if (isValid) {
				string productKey = key.Substring(0, 3);
				byte[] keyBytes = new byte[KeyLength];
				int iteratorKey = 0;

				// Hyphens are stripped before reading bytes; the final string comparison still
				// rejects keys whose hyphens are misplaced.
				Array.Copy(Encoding.UTF8.GetBytes(key.Replace("-", "")), 0,
					keyBytes, 0, KeyLength);

				// Digits are offset from AsciiNumberBase and letters from AsciiCharBase; for
				// example, bytes '4', 'C', '7', 'B' give 1000000 + 400000 + 2000 + 700 + 1 =
				// 1402701.
				iteratorKey = 1000000 +
					(keyBytes[7] - AsciiNumberBase) * 100000 +
					(keyBytes[12] - AsciiCharBase)  * 1000 +
					(keyBytes[17] - AsciiNumberBase) * 100 +
					(keyBytes[18] - AsciiCharBase);

				isValid = key == CalculateKey(productKey, iteratorKey);
			}

			return isValid;
		}

		/// <summary>
		/// Populates the predefinied areas of the license key.
		/// </summary>
		/// <param name="outputKey">The value bytes that will be populated
		/// into the license key.</param>
		/// <param name="productKey">The 3-character user application key.
		/// This will populate the first three characters in the license key.</param>
		/// <param name="iteratorKey">The iterator key.</param>
		private static void PopulatePredefiniedKeyValues(byte[] outputKey, string productKey, int iteratorKey)
		{
			// Only the first three encoded bytes are copied; a shorter product key makes
			// Array.Copy throw.
			Array.Copy(Encoding.UTF8.GetBytes(productKey), 0, outputKey, 0, 3);
			int[] keyParts = GetKeyParts(iteratorKey);

			outputKey[7] = (byte) (AsciiNumberBase + keyParts[0]);
			outputKey[12] = (byte) (AsciiCharBase  + keyParts[1]);
			outputKey[17] = (byte) (AsciiNumberBase + keyParts[2]);
			outputKey[18] = (byte) (AsciiCharBase  + keyParts[3]);
			// Byte 19 depends only on keyParts[0], so it must agree with byte 7 for a rebuilt key
			// to match.
			outputKey[19] = (byte) (57 - keyParts[0]);
		}

		/// <summary>
		/// Populates the primary calculated values.
		/// </summary>
		/// <param name="outputKey">The value bytes that
		/// will be populated into the license key.</param>
		private static void PopulatePrimaryCalcKeyValues(byte[] outputKey)
		{
			int sectionLength = 5;
			int a, b, c;
			int index;
			int sectionOffset;
			int isEven;
			int modSequence;

			a = outputKey[0];
			b = outputKey[1];
			c = outputKey[2];

			for (int i = 1; i < Sections; i++)
			{
				sectionOffset = i * sectionLength;
				isEven = i % 2;
				// Bytes 7, 12 and 17 are already set by the fixed stage, so each section's
				// multiplier comes from the iterator key.
				modSequence = outputKey[sectionOffset + 2];

				// Odd sections put the digit first and even sections put the letter first. For
				// product "ABC" with byte 7 equal to 51, section 1 gets 198 × 51 % 10 = 8, written
				// as '8', and 66 × 51 % 26 = 12, written as 'M'.
				index = sectionOffset + (1 - isEven);
				outputKey[index] = (byte)
					((a + b + c) * modSequence % 10 + AsciiNumberBase);

				index = sectionOffset + isEven;
				outputKey[index] = (byte)
					((a - b + c) * modSequence % AsciiLettersInUsAlpha + AsciiCharBase);
			}
		}

		/// <summary>
		/// Populates the secondary calculated values (segments one - three in the
		/// final key string).
		/// </summary>
		/// <param name="outputKey">The value bytes that will be populated
		/// into the license key.</param>
		/// <param name="baseLength">The length of the first section of the
		/// license key string (the key prefix of the user application).</param>
		private static void PopulateSecondaryCalcKeyValues(byte[] outputKey, int baseLength)
		{
			int sectionLength = 5;
			int index;
			int sectionOffset;
			int isEven;

			for (int i = 0; i < Sections - 1; i++)
			{
				sectionOffset = i * sectionLength;
				isEven = i % 2;

				// Set the number value
				index =  sectionOffset + baseLength + isEven;
				outputKey[index] = (byte)
					((outputKey[sectionOffset + isEven] - outputKey[sectionOffset + sectionLength + isEven]) *
					 outputKey[sectionOffset + sectionLength + (1 - isEven)] % 10 + AsciiNumberBase);

                // Set the character value
                index = sectionOffset + baseLength + (1 - isEven);
				outputKey[index] = (byte)
					((outputKey[sectionOffset + sectionLength + (1 - isEven)] + outputKey[sectionOffset + (1 - isEven)]) *
					 outputKey[sectionOffset + isEven] % AsciiLettersInUsAlpha + AsciiCharBase);
			}
		}

		/// <summary>
		/// Generic method used to derive the divisor in the iterator key calculation.
		/// Equal to the 10^(n + (n + 1) / 2), for an input range of 1-n.  For example,
		/// inputting 3 would yield: 10^(3 + (3 + 1) / 2) = 10^5 = 100,000
		/// </summary>
		/// <param name="reference">The reference value.</param>
		/// <returns>Divisor corresponding to <paramref name="reference"/>.</returns>
		private static int GetDivisor(int reference)
		{
			// The exponent's half uses integer division, so 2 gives 10^(2 + 1) = 1000 and 0 gives
			// 10^0 = 1.
			return (int) Math.Pow(10, reference + (reference + 1) / 2);
		}

		/// <summary>
		/// Gets the individual key parts for the iterator key.
		/// </summary>
		/// <param name="currentIteratorKey">The current iterator key.</param>
		/// <returns>The key parts as an integer array.</returns>
		private static int[] GetKeyParts(int currentIteratorKey)
		{
			return GetKeyParts(currentIteratorKey, false);
		}

		/// <summary>
		/// Transforms a sequence by multiplying its remainder modulo the section
		/// length by the section length and adding the quotient.
		/// </summary>
		/// <param name="sequence">Sequence.</param>
		/// <param name="sectionLength">Divisor corresponding to the sequence.</param>
		/// <returns>Modified sequence.</returns>
		private static int GetModifiedSequence(int sequence, int sectionLength)
		{
			// For example, sequence 13 with section length 5 gives 3 × 5 + 2 = 17.
			return sequence % sectionLength * sectionLength + sequence / sectionLength;
		}
	}
}
