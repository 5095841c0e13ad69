#region "Using statements"

using System;
using System.IO;
using CalnoVik.Common;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using System.Configuration;
using CalnoVik.Web;

#endregion

namespace IXRANEX.Web.Handlers
{
    public class ZipCreator : CustomWebHandler
    {
        protected const int MaxFileLenthBuffered = 100000000;
        protected System.IO.DirectoryInfo root;
        protected string name;

        public ZipCreator(HttpContext context, CalnoVik.Configuration.SettingsManager settingsManager, CustomHandlerDefinition definition)
            : base(context, settingsManager, definition)
        {
            root = new System.IO.DirectoryInfo(this.context.Request.RequestedFile.LocalFolder);
            name = root.Name.Substring(0, root.Name.Length);
        }

        public override void ProcessRequest()
        {
            String[] filePatterns = context.Request.ClientSettings.CustomHandlerSettings["filePatterns"].Split(';');
            FileSystemDetail fileDetail = new FileDetail(root);
            FileSystemInfo[] fileInfos = fileDetail.GetFileSystemObjects(filePatterns,true);

            long totalBytes = 0;
            foreach (FileSystemInfo f in fileInfos)
            {
                totalBytes += ((FileInfo)f).Length;
            }

            bool doBuffer = (totalBytes <= MaxFileLenthBuffered);

            context.Response.Buffer = doBuffer;
            context.Request.KeepAlive = false;
            context.Response.ContentType = "application/x-zip-compressed";
            context.Response.AppendHeader("Content-Disposition", "inline; filename=" + name + ".zip");

            CompressZip(context.Response.OutputStream, fileInfos, ZipFilePathInfoType.RelativePath, root.FullName);
        }

        public static void CompressZip(System.IO.Stream outputStream, System.IO.FileSystemInfo[] files, ZipFilePathInfoType pathInfoType, String basePath)
        {
            Crc32 objCrc32 = new Crc32();
            ZipOutputStream outStream = new ZipOutputStream(outputStream);

            outStream.SetLevel(6); // 0 - store only to 9 - means best compression

            foreach (FileSystemInfo f in files)
            {
                FileStream fs = System.IO.File.OpenRead(f.FullName);
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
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
                        if ((pathInfoType == ZipFilePathInfoType.RelativePath) && (basePath != null))
                        {
                            name = name.Substring(basePath.Length);
                        }
                        break;
                }

                ZipEntry entry = new ZipEntry(name);
                entry.DateTime = DateTime.Now;

                // set Size and the crc, because the information
                // about the size and crc should be stored in the header
                // if it is not set it is automatically written in the footer.
                // (in this case size == crc == -1 in the header)
                // Some ZIP programs have problems with zip files that don't store
                // the size and crc in the header.
                entry.Size = fs.Length;
                fs.Close();

                objCrc32.Reset();
                objCrc32.Update(buffer);
                entry.Crc = objCrc32.Value;

                outStream.PutNextEntry(entry);

                outStream.Write(buffer, 0, buffer.Length);
            }

            outStream.Finish();
        }
    }

    public enum ZipFilePathInfoType : int
    {
        NoPath = 0,
        RelativePath = 1,
        FullPath = 2
    }
}
