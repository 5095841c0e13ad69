/*
 * Parses one HTTP request read from the context's socket into the properties the rest of the
 * server reads. The constructor loads default file names and custom handler definitions from
 * settings, then receives the raw header text. Only for GET or HEAD does it go on to parse the
 * request line, headers, query string and client settings. Any other method gets a 400 error
 * written through context.Response, which leaves only RequestMethod and RemoteIP set.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;

using IXRANEX.Configuration;
using IXRANEX.Licensing;
using IXRANEX.Web;

namespace IXRANEX.Web
{
	public sealed class HttpRequest : LicensedClass
	{
		private ClientSettings						clientSettings;
		private HttpContext							context;
		private Hashtable							customHandlerDefinitions;
		private string								data;
		private string[]							defaultFiles;
		private string								httpVersion;
		private bool								keepAlive;
		private QueryString							queryString;
		private EndPoint							remoteIP;
		private WebFileInfo							requestedFile;
		private CustomHandlerDefinition				requestedHandlerDefinition;
		private string								requestMethod;
		private NameValueCollection					serverVariables;

		#region Constructor(s)

		/// <summary>
		/// defaultFiles and customHandlerDefinitions must exist before SetHeaderProperties uses
		/// them, and SetRequestData must fill data and requestMethod before ValidateRequestMethod
		/// checks them.
		/// </summary>
		internal HttpRequest(HttpContext context, SettingsManager settingsManager)
		{
			this.context = context;

			SetDefaultFiles( settingsManager );
			SetCustomHandlers( settingsManager );
			SetRequestData();

			if( ValidateRequestMethod() )
			{
				SetHeaderProperties( settingsManager );
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Throws when the configuration has no clients section. The handler name stays null when
		/// the requested extension has no custom handler. The user-agent lookup needs
		/// serverVariables, which SetHeaderProperties fills before calling this.
		/// </summary>
		private void SetClient( SettingsManager settingsManager )
		{
			Settings clientsSettings = settingsManager.GetSettings("//system", null, "clients");

			if( clientsSettings == null )
			{
				throw new Exception("No client definitions were found in the configuration file.");
			}

			string		handlerDefinition = null;

			if( requestedHandlerDefinition != null )
			{
				handlerDefinition = requestedHandlerDefinition.Name;
			}

			string		userAgent		= serverVariables["user-agent"];
			string		client			= clientsSettings["forceClient"];

			this.clientSettings = new ClientSettings(clientsSettings.ChildList, handlerDefinition, userAgent, client);
		}

		/// <summary>
		/// Handler definitions are keyed by FileType, so two entries with the same FileType make
		/// Hashtable.Add throw. allowedDirs is null when the setting is absent and otherwise is
		/// split on semicolons. requiresVmaId is true only for the text true, in any letter case.
		/// </summary>
		private void SetCustomHandlers( SettingsManager settingsManager )
		{
			customHandlerDefinitions = new Hashtable( null, new CaseInsensitiveComparer() );

			SettingsList		handlerSettingList	= settingsManager.GetSettingsList("//system/server/customHandlers");
			string[]			allowedDirs;
			CustomHandlerDefinition	customHandlerDefinition;
			
			foreach( Settings handlerSetting in handlerSettingList )
			{
				allowedDirs = null;

				if( handlerSetting["allowedDirs"] != null )
				{
					allowedDirs = handlerSetting["allowedDirs"].Split(';');
				}
				
				customHandlerDefinition = new CustomHandlerDefinition(	(string) handlerSetting.GetValue("name", false, true),
																		(string) handlerSetting.GetValue("fileType", false, true),
																		(string) handlerSetting.GetValue("assemblyName", false, true),
																		(string) handlerSetting.GetValue("className", false, true),
												(handlerSetting.GetValue("requiresVmaId") != null && ((string) handlerSetting.GetValue("requiresVmaId")).ToUpper() == "TRUE"),
																		allowedDirs);

				customHandlerDefinitions.Add(customHandlerDefinition.FileType, customHandlerDefinition);
			}
		}

		private void SetDefaultFiles( SettingsManager settingsManager )
		{
			SettingsList		defaultFileList	= settingsManager.GetSettingsList("//system/server/defaultFiles");

			defaultFiles = new string[defaultFileList.Count];

			for( int counter = 0; counter < defaultFileList.Count; counter++ )
			{
				defaultFiles[counter] = (string) defaultFileList[counter].GetValue("name", false, true, typeof(string), 0, 255);
			}
		}

		/// <summary>
		/// For "GET /a/b.txt?x=1 HTTP/1.1", pos is 3 and httpVersion is the eight characters
		/// starting at HTTP/, "HTTP/1.1". WebFileInfo gets "/a/b.txt?x=1", the text between the
		/// first space and " HTTP".
		/// </summary>
		private void SetHeaderProperties( SettingsManager settingsManager )
		{
			int pos			= data.IndexOf(" ");

			httpVersion		= data.Substring( data.IndexOf(" HTTP/") + 1, 8 );

			requestedFile		= new WebFileInfo(context.Server, data.Substring(pos + 1, data.IndexOf(" HTTP") - (pos + 1)), defaultFiles);

			// An HTTP/1.0 connection stays open only with Connection: keep-alive. Other versions
			// stay open unless Connection: close appears anywhere in the lowercased header text.
			keepAlive			= ( (httpVersion == "HTTP/1.0" && data.ToLower().IndexOf("connection: keep-alive") > -1) ||
									(httpVersion != "HTTP/1.0" && data.ToLower().IndexOf("connection: close") == -1) );

			if( requestedFile.Extension != null && customHandlerDefinitions.ContainsKey(requestedFile.Extension) )
			{
				requestedHandlerDefinition = (CustomHandlerDefinition) customHandlerDefinitions[requestedFile.Extension];
			}

			// SetClient comes last because it reads the user-agent header and the handler chosen
			// above.
			SetServerVariables();
			SetQueryString();
			SetClient( settingsManager );
		}

		private void SetQueryString()
		{
			queryString = new QueryString( requestedFile.QueryString );
		}

		private void SetRequestData()
		{
			// Create a receive buffer
			byte[] bytes = new byte[4096];
			char[] chars = new char[4096];
			// One Decoder spans all Receive calls, so a UTF-8 character split across two 4096-byte
			// chunks still decodes.
			Decoder decoder = Encoding.UTF8.GetDecoder();
			int received = 1;

			data = "";

			// Receive until the blank line that ends the request header has arrived.
			while( received > 0 && data.IndexOf("\r\n\r\n") == -1 )
			{
				// A zero return means the peer closed, which ends the loop even without a blank
				// line. Any body bytes that arrive in the same chunk stay in data.
				received = context.Socket.Receive(bytes, bytes.Length, SocketFlags.None);
				data += new string(chars, 0, decoder.GetChars(bytes, 0, received, chars, 0));
			}

			remoteIP	= context.Socket.RemoteEndPoint;

			requestMethod = data.Substring(0, data.IndexOf(" "));
		}

		/// <summary>
		/// Each line after the request line is split at its first colon and the value is trimmed,
		/// so "Host: example.com:8080" gives Host and example.com:8080. Lines without a colon, such
		/// as the closing blank line, are skipped. Keys ignore case, so "user-agent" finds
		/// User-Agent.
		/// </summary>
		private void SetServerVariables()
		{
			serverVariables = new NameValueCollection( CaseInsensitiveHashCodeProvider.Default, new CaseInsensitiveComparer());

			string		trimmedData = data.Replace("\r\n", "\r");

			string[]	lines		= trimmedData.Split( (char) 13 );
			int			pos;

			for( int counter = 1; counter < lines.Length; counter++ )
			{
				pos = lines[counter].IndexOf(":");
			
				if( pos > -1 )
				{
					serverVariables.Add(lines[counter].Substring(0, pos), lines[counter].Substring(pos + 1).Trim());
				}
			}
		}

		/// <summary>
		/// When this returns false the 400 response has already been written, and the constructor
		/// skips header parsing.
		/// </summary>
		private bool ValidateRequestMethod()
		{
			bool		valid			= (requestMethod == "GET" || requestMethod == "HEAD");

			if( valid == false )
			{
				context.Response.WriteError(StatusCode.BadRequest, new Exception("The HTTP request was of type " + data.Substring(0, 3) + ".  Only GET and HEAD requests are supported."));
			}

			return valid;
		}
		#endregion
		
		#region Public Properties

		public ClientSettings ClientSettings
		{
			get
			{
				return clientSettings;
			}
		}

		public string HttpVersion
		{
			get
			{
				return httpVersion;
			}
		}

		public QueryString QueryString
		{
			get
			{
				return queryString;
			}
		}

		public EndPoint RemoteIP
		{
			get
			{
				return remoteIP;
			}
		}

		public WebFileInfo RequestedFile
		{
			get
			{
				return requestedFile;
			}
		}

		public CustomHandlerDefinition RequestedHandlerDefinition
		{
			get
			{
				return requestedHandlerDefinition;
			}
		}

		public CustomHandlerDefinition[] CustomHandlerDefinitions
		{
			get
			{
				return (CustomHandlerDefinition[]) new ArrayList(customHandlerDefinitions.Values).ToArray(typeof(CustomHandlerDefinition));
			}
		}

		public string RequestMethod
		{
			get
			{
				return requestMethod;
			}
		}

		public NameValueCollection ServerVariables
		{
			get
			{
				return serverVariables;
			}
		}

		/// <summary>
		/// HttpResponse reads this for the Connection header and to decide whether to close the
		/// socket once the response is done.
		/// </summary>
		public bool KeepAlive
		{
			get
			{
				return keepAlive;
			}

			set
			{
				keepAlive = value;
			}
		}


		#endregion
	}
}
