/*
 * Serves a JPEG version of an image file named in the query string, scaled to fit inside a
 * requested or default box. ProcessRequest calls ResizeImage, which works out the box and checks
 * the path. The string overload of SendImage then loads the file and picks one scale factor that
 * keeps the aspect ratio. The percent overload turns that factor into pixel sizes, and the final
 * overload writes the encoded image to the response.
 */
#region "Using statements"

using System;
using System.Drawing;
using System.IO;
using CalnoVik.Web;

#endregion

namespace IXRANEX.Web.Handlers
{
    public class ImageProcessor : CustomWebHandler
    {
        /// <summary>
        /// Output sizes go through GetThumbnailImage when both sides are under these limits, or
        /// when one side is under its limit and the other is at most twice its limit. Larger
        /// outputs are drawn into a new Bitmap.
        /// </summary>
        private const int ThumbnailThresholdHeight = 100;
        private const int ThumbnailThresholdWidth = 100;
        private const double ThumbnailThresholdVariance = 0.5;
        /// <summary>
        /// Upper bounds from the client settings, read once in the constructor; requested sizes are
        /// capped to them.
        /// </summary>
        private int maxWidth;
        private int maxHeight;

        public ImageProcessor(HttpContext context, CalnoVik.Configuration.SettingsManager settingsManager, CustomHandlerDefinition definition)
            : base(context, settingsManager, definition)
        {
            maxWidth = this.context.Request.ClientSettings.MaxWidth;
            maxHeight = this.context.Request.ClientSettings.MaxHeight;
        }

        public override void ProcessRequest()
        {
            ResizeImage();
        }

        #region "Resization and Sending"

        private void ResizeImage()
        {
            // With no width parameter the box is 80% of the maximum, so a maximum of 1000 gives
            // 800; a given width is capped at the maximum.
            int width = (int)(maxWidth * 0.8);
            if (context.Request.QueryString["width"] != null)
            {
                width = Math.Min(Convert.ToInt32(context.Request.QueryString["width"][0]), maxWidth);
            }

            int height = (int)(maxHeight * 0.8);
            if (context.Request.QueryString["height"] != null)
            {
                height = Math.Min(Convert.ToInt32(context.Request.QueryString["height"][0]), maxHeight);
            }

            // The file parameter is joined to the decoded folder by plain concatenation, and the
            // result is checked before anything is opened.
            string imgFolder = context.Server.HtmlDecode(context.Request.RequestedFile.LocalFolder);
            string imgFullFilename = imgFolder + context.Request.QueryString["file"][0];

            if (!IsInsideFolder(imgFolder, imgFullFilename))
            {
                throw new UnauthorizedAccessException("The requested file is outside of the folder.");
            }

            // The content type is set before SendImage writes anything to the output stream.
            context.Response.ContentType = "image/jpeg";

            SendImage(imgFullFilename, width, height);
        }

        /// <summary>
        /// Chooses the resize method from the final pixel size. For 80x150, the width is under 100
        /// and 150*0.5 = 75 is under 100, so the thumbnail path is taken. 400x200 matches no clause
        /// and is drawn into a Bitmap.
        /// </summary>
        private void SendImage(Image original, int width, int height)
        {
            if ((width < ThumbnailThresholdWidth && height < ThumbnailThresholdHeight)
                || (width < ThumbnailThresholdWidth && (height * ThumbnailThresholdVariance) < ThumbnailThresholdHeight)
                || (height < ThumbnailThresholdHeight && (width * ThumbnailThresholdVariance) < ThumbnailThresholdWidth))
            {
                // GetThumbnailImage requires this callback; it returns false, which means never
                // abort.
                Image.GetThumbnailImageAbort callback = new Image.GetThumbnailImageAbort(ThumbnailCallback);
                Image thumbnail = original.GetThumbnailImage(width, height, callback, IntPtr.Zero);
                thumbnail.Save(context.Response.OutputStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                thumbnail.Dispose();
            }
            else
            {
                Bitmap resized = new Bitmap(original, new Size(width, height));

                resized.Save(context.Response.OutputStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                resized.Dispose();
            }
        }

        private void SendImage(string filename, int width, int height)
        {
            using (Image original = Image.FromFile(filename))
            {
                // Takes the smaller of the two ratios so the whole image fits the box. A 1000x500
                // image in a 400x400 box gives 0.4 and 0.8, keeps 0.4, and passes 40 as a percent.
                double scaleFactor = (double)width / original.Width;
                if (((double)height / original.Height) < scaleFactor)
                {
                    scaleFactor = (double)height / original.Height;
                }
                scaleFactor *= 100;

                SendImage(original, scaleFactor);
            }
        }

        private void SendImage(Image original, double percent)
        {
            // Truncation can reach zero for tiny percentages, so each side is clamped to at least
            // one pixel; 40% of 1000x500 gives 400x200.
            int newHeight = (int)(original.Height * (percent / 100));
            if (newHeight == 0)
            {
                newHeight = 1;
            }
            int newWidth = (int)(original.Width * (percent / 100));
            if (newWidth == 0)
            {
                newWidth = 1;
            }
            SendImage(original, newWidth, newHeight);
        }

        private void SendImage(string filename, double percent)
        {
            using (Image original = Image.FromFile(filename))
            {
                SendImage(original, percent);
            }
        }

        public bool ThumbnailCallback()
        {
            return false;
        }

        /// <summary>
        /// Resolves both paths so segments such as .. are collapsed, then does a case-insensitive
        /// prefix match. The added trailing separator stops a sibling folder like photos2 from
        /// matching photos. An empty folder means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        #endregion "Resization and Sending"
    }
}
