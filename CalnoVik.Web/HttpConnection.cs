using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using CalnoVik.Common;
using CalnoVik.Configuration;
using CalnoVik.Licensing;

namespace CalnoVik.Web
{
  public class HttpConnection
  {
    //Strictly avoiring file types reserved for the "enterprise" version.
    private const string RestrictedFileTypes = "VOB;MP4;AVI;MOV;MPG;MPEG;WMV;FLV;M4V;RM;RAM;MP3;WMA;WAV;AAC;AIFF;AU;VMZB";

    private KeyLicense appLicense;
    private ClientConnections connections;
    //A new connection counts from its acceptance, so it is not timed out
    //before its first request arrives.
    private DateTime lastConnected = DateTime.Now;
    private string queryID;
    private string scriptingFileType;
    private Socket socket;
    private SettingsManager settingsManager;

    internal HttpConnection(SettingsManager settingsManager,
      Socket socket, ClientConnections connections, 
      CalnoVik.Licensing.KeyLicense appLicense)
    {
      this.settingsManager = settingsManager;
      this.socket = socket;
      this.connections = connections;
      this.appLicense = appLicense;
      //This routine will pull the value of the queryID "password" the server
      //queries for.
      Settings wrk = this.settingsManager.GetSettings(
        "//system/server", null, "license");
      this.queryID = wrk["vmaid"];
      Settings scriptingSettings = this.settingsManager.GetSettings(
        "//system", null, "scripting");
      this.scriptingFileType = scriptingSettings["fileType"];
    }

    /// <summary>
    ///   Reads the incoming HTTP request and creates a response based on the
    ///   input.
    /// </summary>
    public void ProcessRequest()
    {
      HttpContext context = null;

      try
      {
        //Get the client connection.
        ClientConnection currentConnection = this.GetClientConnection();
        context = 
          new HttpContext(
          this.settingsManager, this.socket, currentConnection, this.appLicense);

        if (this.ValidateRequest(context, currentConnection))
        {
          if (context.Request.RequestedHandlerDefinition != null)
          {
            CustomHandlerDefinition wrk =
              context.Request.RequestedHandlerDefinition;
            Assembly asm =
              Assembly.Load(wrk.AssemblyName);
            object[] constructArgs = new Object[3];
            constructArgs[0] = context;
            constructArgs[1] = this.settingsManager;
            constructArgs[2] = wrk;
            CustomWebHandler handler =
              (CustomWebHandler)
              asm.CreateInstance(
              wrk.ClassName, false,
              BindingFlags.CreateInstance, null,
              constructArgs, null, null);
            if (handler.ValidCode ==
              "ADDON_VALID_CODE_PLACEHOLDER")
            {
              handler.ProcessRequest();
            }
            else
            {
              throw new Exception("Use of an add-on was requested by the client for file type \"" + 
                context.Request.RequestedHandlerDefinition.FileType + "\" but the add-on does not contain a valid license.");
            }
          }
          else if (context.Request.RequestedFile.Extension != null &&
            context.Request.RequestedFile.Extension.ToLower() ==
            scriptingFileType.ToLower())
          {
            context.Response.WriteScriptFile(
              context.Request.RequestedFile.LocalFullName);
          }
          else
          {
            context.Response.WriteFile(
              context.Request.RequestedFile.LocalFullName);
          }
        }
      }
      catch (Exception ex)
      {
        try
        {
          if (context != null && context.Response != null)
          {
            context.Response.WriteError(StatusCode.InternalError, ex);
          }
          else 
          {
            Publisher.PublishMessage(ex);
          }
        }
        catch (Exception ex2)
        {
          Publisher.PublishMessage(ex2);
        }
      }
      finally
      {
        bool shutdownConnection = true;

        if (context != null)
        {
          if (context.Response != null)
          {
            context.Response.Close();
          }
          if (context.Request != null)
          {
            shutdownConnection = !context.Request.KeepAlive;
          }
          context.Dispose();
        }

        if (shutdownConnection)
        {
          this.Close();
        }
        this.lastConnected = DateTime.Now;
      }
    }

    public void Close()
    {
      //The peer may have gone, or the response may have closed the socket
      //already; either way the socket is still closed.
      try
      {
        this.socket.Shutdown(SocketShutdown.Both);
      }
      catch {}
      try
      {
        this.socket.Close();
      }
      catch {}
    }

    /// <summary>
    ///   Gets the client connection.
    /// </summary>
    /// <returns></returns>
    private ClientConnection GetClientConnection()
    {
      ClientConnection currentConnection = null;
      string clientIPAddress = ((IPEndPoint) this.socket.RemoteEndPoint).Address.ToString();
      //The table is shared by all worker threads: check and add as one step.
      lock (this.connections)
      {
        if (this.connections.ContainsKey(clientIPAddress))
        {
          currentConnection = this.connections[clientIPAddress];
        }
        else
        {
          currentConnection = 
            new ClientConnection((IPEndPoint) this.socket.RemoteEndPoint);
          this.connections.Add(clientIPAddress, currentConnection);
        }
      }
      return currentConnection;
    }

    private bool FileTypeRequiresAuthentication(HttpContext context)
    {
      bool requires = false;
      SettingsList patterns = 
        this.settingsManager.GetSettingsList("//system/server/vmaId");

      // Check built-in types
      foreach (Settings fileType in patterns)
      {
        if (fileType["fileType"] != null)
        {
          requires = fileType["fileType"].ToLower() == 
            context.Request.RequestedFile.Extension.ToLower();
        }
        if (requires)
        {
          break;
        }
      }

      // Check custom types
      if (!requires)
      {
        CustomHandlerDefinition[] definitions =
          context.Request.CustomHandlerDefinitions;
        foreach (CustomHandlerDefinition definition in definitions)
        {
          if (definition.RequiresVmaId)
          {
            requires = 
              definition.FileType.ToLower() == 
              context.Request.RequestedFile.Extension.ToLower();
          }
          if (requires)
          {
            break;
          }
        }
      }
      
      return requires;
    }

    /// <summary>
    ///   Performs various validation tasks to ensure that the data is valid.
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private bool ValidateAuthentication(HttpContext context)
    {
      bool valid = 
        this.queryID == null || this.queryID.Trim().Length == 0;

      //Confirm that the query parameter for the (non-secure) "password" was
      //provided.
      if (!valid)
      {
        valid =
          context.Request.QueryString["vmaid"] != null &&
          context.Request.QueryString["vmaid"][0] != null &&
          context.Request.QueryString["vmaid"][0].ToLower() ==
          this.queryID.ToLower();
      }

      if (!valid)
      {
        valid = context.Request.RequestedFile.Extension == null;
      }

      if (!valid)
      {
        valid = !FileTypeRequiresAuthentication(context);
      }

      if (!valid)
      {
        Publisher.PublishMessage(
          "A query id was specified in the configuration file, but the connecting client did not have a matching id.", MessageType.Warning);
        Exception ex = new Exception("Access is not allowed with the parameters specified.");
        context.Response.WriteError(StatusCode.Unauthorized, ex);
      }
      return valid;
    }

    /// <summary>
    ///   Validates that the requested file is allowed, given the current license.
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private bool ValidateFileType(HttpContext context)
    {
      bool valid =
        this.appLicense.LicenseType == LicenseType.MultiUserLicense ||
        this.appLicense.LicenseType == LicenseType.SiteLicense ||
        context.Request.RequestedFile.Extension == null ||
        HttpConnection.RestrictedFileTypes.IndexOf(context.Request.RequestedFile.Extension.ToUpper()) == -1;

      if (!valid)
      {
        Exception ex = 
          new Exception(
          "Files of type of \"" + context.Request.RequestedFile.Extension + 
          "\" are not allowed in the free version of the web server.");
        context.Response.WriteError(StatusCode.Forbidden, ex);
      }
      return valid;
    }

    /// <summary>
    ///   Validates the connection against a set of connection rules.
    /// </summary>
    private bool ValidateConnection(HttpContext context, ClientConnection currentConnection)
    {
      bool valid = currentConnection.Connected();
      if (!valid)
      {
        string currentConnectionText = connections.ConnectedCount + " client";
        if (this.connections.ConnectedCount != 1)
        {
          currentConnectionText += "s are";
        }
        else
        {
          currentConnectionText += " is";
        }

        string allowedConnectionText = this.connections.MaxConnections + " client";
        if (this.connections.MaxConnections != 1)
        {
          allowedConnectionText += "s";
        }

        Exception ex = 
          new Exception("The maximum number of simultaneous connections has been reached.  The current license allows for " + 
          allowedConnectionText + " to be connected at any one time and currently " + 
          currentConnectionText + " connected including this one.");
        context.Response.WriteError(StatusCode.Forbidden, ex);        
      }

      return valid;
    }

    /// <summary>
    ///   Validates that the direcotry where a specified add-your handler matches
    ///   what is allowed for that handler (based on the configuration file).
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private bool ValidateDirectoryUsage(HttpContext context)
    {
      string[] allowedDirs = null;
      bool valid = context.Request.RequestedHandlerDefinition == null;

      if (!valid)
      { 
        allowedDirs = context.Request.RequestedHandlerDefinition.AllowedDirs;
        valid = allowedDirs == null;
      }
        
      if (!valid)
      {
        foreach (string dir in allowedDirs)
        {
          if (context.Request.RequestedFile.WebFolder.Length >= dir.Length)
          {
            valid =
              context.Request.RequestedFile.WebFolder.Substring(0, dir.Length).ToLower() ==
              dir.ToLower();
            if (valid)
            {
              break;
            }
          }
        }
      }
      if (!valid)
      {
        Exception ex = 
          new Exception("The selected handler is not allowed on the selected directory.");
        context.Response.WriteError(StatusCode.Forbidden, ex);
      }

      return valid;
    }


    /// <summary>
    ///   Called after the process request has created the context to ensure
    //    that the request is a valid request to handle.
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private bool ValidateRequest(HttpContext context, ClientConnection currentConnection)
    {
      bool valid = this.ValidateConnection(context, currentConnection);
      if (valid)
      {
        valid = this.ValidateFileType(context);
      }
      if (valid)
      {
        valid = this.ValidateAuthentication(context);
      }
      if (valid)
      {
        valid = this.ValidateDirectoryUsage(context);
      }
      return valid;
    }

    /// <summary>
    ///   Gets whether or not the connection is currently connected.
    /// </summary>
    public bool Connected
    {
      get
      {
        return 
          this.socket != null && this.socket.Connected;
      }
    }

    /// <summary>
    ///   Gets whether or not the connection is currently connected and
    ///   requesting something.
    /// </summary>
    public bool IsActive
    {
      get
      {
        return 
          this.socket != null && this.socket.Connected && this.socket.Available > 0;
      }
    }

    /// <summary>
    ///   Gets the last connected date/time.
    /// </summary>
    public DateTime LastConnected
    {
      get
      {
        return this.lastConnected;
      }
    }
  }
}
