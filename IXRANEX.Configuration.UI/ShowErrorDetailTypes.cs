namespace IXRANEX.Configuration.UI
{
    /// <summary>
    /// Types for showing exception details (when an error occurs)
    /// </summary>
    public enum ShowErrorDetailTypes
    {
        Never,
        Always,
        LocalOnly
    }
}
