using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Collections;
using System.Collections.Specialized;
using CalnoVik.Configuration;

namespace CalnoVik.Web
{
  /// <summary>
  ///   An HttpRequest encapsulates all of the information sent by a web client 
  ///   in an HTTP request.
  /// </summary>
  public sealed class HttpRequest : CalnoVik.Licensing.LicensedClass
  {
    private ClientSettings clientSettings;
    private HttpContext context;
    private Hashtable customHandlerDefinitions;
    private string data;
    private string[] defaultFiles;
    private string httpVersion;
    private bool keepAlive;
    private QueryString queryString;
    private EndPoint remoteIP;
    private WebFileInfo requestedFile;
    private CustomHandlerDefinition requestedHandlerDefinition;
    private string requestMethod;
    private NameValueCollection serverVariables;

    /// <summary>
    ///   Crteates a new HttpRequest instance based on the HttpContext that is
    ///   passed.
    /// </summary>
    /// <param name="context">
    ///   The HttpContext to create from.
    /// </param>
    /// <param name="settingsManager">
    ///   The settings manager containing the web server configuration.
    ///   information.
    /// </param>
    internal HttpRequest(HttpContext context, SettingsManager settingsManager)
    {
      this.context = context;

      //Get information necessary for handling the requested file.
      SetDefaultFiles(settingsManager);
      SetCustomHandlers(settingsManager);

      //Information from the HTTP Request.
      SetRequestData();
      if (ValidateRequestMethod())
      {
        SetHeaderProperties(settingsManager);
      }
    }

    /// <summary>
    ///   Sets the currently connecting client.
    /// </summary>
    /// <param name="settingsManager">
    ///   A CalnoVik.Configuration.SettingsManager that contains the 
    ///   settings for the web server.
    /// </param>
    private void SetClient(SettingsManager settingsManager)
    {
      Settings clientSettings;

      //Set up the clients settings.
      clientSettings = settingsManager.GetSettings("//system", null, "clients");
      if (clientSettings == null)
      {
        throw new Exception("No client definitions were found in the configuration file.");
      }

      //If it's a custom handler, pass along its name.
      string customHandler = null;
      if (this.RequestedHandlerDefinition != null)
      {
        customHandler = this.RequestedHandlerDefinition.Name;
      }
      this.clientSettings = 
        new ClientSettings(this.requestedFile.VirtualDirectory,
        clientSettings.ChildList, customHandler, this.serverVariables["user-agent"], clientSettings["forceClient"]);
    }

    /// <summary>
    ///   Sets the handling for files of certian extensions.
    /// </summary>
    /// <param name="settingsManager"></param>
    private void SetCustomHandlers(SettingsManager settingsManager)
    {
      this.customHandlerDefinitions = new Hashtable(StringComparer.CurrentCultureIgnoreCase);

      SettingsList handlers = settingsManager.GetSettingsList("//system/server/customHandlers");
      foreach (Settings handler in handlers)
      {
        string[] allowedDirs = null;
        if (handler["allowedDirs"] != null)
        {
          allowedDirs = handler["allowedDirs"].Split(';');
        }

        CustomHandlerDefinition definition = new CustomHandlerDefinition(
          (string) handler.GetValue("name", false, true),
          (string) handler.GetValue("fileType", false, true),
          (string) handler.GetValue("assemblyName", false, true),
          (string) handler.GetValue("className", false, true),
          handler.GetValue("requiresVmaId") != null &&
          ((string) handler.GetValue("requiresVmaId")).ToUpper() == "TRUE",
          allowedDirs);

        customHandlerDefinitions.Add(definition.FileType, definition);
      }
    }

    /// <summary>
    ///   Sets the default files in case requested file is a directory.
    /// </summary>
    /// <param name="settingsManager">
    ///   The configuration.
    /// </param>
    private void SetDefaultFiles(SettingsManager settingsManager)
    {
      SettingsList files = settingsManager.GetSettingsList("//system/server/defaultFiles");

      this.defaultFiles = new string[files.Count];

      for (int i = 0; i < files.Count; i++)
      {
        this.defaultFiles[i] = 
          (string) files[i].GetValue("name", false, true, Type.GetType("System.String"), 0, 255);
      }
    }

    /// <summary>
    ///   Sets the header properties of the HTTP reqquest.
    /// </summary>
    private void SetHeaderProperties(SettingsManager settingsManager)
    {
      int firstSpacePos;

      firstSpacePos = this.data.IndexOf(" ");

      //Find the HTTP version.
      this.httpVersion = 
        this.data.Substring(this.data.IndexOf(" HTTP/") + 1, 8);

      //Find the file name and query
      this.requestedFile = 
        new WebFileInfo(
        this.context.Server, 
        this.data.Substring(
        firstSpacePos + 1, this.data.IndexOf(" HTTP") - (firstSpacePos + 1)),
        this.defaultFiles);

      //Find the keep-alive header.
      //Default for HTTP/1.0 is to close the connection (so this.keepAlive
      //should be set to false by default.  If a Connection: keep-alive header
      //is found, then it should be set to true.
      this.keepAlive = this.httpVersion == "HTTP/1.0" && 
        this.data.ToLower().IndexOf("connection: keep-alive") > -1 || //Connection: Keep-Alive
        this.httpVersion != "HTTP/1.0" && 
        this.data.ToLower().IndexOf("connection: close") == -1; //No Connection: Close

      if (this.requestedFile.Extension != null && 
        this.customHandlerDefinitions.ContainsKey(
        this.requestedFile.Extension))
      {
        this.requestedHandlerDefinition = 
          (CustomHandlerDefinition) this.customHandlerDefinitions[this.requestedFile.Extension];
      }
      SetServerVariables();
      SetQueryString();
      SetClient(settingsManager);
    }

    /// <summary>
    ///   Sets up the query string collection
    /// </summary>
    private void SetQueryString()
    {
      this.queryString = new QueryString(this.requestedFile.QueryString);
    }

    /// <summary>
    ///   Performs a low level read of the end point socket to get the data;
    /// </summary>
    private void SetRequestData()
    {
      byte[] incomingData;
      int received;
      System.IO.MemoryStream request = new System.IO.MemoryStream();

      //The request may arrive in pieces: read until the blank line that ends
      //the header, or until the client closes the connection.
      do
      {
        incomingData = new byte[Math.Max(this.context.Socket.Available, 1)];
        received = this.context.Socket.Receive(incomingData, incomingData.Length, SocketFlags.None);
        request.Write(incomingData, 0, received);
        this.data = Encoding.UTF8.GetString(request.ToArray());
      }
      while (received > 0 && this.data.IndexOf("\r\n\r\n") == -1);
      this.remoteIP = this.context.Socket.RemoteEndPoint;
      this.requestMethod = this.data.Substring(0, data.IndexOf(" "));
    }

    /// <summary>
    ///   Parses out the variables passed by the client.
    /// </summary>
    private void SetServerVariables()
    {
      string[] varArray;
      int pos;

      this.serverVariables = new NameValueCollection(StringComparer.CurrentCultureIgnoreCase);
      string data = this.data.Replace("\r\n", "\r");
      varArray = data.Split('\r');
      for (int i = 1; i < varArray.Length; i++)
      {
        pos = varArray[i].IndexOf(":");
        if (pos > -1)
        {
          this.serverVariables.Add(varArray[i].Substring(0, pos), varArray[i].Substring(pos + 1).Trim());
        }
      }
    }

    /// <summary>
    ///   Validates the requested HTTP method.  Calls the services of its 
    ///   HttpResponse instance to write out the error message if it's an
    ///   unsupported method.
    /// </summary>
    /// <returns>
    ///   True if the request method is GET or HEAD, false oitherwise.	
    /// </returns>
    private bool ValidateRequestMethod()
    {
      bool valid;

      valid = 
        this.requestMethod == "GET" || this.requestMethod == "HEAD";
      if (!valid)
      {
        this.context.Response.WriteError(
          StatusCode.BadRequest, 
          new Exception(
            "The HTTP request was of type " + this.data.Substring(0, this.data.IndexOf(" "))
            + ".  Only GET and HEAD requests are supported."));
      }
      return valid;
    }

    /// <summary>
    ///   Gets the currently connecting client's settings.
    /// </summary>
    public ClientSettings ClientSettings
    {
      get
      {
        return this.clientSettings;
      }
    }

    /// <summary>
    ///   Gets the version of HTTP the client is using.
    /// </summary>
    public string HttpVersion
    {
      get
      {
        return this.httpVersion;
      }
    }

    /// <summary>
    ///   Gets the query string the client used with the request.
    /// </summary>
    public QueryString QueryString
    {
      get
      {
        return this.queryString;
      }
    }

    /// <summary>
    ///   Gets the remote IP address.
    /// </summary>
    public EndPoint RemoteIP
    {
      get
      {
        return this.remoteIP;
      }
    }
    
    /// <summary>
    ///   Gets teh file the request is making a request for.
    /// </summary>
    public WebFileInfo RequestedFile
    {
      get
      {
        return this.requestedFile;
      }
    }

    /// <summary>
    /// Gets the requested custom handler definition, or null if it didn't match anything.
    /// </summary>
    public CustomHandlerDefinition RequestedHandlerDefinition
    {
      get
      {
        return this.requestedHandlerDefinition;
      }
    }

    public CustomHandlerDefinition[] CustomHandlerDefinitions
    {
      get
      {
        return (CustomHandlerDefinition[])new System.Collections.ArrayList(customHandlerDefinitions.Values).ToArray(typeof(CustomHandlerDefinition));
      }
    }

    /// <summary>
    ///   Gets the HTTP method being used.
    /// </summary>
    public string RequestMethod
    {
      get
      {
        return this.requestMethod;
      }
    }

    /// <summary>
    ///   Gets the server variable supplied by the client.
    /// </summary>
    public NameValueCollection ServerVariables
    {
      get
      {
        return this.serverVariables;
      }
    }

    /// <summary>
    ///   Gets or sets whether or not the current request is part of a
    ///   keep-alive.
    /// </summary>
    public bool KeepAlive
    {
      get
      {
        return this.keepAlive;
      }
      set
      {
        this.keepAlive = value;
      }
    }
  }  
}
