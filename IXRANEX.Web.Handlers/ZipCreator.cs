/*
 * Streams a zip archive of the files in the requested folder that match the client's configured
 * patterns. ProcessRequest collects the files, sums their sizes to decide whether the response is
 * buffered, and sets the download headers. It then hands the list to CompressZip, which writes one
 * deflated entry per file straight into the response stream. The headers are set before
 * CompressZip starts writing.
 */
#region "Using statements"

using System;
using System.IO;
using CalnoVik.Common;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System.Configuration;
using CalnoVik.Web;

#endregion

namespace IXRANEX.Web.Handlers
{
    public class ZipCreator : CustomWebHandler
    {
        /// <summary>
        /// Total size in bytes, 100,000,000, at or under which the response is buffered.
        /// </summary>
        protected const int MaxFileLenthBuffered = 100000000;
        protected System.IO.DirectoryInfo root;
        protected string name;

        public ZipCreator(HttpContext context, CalnoVik.Configuration.SettingsManager settingsManager, CustomHandlerDefinition definition)
            : base(context, settingsManager, definition)
        {
            // The archive is named after the requested folder, and the folder's full path is the
            // base stripped from entry names.
            root = new System.IO.DirectoryInfo(this.context.Request.RequestedFile.LocalFolder);
            name = root.Name.Substring(0, root.Name.Length);
        }

        public override void ProcessRequest()
        {
            // Patterns arrive as one semicolon-separated setting, so "*.jpg;*.png" becomes two
            // patterns.
            String[] filePatterns = context.Request.ClientSettings.CustomHandlerSettings["filePatterns"].Split(';');
            FileSystemDetail fileDetail = new FileDetail(root);
            FileSystemInfo[] fileInfos = fileDetail.GetFileSystemObjects(filePatterns,true);

            long totalBytes = 0;
            foreach (FileSystemInfo f in fileInfos)
            {
                // Each found object is cast to FileInfo to read its length, so the list must hold
                // files only.
                totalBytes += ((FileInfo)f).Length;
            }

            // Above the limit the response is sent unbuffered, as it is written.
            bool doBuffer = (totalBytes <= MaxFileLenthBuffered);

            context.Response.Buffer = doBuffer;
            context.Request.KeepAlive = false;
            context.Response.ContentType = "application/x-zip-compressed";
            context.Response.AppendHeader("Content-Disposition", "inline; filename=" + name + ".zip");

            CompressZip(context.Response.OutputStream, fileInfos, ZipFilePathInfoType.RelativePath, root.FullName);
        }

        /// <summary>
        /// Writes each file as an entry whose name depends on pathInfoType. The caller owns
        /// outputStream, and Finish completes the archive without closing that stream.
        /// </summary>
        public static void CompressZip(System.IO.Stream outputStream, System.IO.FileSystemInfo[] files, ZipFilePathInfoType pathInfoType, String basePath)
        {
            ZipOutputStream outStream = new ZipOutputStream(outputStream);

            outStream.SetLevel(6); // 0 - store only to 9 - means best compression

            foreach (FileSystemInfo f in files)
            {
                using (FileStream fs = System.IO.File.OpenRead(f.FullName))
                {
                    String
                        name = f.FullName;

                    switch (pathInfoType)
                    {
                        case ZipFilePathInfoType.NoPath:
                            name = f.Name;
                            break;
                        case ZipFilePathInfoType.RelativePath:
                        case ZipFilePathInfoType.FullPath:
                        default:
                            // RelativePath cuts the first basePath.Length characters, so base
                            // C:\data and file C:\data\a.jpg give \a.jpg. FullPath, or a null
                            // base, keeps the full name.
                            if ((pathInfoType == ZipFilePathInfoType.RelativePath) && (basePath != null))
                            {
                                name = name.Substring(basePath.Length);
                            }
                            break;
                    }

                    ZipEntry entry = new ZipEntry(name);
                    // Every entry is stamped with the time of zipping, not the file's own time.
                    entry.DateTime = DateTime.Now;

                    // set Size, because the information about the size
                    // should be stored in the header; the crc is worked out
                    // by the zip stream while the file is copied in chunks.
                    entry.Size = fs.Length;

                    outStream.PutNextEntry(entry);

                    // Copies in 4 KB chunks, so no file is read into memory whole.
                    StreamUtils.Copy(fs, outStream, new byte[4096]);
                }
            }

            // Finish writes the zip central directory; without it the archive cannot be read.
            outStream.Finish();
        }
    }

    /// <summary>
    /// Selects how much of each file's path becomes its entry name in CompressZip.
    /// </summary>
    public enum ZipFilePathInfoType : int
    {
        NoPath = 0,
        RelativePath = 1,
        FullPath = 2
    }
}
