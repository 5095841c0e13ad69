/*
 * Fills an RSS item's title and author from an ID3v1 tag, the 128-byte block at the end of an MP3
 * file. If there is no tag or reading fails, the values from the file name stay.
 */
using System;
using System.IO;
using CalnoVik.Common;
using CalnoVik.Web;

namespace IXRANEX.Web.Handlers
{
	internal class RSSAudioCreator : RSSCreator
	{
		public RSSAudioCreator(HttpContext context, DateTime lastModified) : base(context, lastModified)
		{
		}

		protected override void SetProperties(FileInfo file)
		{
			base.SetProperties(file);
			try
			{
				FileStream stream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
				BinaryReader reader = new BinaryReader(stream);
				// A file of 128 bytes or less is left with its file-name values.
				if (stream.Length > 128)
				{
					byte[] id3 = new byte[128];
					reader.BaseStream.Seek(stream.Length - id3.Length, SeekOrigin.Begin);
					reader.Read(id3, 0, id3.Length);
					string check = System.Text.Encoding.UTF8.GetString(id3);
					// The title is bytes 3–32 and the author bytes 33–62, each cut at its first
					// NUL.
					if (check.Substring(0, 3) == "TAG")
					{
						title = check.Substring(3, 30);
						if (title.IndexOf('\0') > -1)
							title = title.Substring(0, title.IndexOf('\0'));
						author = check.Substring(33, 30).Trim();
						if (author.IndexOf('\0') > -1)
							author = author.Substring(0, author.IndexOf('\0'));
						description = title;
					}
				}
				reader.Close();
				stream.Close();
			}
			catch{}
		}
	}
}
