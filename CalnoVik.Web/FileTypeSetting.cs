using CalnoVik.Configuration;

namespace CalnoVik.Web
{
  /// <summary>
  ///   A FileTypeSetting instance defineds file types that the HTML extractor
  ///   is allowed to look at and files that are allowed to be used as
  ///   thumbnails.
  /// </summary>
  public class FileTypeSetting
  {
    protected string[] filePatterns;
    protected string[] thumbnailFilePatterns;

    internal FileTypeSetting(string[] filePatterns, string[] thumbnailFilePatterns)
    {
      this.filePatterns = filePatterns;
      this.thumbnailFilePatterns = thumbnailFilePatterns;
    }

    /// <summary>
    ///   Gets the file types that are allowed to be extracted.
    /// </summary>
    public string[] FilePatterns
    {
      get
      {
        return this.filePatterns;
      }
    }

    /// <summary>
    ///   Gets the file patterns that are allowed to be thumbnails for 
    ///   teh associated file pattern.
    /// </summary>
    public string[] ThumbnailFilePatterns
    {
      get
      {
        return this.thumbnailFilePatterns;
      }
    }
  }
}
