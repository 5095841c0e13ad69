/*
 * Adds to the base per-file properties by reading the last 500 bytes of a video file and pulling a
 * title from that trailing text. If the title passes the byte check, it becomes both title and
 * description; any exception keeps the base values.
 */
using System;
using System.IO;
using CalnoVik.Common;
using CalnoVik.Web;

namespace IXRANEX.Web.Handlers
{
	internal class RSSVideoCreator : RSSCreator
	{
		public RSSVideoCreator(HttpContext context, DateTime lastModified) : base(context, lastModified)
		{
		}

		protected override void SetProperties(FileInfo file)
		{
			base.SetProperties(file);
			Stream stream = null;
			BinaryReader reader = null;
			try
			{
				stream = System.IO.File.Open(file.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
				reader = new BinaryReader(stream);
				byte[] asf = new byte[500];
				// Files shorter than 500 bytes make this seek throw, so the catch keeps the base
				// values.
				reader.BaseStream.Seek(-asf.Length, SeekOrigin.End);
				reader.Read(asf, 0, asf.Length);
				reader.Close();
				string data = System.Text.Encoding.UTF8.GetString(asf);
				// Double nulls become an end marker for the title, and single nulls are dropped.
				data = data.Replace("\0\0", "ÿ").Replace("\0", "");
				data = data.Substring(data.LastIndexOf("*") + 3);
				string titleText = data.Substring(0, data.IndexOf("ÿ"));
				byte[] titleBytes = System.Text.Encoding.UTF8.GetBytes(titleText);
				bool checkMatch = true;
				foreach (Byte titleByte in titleBytes)
				{
					// One byte of 20 or less rejects the whole title.
					checkMatch = (titleByte > 20);
					if (!checkMatch)
						break;
				}
				if (checkMatch)
				{
					title = titleText;
					description = title;
				}
			}
			catch{}
			finally
			{
				if (reader != null)
					reader.Close();
				if (stream != null)
					stream.Close();
			}
		}
	}
}
