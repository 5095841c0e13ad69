using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CalnoVik.Common;
using CalnoVik.Configuration;
using CalnoVik.Licensing;
using CalnoVik.Scripting;

namespace CalnoVik.Web
{
  public class WebServer : CalnoVik.Licensing.LicensedClass
  {
    private HttpConnectionManager connectionManager;
    private SettingsManager settingsManager;
    private TcpListener listener;
    private int port;
    private Thread listenThread;
    private volatile bool runServer = true;
    private ClientConnections connections;
    private KeyLicense appLicense;

    public const string ServerName = "Locura Personal Media Server";
    public const string ServerVersion = "1.45";
    public const int MaxConcurrentConnectionsSingleUser = 1;
    public const int MaxConcurrentConnectionsMultipleUser = 5;

    /// <summary>
    ///   Constructor for the web server object.  Creates the configuration file 
    ///   reader and connection pool object instances.
    /// </summary>
    public WebServer()
    {
      try
      {
        this.settingsManager = new SettingsManager("system");
        ISettingsParser parser = new XmlSettingsParser();
        this.settingsManager.ReadSettings(parser);

        //Get port information.
        Settings server = 
          this.settingsManager.GetSettings("//system", null, "server");
        //Get port.
        this.port =
          Convert.ToInt32(
          server.GetValue("webPort", true, true, 
          Type.GetType("System.Int32"), 1, 65536, 80));

        SettingsList licenseList = server.ChildList;
        Settings license = licenseList["license"][0];
        this.appLicense = new KeyLicense(license["key"]);

        if (license["key"] != null &&
          license["key"].Length > 0 &&
          this.appLicense.LicenseKey == null)
        {
          Publisher.PublishMessage(
            "A key was provided, but it was not valid.  All features will be limited to the basic version.",
          CalnoVik.Common.MessageType.Warning);
        }

        int maxConnections = 1;
        if (this.appLicense.LicenseType == CalnoVik.Licensing.LicenseType.MultiUserLicense)
        {
          maxConnections = 5;
        }

        this.connections = new ClientConnections(maxConnections);

        this.listener = new TcpListener(IPAddress.Any, this.port);
        this.listener.Start();
        ThreadStart starter =
          new ThreadStart(this.WaitForClient);
        this.listenThread = new Thread(starter);
        this.listenThread.Start();
      }
      catch (Exception ex)
      {
        Publisher.PublishMessage(ex);
      }
    }

    /// <summary>
    ///   The thread "listener".  The server will wait for a client and when
    ///   it gets one, the connection will be stored in a HttpConnection in
    ///   the connection pool and the connection counter will be increased.
    /// </summary>
    private void WaitForClient()
    {
      HttpConnectionPool pool =null;
      try
      {
        pool = new HttpConnectionPool();
        connectionManager = new HttpConnectionManager(pool);
        connectionManager.Start();

        while (runServer)
        {
          Socket s = this.listener.AcceptSocket();
          if (runServer)
          {
            try
            {
              if (s.Connected)
              {
                pool.Enqueue(
                new HttpConnection(this.settingsManager,
                  s, this.connections, this.appLicense));
              }
              else
              {
                Publisher.PublishMessage("WTF?  No connection?", MessageType.Warning);
              }
            }
            catch (Exception ex)
            {
              Publisher.PublishMessage(ex);
            }
          }
          else
          {
            connectionManager.Stop();
            try
            {
              s.Close();
            }
            catch {}
          }
        }
      }
      catch (Exception ex)
      {
        Publisher.PublishMessage(ex);
      }
    }

    public void Pause()
    {
      connectionManager.Pause();
      this.listenThread.Suspend();
    }

    public void Resume()
    {
      connectionManager.Resume();
      this.listenThread.Resume();
    }

    /// <summary>
    ///   Called to stop the server.
    /// </summary>
    public void Stop()
    {
      //Close down threads and wait for them to finish.
      runServer = false;

      //Close the listener thread.
      try
      {
        TcpClient client = new TcpClient();
        //The listener takes IPv4 on every address, the loopback one included.
        client.Connect(IPAddress.Loopback, this.port);
        this.listenThread.Join(5000);
      }
      catch {}
    }

    public override void Dispose()
    {
      this.Stop();
      base.Dispose ();
    }
  }
}
