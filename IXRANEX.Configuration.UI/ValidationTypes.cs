namespace IXRANEX.Configuration.UI
{
    /// <summary>
    /// Types of validation available for user input
    /// </summary>
    public enum ValidationTypes
    {
        None,
        Double,
        String,
        DateTime,
        File,
        Path
    }
}
