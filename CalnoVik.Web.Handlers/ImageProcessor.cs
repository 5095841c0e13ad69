/*
 * Serves a resized JPEG of an image file named in the query string, scaled to fit a requested or
 * default width and height. ResizeImage works out that bounding box, appends the requested file
 * name to the requested folder, and rejects paths that resolve outside that folder before setting
 * the JPEG content type. The SendImage overloads then chain together. The filename version loads
 * the image and turns the box into a scale percent that keeps the aspect ratio. The percent
 * version turns that into pixel sizes, and the size version writes the scaled image to the
 * response stream.
 */
using System;
using System.IO;
using CalnoVik.Configuration;
using System.Web;
using CalnoVik.Common;

namespace CalnoVik.Web.Handlers
{
    public class ImageProcessor : CustomWebHandler
    {
        /// <summary>
        /// A target counts as thumbnail-sized when both sides are under 100 pixels, or when one
        /// side is under 100 and the other, halved by the variance, is under 100, which means under
        /// 200.
        /// </summary>
        private const int ThumbnailThresholdHeight = 100;
        private const int ThumbnailThresholdWidth = 100;
        private const double ThumbnailThresholdVariance = 0.5;

        private int maxWidth;
        private int maxHeight;

        public ImageProcessor(HttpContext context, SettingsManager settingsManager, CustomHandlerDefinition definition)
            : base(context, settingsManager, definition)
        {
            // These client limits cap any width or height from the query string; when none is
            // given, 80 percent of each limit is used.
            maxWidth = this.context.Request.ClientSettings.MaxWidth;
            maxHeight = this.context.Request.ClientSettings.MaxHeight;
        }

        public override void ProcessRequest()
        {
            ResizeImage();
        }

        private void ResizeImage()
        {
            int width = (int)(maxWidth * .8);
            if (context.Request.QueryString["width"] != null)
            {
                width = Math.Min(Convert.ToInt32(context.Request.QueryString["width"][0]), maxWidth);
            }

            int height = (int)(maxHeight * .8);
            if (context.Request.QueryString["height"] != null)
            {
                height = Math.Min(Convert.ToInt32(context.Request.QueryString["height"][0]), maxHeight);
            }

            // The file name from the query is appended to the decoded folder with no separator
            // added in between.
            string folder = context.Server.HtmlDecode(context.Request.RequestedFile.LocalFolder);
            string file = folder + context.Request.QueryString["file"][0];
            if (!IsInsideFolder(folder, file))
                throw new FileNotFoundException("File not found.");
            context.Response.ContentType = "image/jpeg";
            SendImage(file, width, height);
        }

        /// <summary>
        /// Both paths are resolved to absolute form, so segments such as .. are collapsed before
        /// the case-insensitive prefix test; an empty folder stands for the current directory. The
        /// added trailing separator stops a folder such as photos from also matching photos2.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        private void SendImage(System.Drawing.Image original, int width, int height)
        {
            // Example: a target of 80x150 takes the GetThumbnailImage path, because 80 < 100 and
            // 150 * 0.5 = 75 < 100. A target of 80x250 falls to the Bitmap resize, because 125 is
            // not under 100.
            if ((width < ThumbnailThresholdWidth && height < ThumbnailThresholdHeight) ||
                ((width < ThumbnailThresholdWidth && height * ThumbnailThresholdVariance < ThumbnailThresholdHeight) ||
                (height < ThumbnailThresholdHeight && width * ThumbnailThresholdVariance < ThumbnailThresholdWidth)))
            {
                System.Drawing.Image.GetThumbnailImageAbort myCallback = new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);
                System.Drawing.Image thumbImage = original.GetThumbnailImage(width, height, myCallback, IntPtr.Zero);

                thumbImage.Save(context.Response.OutputStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                thumbImage.Dispose();
            }
            else
            {
                System.Drawing.Bitmap thumbImage = new System.Drawing.Bitmap(original, new System.Drawing.Size(width, height));
                thumbImage.Save(context.Response.OutputStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                thumbImage.Dispose();
            }
        }

        private void SendImage(string filename, int width, int height)
        {
            double ratio;
            using (System.Drawing.Image original = System.Drawing.Image.FromFile(filename))
            {
                // The smaller of the two side ratios wins, so the image fits the box. Example: a
                // 1600x900 image in an 800x600 box gives ratios 0.5 and 0.667, so 0.5 is chosen
                // and passed on as 50 percent.
                ratio = (double)width / original.Width;
                if (((double)height / original.Height) < ratio) ratio = (double)height / original.Height;
                ratio *= 100;

                SendImage(original, ratio);
            }
        }

        private void SendImage(System.Drawing.Image original, double percent)
        {
            int height = (int)(original.Height * (percent / 100));
            // A tiny percent could round a side down to zero pixels, so each side is kept at one
            // pixel at least.
            if (height == 0) height = 1;
            int width = (int)(original.Width * (percent / 100));
            if (width == 0) width = 1;

            SendImage(original, width, height);
        }

        private void SendImage(string filename, double percent)
        {
            using (System.Drawing.Image original = System.Drawing.Image.FromFile(filename))
                SendImage(original, percent);
        }

        /// <summary>
        /// GetThumbnailImage requires an abort delegate; this one always returns false.
        /// </summary>
        public bool ThumbnailCallback()
        {
            return false;
        }
    }
}
