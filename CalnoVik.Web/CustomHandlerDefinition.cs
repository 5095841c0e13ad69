namespace CalnoVik.Web
{
  /// <summary>
  ///   A sealed instance used to define a non-default file handling mechanism.
  /// </summary>
  public sealed class CustomHandlerDefinition
  {
    private string[] allowedDirs;
    private string assemblyName;
    private string className;
    private string fileType;
    private string name;
    private bool requiresVmaId;


    /// <summary>
    ///   Instantiates a new instance using the passed parameters.
    /// </summary>
    /// <param name="name">
    ///   The name of the definition.
    /// </param>
    /// <param name="fileType">
    ///   The file type to apply the custom definition to.
    /// </param>
    /// <param name="assemblyName">
    ///   The assembly named of the assembly that implements 
    ///   CalnoVik.Web.CustomWebHandler.
    /// </param>
    /// <param name="className">
    ///   Teh name of teh CalnoVik.Web.CustomWebHandler class.
    /// </param>
    /// <param name="requiresVmaID">
    ///   Whether or not the client should supply the VMA ID in their query
    ///   string.
    /// </param>
    /// <param name="allowedDirs">
    ///   The directories that add-your is allowed to handle.
    /// </param>
    internal CustomHandlerDefinition(
      string name, 
      string fileType, 
      string assemblyName, 
      string className, 
      bool requiresVmaID, 
      string[] allowedDirs)
    {
      this.name = name;
      this.fileType = fileType;
      this.assemblyName = assemblyName;
      this.className = className;
      this.requiresVmaId = requiresVmaID;
      this.allowedDirs = allowedDirs;
    }

    public string[] AllowedDirs
    {
      get
      {
        return this.allowedDirs;
      }
    }

    public string AssemblyName
    {
      get
      {
        return this.assemblyName;
      }
    }

    public string ClassName
    {
      get
      {
        return this.className;
      }
    }

    public string FileType
    {
      get
      {
        return this.fileType;
      }
    }    

    public string Name
    {
      get
      {
        return this.name;
      }
    }

    public bool RequiresVmaId
    {
      get
      {
        return this.requiresVmaId;
      }
    }
  }  
}
