using System;
using System.IO;
using System.Text;

namespace CalnoVik.Common.MetaData
{
	/// <summary>
	/// Read a retrieves meta-data from an mp4 file.
	/// </summary>
	public class VideoMP4MetaDataReader : MetaDataReader
	{
        public VideoMP4MetaDataReader(string filename) : base(filename)
		{
        }

        /// <summary>
        /// Scans only the last 500 bytes for a title; a file shorter than that makes the seek fail
        /// and leaves no items.
        /// </summary>
        protected override void ReadMetaData(BinaryReader reader)
        {
            byte[] buffer = new byte[500];
            reader.BaseStream.Seek(-buffer.Length, SeekOrigin.End);
            reader.Read(buffer,0,buffer.Length);
            string s = Encoding.Default.GetString(buffer);
            // Double nulls become a marker that ends the title; single nulls are removed.
            s = s.Replace("\0\0","ÿ").Replace("\0","");
            s = s.Substring(s.LastIndexOf("*") + 3);
            string t = s.Substring(0, s.IndexOf("ÿ"));
            int count = 0;
            bool valid = true;
            byte[] tBytes = Encoding.Default.GetBytes(t);
            for (int i = 0; i < tBytes.Length; i++)
            {
                if (tBytes[i] == 32 || (tBytes[i] > 47 && tBytes[i] < 58) || (tBytes[i] > 64 && tBytes[i] < 91) || (tBytes[i] > 96 && tBytes[i] < 123))
                {
                    count++;
                }
                // Any byte outside the printable range rejects the whole title.
                valid = tBytes[i] >= 32 && tBytes[i] < 166;
                if (!valid) break;
            }
            // At least half of the bytes must be letters, digits or spaces to accept the title.
            if (valid && tBytes.Length * 0.5 <= count)
            {
                metaItems.Add("title", t);
            }
        }
    }
}
