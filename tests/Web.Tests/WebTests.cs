using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using CalnoVik.Configuration;
using CalnoVik.Licensing;
using CalnoVik.Web;
using Xunit;

public class WebTests : IDisposable
{
	const string SettingsXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration><vmSettings><system>
	<server webPort=""8090""><license key="""" vmaid="""" /></server>
	<scripting fileType=""vmsp"" />
	<clients>
		<client name=""Default"" userAgentKeyword="""" friendlyName=""browser"" width=""800"" height=""600"">
			<fileTypes>
				<photo filePattern=""*.jpg;*.png"" thumbnailFilePattern=""*.jpg"" />
				<audio filePattern=""*.mp3"" thumbnailFilePattern=""folder.jpg"" />
			</fileTypes>
			<customHandlers><customHandler name=""folderBrowser"" selectedTemplate=""default"" /></customHandlers>
		</client>
		<client name=""tv"" userAgentKeyword=""Xbox"" friendlyName=""television"" width=""640"">
			<customHandlers><customHandler name=""folderBrowser"" selectedTemplate=""big"" /></customHandlers>
			<fileTypes><photo filePattern=""*.jpg"" thumbnailFilePattern=""*.jpg"" /></fileTypes>
		</client>
	</clients>
</system></vmSettings></configuration>";

	readonly string file = Path.Combine(Path.GetTempPath(), "web" + Guid.NewGuid().ToString("N") + ".VMConfig");
	readonly SettingsManager settings = new SettingsManager("system");

	public WebTests()
	{
		File.WriteAllText(file, SettingsXml);
		settings.ReadSettings(new XmlSettingsParser(file));
	}

	public void Dispose() { File.Delete(file); }

	static object New(Type type, params object[] args) =>
		Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, args, null);

	static Type WebType(string name) => typeof(WebServer).Assembly.GetType("CalnoVik.Web." + name);

	ClientSettings Client(string virtualDirectory, string userAgent, string forceClient) =>
		(ClientSettings)New(typeof(ClientSettings), virtualDirectory, settings.GetSettings("//system", null, "clients").ChildList,
			"folderBrowser", userAgent, forceClient);

	[Fact]
	public void ClientSettingsGiveTheClientsFileTypesForTheVirtualDirectory()
	{
		ClientSettings browser = Client("photo", "Mozilla/5.0", null);
		Assert.Null(browser.ClientName);
		Assert.Equal("browser", browser.FriendlyName);
		Assert.Equal(new[] { "*.jpg", "*.png" }, browser.FileTypeSettings.Current.FilePatterns);
		Assert.Same(browser.FileTypeSettings.Current, browser.FileTypeSettings[null]);
		Assert.Equal(new[] { "folder.jpg" }, browser.FileTypeSettings["AUDIO"].ThumbnailFilePatterns);
		Assert.Equal("default", browser.CustomHandlerSettings["selectedTemplate"]);

		ClientSettings xbox = Client("photo", "Xbox/1.0", null);
		Assert.Equal("tv", xbox.ClientName);
		Assert.Equal(new[] { "*.jpg" }, xbox.FileTypeSettings.Current.FilePatterns);
		Assert.Equal(new[] { "*.mp3" }, xbox.FileTypeSettings["audio"].FilePatterns);
		Assert.Equal(640, xbox.MaxWidth);
		Assert.Equal(600, xbox.MaxHeight);
		Assert.Equal("big", xbox.CustomHandlerSettings["selectedTemplate"]);

		Assert.Equal("tv", Client("photo", "Mozilla/5.0", "tv").ClientName);
		Assert.Null(Client("photo", null, null).ClientName);  // a request without User-Agent

		// No file types for the directory (or none asked for): Current is there, without patterns.
		Assert.Null(Client("video", "Mozilla/5.0", null).FileTypeSettings.Current.FilePatterns);
		Assert.Null(Client(null, "Mozilla/5.0", null).FileTypeSettings[null].FilePatterns);
	}

	[Fact]
	public void TheConnectionLimitRefusesALaterClientWhileAnEarlierOneIsActive()
	{
		MethodInfo connected = typeof(ClientConnection).GetMethod("Connected", BindingFlags.NonPublic | BindingFlags.Instance);
		Func<ClientConnection, bool> connect = c => { Thread.Sleep(20); return (bool)connected.Invoke(c, null); };
		ClientConnections connections = new ClientConnections(1);
		ClientConnection first = new ClientConnection(new IPEndPoint(IPAddress.Parse("198.51.100.7"), 1000));
		ClientConnection second = new ClientConnection(new IPEndPoint(IPAddress.Parse("203.0.113.9"), 1000));
		ClientConnection local = new ClientConnection(new IPEndPoint(IPAddress.Loopback, 1000));
		connections.Add("198.51.100.7", first);
		connections.Add("203.0.113.9", second);
		connections.Add("127.0.0.1", local);

		Assert.True(connect(first));
		Assert.True(connect(second));   // a first request always gets through
		Assert.True(connect(first));
		Assert.False(connect(second));  // the first client is still active and the licence allows one
		Assert.True(connect(local));
		Assert.True(connect(local));    // local clients are not counted
		Assert.Equal(3, connections.ConnectedCount);
	}

	[Fact]
	public void QueryStringsKeepEveryValueOfAName()
	{
		QueryString query = (QueryString)New(typeof(QueryString), "type=audio&Dir=a&dir=b&vmaid=x");
		Assert.Equal(new[] { "a", "b" }, query["DIR"]);
		Assert.Equal("?type=audio", query.GetPartialQueryString("type", "missing"));
		query.Replace("type", "video");
		query.Add("type", "photo");
		Assert.Equal(new[] { "video", "photo" }, query["type"]);
		Assert.Null(query["missing"]);
		Assert.Null(((QueryString)New(typeof(QueryString), new object[] { null }))["type"]);

		// A name without a value, a value holding "=", an empty query string.
		query = (QueryString)New(typeof(QueryString), "download&file=a=b.jpg");
		Assert.Equal(new[] { "" }, query["download"]);
		Assert.Equal(new[] { "a=b.jpg" }, query["file"]);
		Assert.Equal("", ((QueryString)New(typeof(QueryString), "")).GetFullQueryString());
	}

	HttpConnection Connection(Socket socket, ClientConnections connections) =>
		(HttpConnection)New(typeof(HttpConnection), settings, socket, connections, new KeyLicense(null));

	[Fact]
	public void ANewConnectionWaitsForItsRequestAndClosesOnce()
	{
		using (SocketPair pair = new SocketPair())
		{
			object pool = New(WebType("HttpConnectionPool"));
			HttpConnectionManager manager = (HttpConnectionManager)New(typeof(HttpConnectionManager), pool);
			HttpConnection connection = Connection(pair.Server, new ClientConnections(1));
			pool.GetType().GetMethod("Enqueue").Invoke(pool, new object[] { connection });
			manager.Start();
			Thread.Sleep(500);  // the workers look at it several times before the client sends anything
			bool open = connection.Connected;
			manager.Stop();
			Assert.True(open);

			// As after a response that closed the socket itself.
			pair.Server.Close();
			connection.Close();
		}
	}

	[Fact]
	public void FirstRequestsFromOneClientOnManyThreadsShareOneEntry()
	{
		MethodInfo get = typeof(HttpConnection).GetMethod("GetClientConnection", BindingFlags.NonPublic | BindingFlags.Instance);
		using (SocketPair one = new SocketPair())
		using (SocketPair two = new SocketPair())
		{
			for (int i = 0; i < 300; i++)
			{
				ClientConnections connections = new ClientConnections(1);
				HttpConnection[] both = { Connection(one.Server, connections), Connection(two.Server, connections) };
				object[] got = new object[2];
				Exception[] errors = new Exception[2];
				Barrier barrier = new Barrier(2);
				Thread[] threads = new Thread[2];
				for (int t = 0; t < 2; t++)
				{
					int n = t;
					threads[t] = new Thread(() =>
					{
						barrier.SignalAndWait();
						try { got[n] = get.Invoke(both[n], null); }
						catch (Exception e) { errors[n] = e; }
					});
					threads[t].Start();
				}
				foreach (Thread thread in threads)
					thread.Join();
				Assert.Equal(new Exception[2], errors);
				Assert.Same(got[0], got[1]);
				Assert.Equal(1, connections.Count);
			}
		}
	}

	[Fact]
	public void TheConnectionPoolHandsEachConnectionToOneWorker()
	{
		Type poolType = WebType("HttpConnectionPool");
		object pool = New(poolType);
		MethodInfo enqueue = poolType.GetMethod("Enqueue"), dequeue = poolType.GetMethod("Dequeue");
		PropertyInfo count = poolType.GetProperty("Count");
		object syncRoot = poolType.GetProperty("SyncRoot").GetValue(pool);
		const int total = 500;
		List<object> taken = new List<object>();

		// The listener thread and ten workers, as WebServer.WaitForClient and HttpConnectionManager.Process use it.
		Thread listener = new Thread(() =>
		{
			for (int i = 0; i < total; i++)
				enqueue.Invoke(pool, new[] { New(typeof(HttpConnection), settings, null, null, new KeyLicense(null)) });
		});
		Thread[] workers = new Thread[10];
		for (int w = 0; w < workers.Length; w++)
		{
			workers[w] = new Thread(() =>
			{
				while (true)
				{
					object connection = null;
					lock (syncRoot)
					{
						if ((int)count.GetValue(pool) > 0)
							connection = dequeue.Invoke(pool, null);
					}
					if (connection != null)
						lock (taken) taken.Add(connection);
					lock (taken) if (taken.Count == total) return;
				}
			});
			workers[w].Start();
		}
		listener.Start();
		listener.Join();
		foreach (Thread worker in workers)
			Assert.True(worker.Join(10000));
		Assert.Equal(total, new HashSet<object>(taken).Count);
		Assert.Equal(0, (int)count.GetValue(pool));
	}

	[Fact]
	public void ABufferedResponseStreamKeepsTheDataUntilItIsSent()
	{
		using (SocketPair pair = new SocketPair())
		{
			Stream stream = (Stream)New(WebType("BufferedNetworkStream"), pair.Server, true);
			byte[] data = Encoding.ASCII.GetBytes("hello");
			stream.Write(data, 0, data.Length);
			stream.Flush();
			Thread.Sleep(200);
			Assert.Equal(0, pair.Client.Available);
			Assert.Equal(5, stream.Length);

			// As HttpResponse.SendData reads it back.
			byte[] back = new byte[3];
			stream.Seek(2, SeekOrigin.Begin);
			Assert.Equal(3, stream.Read(back, 0, 3));
			Assert.Equal("llo", Encoding.ASCII.GetString(back));
		}
	}

	[Fact]
	public void AnUnbufferedResponseStreamAnnouncesItsFirstWriteThenSends()
	{
		using (SocketPair pair = new SocketPair())
		{
			Type type = WebType("BufferedNetworkStream");
			Stream stream = (Stream)New(type, pair.Server, false);
			List<string> events = new List<string>();
			// Had any byte gone before the event, it would have arrived during the pause.
			EventHandler<EventArgs> written = (s, e) =>
			{
				Thread.Sleep(200);
				events.Add("written " + e.GetType().GetProperty("Buffered").GetValue(e) + " " + pair.Client.Available);
			};
			EventHandler<EventArgs> closed = (s, e) => events.Add("closed");
			EventInfo writtenEvent = type.GetEvent("StreamWritten"), closedEvent = type.GetEvent("StreamClosed");
			writtenEvent.AddEventHandler(stream, Delegate.CreateDelegate(writtenEvent.EventHandlerType, written.Target, written.Method));
			closedEvent.AddEventHandler(stream, Delegate.CreateDelegate(closedEvent.EventHandlerType, closed.Target, closed.Method));

			stream.Write(Encoding.ASCII.GetBytes("ab"), 0, 2);
			stream.Write(Encoding.ASCII.GetBytes("cd"), 0, 2);
			stream.Close();

			byte[] received = new byte[4];
			int got = 0;
			while (got < 4)
				got += pair.Client.Receive(received, got, 4 - got, SocketFlags.None);
			Assert.Equal("abcd", Encoding.ASCII.GetString(received));
			Assert.Equal(new[] { "written False 0", "closed" }, events);
		}
	}

	sealed class SocketPair : IDisposable
	{
		public readonly Socket Client, Server;

		public SocketPair()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			Client.Connect((IPEndPoint)listener.LocalEndpoint);
			Server = listener.AcceptSocket();
			listener.Stop();
		}

		public void Dispose()
		{
			Client.Close();
			Server.Close();
		}
	}
}
