namespace CalnoVik.Web
{
    /// <summary>
    /// When the error pages show the exception detail (//system/server/debug showErrorDetail).
    /// </summary>
    public enum ShowErrorDetail
    {
        Never,
        Always,
        LocalOnly
    }
}
