/*
 * Audio feed items start from filename-based values. When the file ends in a 128-byte ID3v1 block
 * beginning with "TAG", the title and artist are taken from that block, and the title is also used
 * as the description.
 */
using System;
using System.IO;
using System.Text;
using CalnoVik.Common;

namespace CalnoVik.Web.Handlers
{
	internal class RSSAudioCreator : RSSCreator
	{
		public RSSAudioCreator(HttpContext context, DateTime lastModified): base(context, lastModified){}
		
		protected override void SetProperties(FileInfo file)
		{
			base.SetProperties(file);
			try
			{
				FileStream fileStream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
				BinaryReader reader = new BinaryReader(fileStream);
				if ( fileStream.Length > 128 )
				{
					byte[] lastBytes = new byte[128];
					reader.BaseStream.Seek(fileStream.Length - lastBytes.Length, SeekOrigin.Begin);
					reader.Read(lastBytes, 0, lastBytes.Length);
					string lastBytesString = Encoding.UTF8.GetString(lastBytes);
					// ID3v1 holds a 30-byte title at offset 3 and a 30-byte artist at offset 33,
					// and each is cut at its first null byte. If an exception occurs, the values
					// set so far stay.
					if ( lastBytesString.Substring(0, 3) == "TAG" )
					{
						this.title = lastBytesString.Substring(3, 30);
						if ( title.IndexOf('\0') > -1 )
						{
							title = title.Substring(0, title.IndexOf('\0'));
						}
						this.author = lastBytesString.Substring(33, 30).Trim();
						if ( author.IndexOf('\0') > -1 )
						{
							author = author.Substring(0, author.IndexOf('\0'));
						}
						this.description = this.title;
					}
				}
				reader.Close();
				fileStream.Close();
			}
			catch{}
		}
	}
}
