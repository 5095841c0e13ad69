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
            string text = Encoding.Default.GetString(buffer);
            // Double nulls become a marker that ends the title; single nulls are removed.
            text = text.Replace("\0\0","ÿ").Replace("\0","");
            text = text.Substring(text.LastIndexOf("*") + 3);
            string title = text.Substring(0, text.IndexOf("ÿ"));
            int count = 0;
            bool valid = true;
            byte[] titleBytes = Encoding.Default.GetBytes(title);
            for (int i = 0; i < titleBytes.Length; i++)
            {
                if (titleBytes[i] == 32 || (titleBytes[i] > 47 && titleBytes[i] < 58) || (titleBytes[i] > 64 && titleBytes[i] < 91) || (titleBytes[i] > 96 && titleBytes[i] < 123))
                {
                    count++;
                }
                // Any byte outside the printable range rejects the whole title.
                valid = titleBytes[i] >= 32 && titleBytes[i] < 166;
                if (!valid) break;
            }
            // At least half of the bytes must be letters, digits or spaces to accept the title.
            if (valid && titleBytes.Length * 0.5 <= count)
            {
                metaItems.Add("title", title);
            }
        }
    }
}
