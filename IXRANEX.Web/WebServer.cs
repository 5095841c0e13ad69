/*
 * Reads the "system" settings for a web port and license key, caps concurrent clients by license
 * type, and starts a TCP listener on every interface with a background accept thread. That thread
 * accepts sockets in a loop and queues each connected one as an HttpConnection into a pool that an
 * HttpConnectionManager drains. Stop clears the run flag, then connects to its own port so the
 * blocking accept returns and the loop exits. Failures in the constructor or the accept loop are
 * published as messages rather than thrown.
 */
namespace IXRANEX.Web {
	using System;
	using System.Net;
	using System.Net.Sockets;
	using System.Threading;
	using IXRANEX.Common;
	using IXRANEX.Licensing;
	using IXRANEX.Configuration;

	using System.Collections.Specialized;

	public class WebServer : LicensedClass {
		public WebServer() {
			try {
				settingsManager = new SettingsManager("system");
				ISettingsParser parser = new XmlSettingsParser();
				settingsManager.ReadSettings(parser);

				Settings serverSettings = settingsManager.GetSettings("//system", (string)null, "server");
				port = Convert.ToInt32(serverSettings.GetValue("webPort", true, true, typeof(int), 1d, 65536d, 80));

				SettingsList childList = serverSettings.ChildList;
				Settings licenseSettings = childList["license"][0];
				NameValueCollection licenseValues = licenseSettings;
				appLicense = new KeyLicense(licenseValues["key"]);

				// A non-empty key that KeyLicense cannot turn into a LicenseKey still leaves the
				// server running, only with the basic limits.
				if(licenseValues["key"] != null && licenseValues["key"].Length > 0 && appLicense.LicenseKey == null) {
					Publisher.PublishMessage("A key was provided, but it was not valid.  All features will be limited to the basic version.", MessageType.Information);
				}

				// A Standard license allows 5 concurrent connections; any other license type
				// allows 1.
				int maxConnections = MaxConcurrentConnectionsSingleUser;
				if(appLicense.LicenseType == LicenseType.Standard) {
					maxConnections = MaxConcurrentConnectionsMultipleUser;
				}
				connections = new ClientConnections(maxConnections);

				listener = new TcpListener(IPAddress.Any,port);
				listener.Start();
			
				ThreadStart waitForClientThreadDelegate = new ThreadStart(WaitForClient);
				listenThread = new Thread(waitForClientThreadDelegate);
				listenThread.Start();
			} catch(Exception error) {
				Publisher.PublishMessage(error);
			}
		}

		private void WaitForClient() {
			HttpConnectionPool pool = null;
			try {
				pool = new HttpConnectionPool();

				connectionManager = new HttpConnectionManager(pool);
				connectionManager.Start();

				while(runServer) {
					Socket socket = listener.AcceptSocket();
					// The flag is checked again after AcceptSocket returns, because the socket
					// that woke it may be the self-connection from Stop, which is closed instead
					// of served.
					if(runServer) {
						try {
							if(socket.Connected) {
								pool.Enqueue(new HttpConnection(settingsManager, socket, connections, appLicense));

							} else {
								Publisher.PublishMessage("WTF?  No connection?", MessageType.Information);
							}
						} catch(Exception error) {
							Publisher.PublishMessage(error);
						}
					} else {
						// close it out
						connectionManager.Stop();

						try {
							socket.Close();
						} catch {
						}
					}
				}
			} catch(Exception error) {
				Publisher.PublishMessage(error);
			}
		}

		public void Pause() {
			connectionManager.Pause();
			// The connection manager is paused before the listen thread is suspended, and Resume
			// restores them in that same order.
			listenThread.Suspend();
		}

		public void Resume() {
			connectionManager.Resume();
			listenThread.Resume();
		}

		public void Stop() {
			runServer = false;

			try {
				// make an old-fashioned tcp connection with ourselves to shake
				// the server up.
				TcpClient tcp = new TcpClient();
				// Connecting to the first address resolved for this machine's name unblocks
				// AcceptSocket so the loop can see that runServer is false.
				tcp.Connect(Dns.Resolve(Environment.MachineName).AddressList[0],port);
				
				// The wait is capped at 5000 ms, so shutdown proceeds even if the loop never
				// exits.
				listenThread.Join(5000);
				tcp.Close();
				listener.Stop();
			} catch {
			}
		}

		public override void Dispose() {
			this.Stop();
			base.Dispose();
		}

		#region Members

		public const string ServerName = "Locura™ Personal Media Server";
		public const string ServerVersion = "1.20";

		public const int MaxConcurrentConnectionsSingleUser = 1;
		public const int MaxConcurrentConnectionsMultipleUser = 5;

		/// <summary>
		/// Written by Stop on the caller's thread and read by the accept loop on listenThread.
		/// </summary>
		private bool runServer = true;

		private HttpConnectionManager connectionManager;

		private SettingsManager settingsManager;

		private KeyLicense appLicense = null;

		private TcpListener listener;
		private int port;
	
		private Thread listenThread;
		private ClientConnections connections;
		
		#endregion Members
	}
}
