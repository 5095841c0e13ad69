/*
 * Builds and checks dashed licence keys from a three-character product code and a sequence number.
 * CalculateKey fills a 20-byte buffer in three passes that must run in order, since each pass
 * reads slots that the one before it wrote. KeyIsValid reads the sequence back from fixed slots
 * and accepts a key only if rebuilding it gives the identical string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CalnoVik.Licensing
{
	public class KeyManager
	{
        private const int AsciiLettersInUsAlpha = 26;
        private const int AsciiNumberBase = 48;
        private const int AsciiCharBase = 65;

		private const int KeyLength = 20;
		private const int Sections = 4;

		private static string CalculateKey(string productKey, int iteratorKey)
		{
			byte[] buf = new byte[KeyLength];

			PopulatePredefiniedKeyValues(buf, productKey, iteratorKey);
			PopulatePrimaryCalcKeyValues(buf);
			PopulateSecondaryCalcKeyValues(buf, productKey.Length);

			string key = Encoding.UTF8.GetString(buf);
			// Groups of 4, 8, 5 and 3 characters make the 23-character form that KeyIsValid
			// requires, and each ASCII byte becomes one character.
			key = key.Substring(0, 4) + "-" + key.Substring(4, 8) + "-" + key.Substring(12, 5) + "-" + key.Substring(17, 3);
			return key;
		}

		/// <summary>
		/// Adds one to the first (100000s) part and carries toward the lower parts when a part
		/// reaches its cap, so 1203104 gives 1303104 and 1903104 gives 1004104. When every part
		/// overflows, GetKeyParts returns null and this method returns 0.
		/// </summary>
		private static int GetNextIteratorKey(int currentIteratorKey)
		{
			int key = 0;
			int[] keyParts = GetKeyParts(currentIteratorKey, true);
			if (keyParts != null)
			{
				key = currentIteratorKey / GetDivisor(keyParts.Length) * GetDivisor(keyParts.Length);
				for (int keyIndex = 0; keyIndex < keyParts.Length; keyIndex++)
				{
					key += keyParts[keyIndex] * GetDivisor(keyParts.Length - (keyIndex + 1));
				}
			}
			return key;
		}

		internal static bool KeyIsValid(string key)
		{
            bool valid = key != null && key.Length == KeyLength + Sections - 1; // 20 key characters + 3 separators
			if (valid)
            {
				string productKey = key.Substring(0, 3);
				byte[] buf = new byte[KeyLength];
				int iteratorKey = 0;
				Array.Copy(Encoding.UTF8.GetBytes(key.Replace("-", "")), 0, buf, 0, KeyLength);
				// Assumes a leading 1. For slots holding '2', 'D', '1' and 'E' this gives 1000000
				// + 200000 + 3000 + 100 + 4 = 1203104.
				iteratorKey = 1000000 + (buf[7] - AsciiNumberBase) * 100000 + (buf[12] - AsciiCharBase) * 1000 + (buf[17] - AsciiNumberBase) * 100 + (buf[18] - AsciiCharBase);
				valid = key == CalculateKey(productKey, iteratorKey);
			}
			return valid;
		}

		private static void PopulatePredefiniedKeyValues(byte[] outputKey, string productKey, int iteratorKey)
		{
			Array.Copy(Encoding.UTF8.GetBytes(productKey), 0, outputKey, 0, 3);
			// For 1203104 the parts are 2, 3, 1 and 4, so slots 7, 12, 17, 18 and 19 get '2', 'D',
			// '1', 'E' and '7'.
			int[] keyParts = GetKeyParts(iteratorKey);
			outputKey[7] = (byte)(AsciiNumberBase + keyParts[0]); // base 10 digit from 0 - 9 starting at '0'(48) and going to '9'(57)
			outputKey[12] = (byte)(AsciiCharBase + keyParts[1]);  // base 25 digit from 0 - 24 starting at 'A'(65) and going to 'Y'(89)
			outputKey[17] = (byte)(AsciiNumberBase + keyParts[2]);// base 10 digit from 0 - 9 starting at '0'(48) and going to '9'(57)
			outputKey[18] = (byte)(AsciiCharBase + keyParts[3]);  // base 25 digit from 0 - 24 starting at 'A'(65) and going to 'Y'(89)
			outputKey[19] = (byte)(57 - keyParts[0]); // base 10 digit from 0 - 9 starting at '9'(57) and going down to '0'(48)
		}

		private static void PopulatePrimaryCalcKeyValues(byte[] outputKey)
		{
			int sectionLength = KeyLength / Sections;
			int firstBase = outputKey[0];
			int secondBase = outputKey[1];
			int thirdBase = outputKey[2];
			for (int i = 1; i < Sections; i++)
			{
				int startIndex = i * sectionLength;
				int parity = i % 2;
                // Uses the value that PopulatePredefiniedKeyValues put in slot 7, 12 or 17, so
                // that method has to run first.
                int valuePromoter = outputKey[startIndex + 2];
                outputKey[startIndex + (1 - parity)] = (byte)(((firstBase + secondBase + thirdBase) * valuePromoter) % 10 + 48); // base 10 digit from 0 - 9 starting at '0'(48) and going to '9'(57)
                outputKey[startIndex + parity] = (byte)(((firstBase - secondBase + thirdBase) * valuePromoter) % AsciiLettersInUsAlpha + 65); // base 26 digit from 0 - 25 starting at 'A'(65) and going to 'Z'(90)
			}
		}

		private static void PopulateSecondaryCalcKeyValues(byte[] outputKey, int baseLength)
		{
			int sectionLength = KeyLength / Sections;
			for (int i = 0; i < Sections - 1; i++)
			{
				int startIndex = i * sectionLength;
				int parity = i % 2;
                // With a three-character code these writes fill slots 3-4, 8-9 and 13-14, which
                // completes the buffer. They read slots 5, 6, 10, 11, 15 and 16, which the primary
                // pass wrote.
                outputKey[startIndex + baseLength + parity] = (byte)(((outputKey[startIndex + parity] - outputKey[startIndex + sectionLength + parity])
                    * outputKey[startIndex + sectionLength + (1 - parity)]) % 10 + 48); // base 10 digit from 0 - 9 starting at '0'(48) and going to '9'(57)
                outputKey[startIndex + baseLength + (1 - parity)] = (byte)(((outputKey[startIndex + sectionLength + (1 - parity)] + outputKey[startIndex + (1 - parity)])
                    * outputKey[startIndex + parity]) % AsciiLettersInUsAlpha + 65); // base 26 digit from 0 - 25 starting at 'A'(65) and going to 'Z'(90)
			}
		}

		private static int GetDivisor(int reference)
		{
			// Returns 10^6, 10^5, 10^3, 10^2 and 1 for 4 down to 0, which splits a sequence after
			// its millions into parts of 1, 2, 1 and 2 digits.
			return (int)Math.Pow(10, reference + (reference + 1) / 2);
		}

		private static int[] GetKeyParts(int currentIteratorKey)
		{
			return GetKeyParts(currentIteratorKey, false);
		}

		private static int[] GetKeyParts(int currentIteratorKey, bool increment)
		{
			int[] baseCaps = new int[] { 10, 25 };
			int[] keyParts = new int[Sections];
			int key = currentIteratorKey / GetDivisor(keyParts.Length) * GetDivisor(keyParts.Length);
			bool overflow = increment;
			for (int keyIndex = 0; keyIndex < keyParts.Length; keyIndex++)
			{
				keyParts[keyIndex] = (currentIteratorKey - key) / GetDivisor(keyParts.Length - (keyIndex + 1));
				key += keyParts[keyIndex] * GetDivisor(keyParts.Length - (keyIndex + 1));
				if (increment)
				{
					if (overflow)
					{
						// the idx of the base cap is equal to the parity of the key index
						overflow = ++keyParts[keyIndex] >= baseCaps[keyIndex % 2];
					}
					if (overflow) keyParts[keyIndex] = 0;
				}
			}
			if (overflow) keyParts = null;
			return keyParts;
		}

		private static int GetModifiedSequence(int sequence, int sectionLength)
		{
			// Swaps row and column in a grid sectionLength wide, so 7 with width 5 gives 2 * 5 + 1
			// = 11.
			return sequence % sectionLength * sectionLength + sequence / sectionLength;
		}
	}
}
