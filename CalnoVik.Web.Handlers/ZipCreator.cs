/*
 * Streams a zip archive of the files in the requested folder that match the client's file
 * patterns. ProcessRequest collects the files and totals their sizes to decide whether the
 * response is buffered. It then sets the download headers and hands the list to CompressZip, which
 * writes each file as an entry named according to a ZipFilePathInfoType.
 */
using System;
using System.IO;
using CalnoVik.Common;
using CalnoVik.Web;
using System.Web;
using CalnoVik.Configuration;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

namespace CalnoVik.Web.Handlers
{
    public class ZipCreator : CustomWebHandler
    {
        protected const int MaxFileLenthBuffered = 100000000;

        protected DirectoryInfo root;
        protected string name;

        public ZipCreator(HttpContext context, SettingsManager settingsManager, CustomHandlerDefinition definition)
            : base(context, settingsManager, definition)
        {
            root = new DirectoryInfo(this.context.Request.RequestedFile.LocalFolder);
            name = root.Name.Substring(0, root.Name.Length);
        }

        public override void ProcessRequest()
        {
            string[] patterns = context.Request.ClientSettings.FileTypeSettings["file"].FilePatterns;
            FileSystemDetail fileDetail = new FileDetail(root);
            // The cast in the size loop below treats every returned entry as a FileInfo.
            FileSystemInfo[] files = fileDetail.GetFileSystemObjects(patterns, true);

            long size = 0L;

            foreach (FileSystemInfo fileInfo in files)
                size += ((FileInfo)fileInfo).Length;

            // Archives whose source files total more than 100,000,000 bytes are streamed
            // unbuffered rather than held in memory.
            context.Response.Buffer = size <= MaxFileLenthBuffered;
            context.Request.KeepAlive = false;
            context.Response.ContentType = "application/x-zip-compressed";
            context.Response.AppendHeader("Content-Disposition", "inline; filename=\"" + name + ".zip\"");

            CompressZip(context.Response.OutputStream, files, ZipFilePathInfoType.RelativePath, root.FullName);
        }

        // Zip files
        public static void CompressZip(Stream outputStream, FileSystemInfo[] files, ZipFilePathInfoType pathInfoType, string basePath)
        {
            ZipOutputStream zipOutputStream = new ZipOutputStream(outputStream);
            zipOutputStream.SetLevel(6);

            foreach (FileSystemInfo file in files)
            {
                using (FileStream fileStream = File.OpenRead(file.FullName))
                {
                    string path = file.FullName;

                    if (pathInfoType == ZipFilePathInfoType.NoPath)
                        path = file.Name;
                    else if (pathInfoType == ZipFilePathInfoType.RelativePath && basePath != null)
                        path = path.Substring(basePath.Length);

                    ZipEntry entry = new ZipEntry(path);
                    entry.DateTime = DateTime.Now;
                    // The entry size is set from the open stream before PutNextEntry, so the entry
                    // header can carry it.
                    entry.Size = fileStream.Length;

                    // The file is copied in chunks, and the zip stream works out the CRC as it goes.
                    zipOutputStream.PutNextEntry(entry);
                    StreamUtils.Copy(fileStream, zipOutputStream, new byte[4096]);
                }
            }
            // Finish writes the archive's central directory; without it the output is not a
            // complete zip.
            zipOutputStream.Finish();
        }

    }

    /// <summary>
    /// Chooses how entry names are built: file name only, path relative to a base, or the full
    /// path.
    /// </summary>
    public enum ZipFilePathInfoType
    {
        NoPath, RelativePath, FullPath
    }

}
