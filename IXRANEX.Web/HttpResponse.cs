/*
 * Builds HTTP responses and sends them straight to the context's socket. It covers the status line
 * and headers, byte ranges of files, error pages from a configured directory, and pages whose
 * <vm:script> blocks are compiled and run in place. Text passed to Write goes into a
 * BufferedNetworkStream. When buffered, that output is held until Close, which sends one header
 * with the full length followed by the requested range. For writes reported as unbuffered, the
 * StreamWritten handler sends a header with no length. WriteFile and WriteError bypass the stream
 * and call SendData directly. The status code set by WriteError, or switched to PartialContent by
 * GetHeader, is what later headers and the connection log report.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

using Microsoft.Win32;

using IXRANEX.Common;
using IXRANEX.Configuration;
using IXRANEX.Licensing;
using IXRANEX.Scripting;

namespace IXRANEX.Web
{
	public class HttpResponse : LicensedClass
	{
		#region Private Variables

		private NameValueCollection					additionalHeaders;
		private HttpContext							context;
		private string								contentType;
		private string								defaultHttpVersion		= "HTTP 1.1";
		private string								errorDir;
		private StatusCode							statusCode				= StatusCode.OK;
		private BufferedNetworkStream				output;
		private string								showErrorDetail;
		private int									chunkSize;
		#endregion
		
		#region Constructor(s)

		/// <summary>
		/// SetObjects must run before the stream is created, because the stream wraps
		/// this.context.Socket.
		/// </summary>
		internal HttpResponse(HttpContext context, SettingsManager settingsManager)
		{
			SetSettings( settingsManager );
			SetObjects( context );

			output				= new BufferedNetworkStream(this.context.Socket, true);
			output.StreamWritten += new StreamWrittenEventHandler(output_StreamWritten);
			output.StreamClosed += new StreamClosedEventHandler(output_StreamClosed);
		}

		#endregion

		#region Private Methods

		private void SetObjects( HttpContext context )
		{
			this.context		= context;
			this.additionalHeaders = new NameValueCollection();
		}

		private void SetSettings( SettingsManager settingsManager )
		{
			errorDir = (string) settingsManager.GetSettings("//system/server/standardDirs", null, "errorDir").GetValue("path", false, true, typeof(string), 0, 255);
			// chunkSize is the most bytes WriteFile reads and sends per socket call.
			chunkSize			= (int) settingsManager.GetSettings("//system", null, "server").GetValue("responseChunkSize", false, true, typeof(int), 512, 65536, 4096);
			showErrorDetail = (string) settingsManager.GetSettings("//system/server", null, "debug").GetValue("showErrorDetail", true, false, typeof(string), 0, 0, "never");
		}

		/// <summary>
		/// Wraps every section in one Visual Basic module as a sub named Function plus its sequence
		/// number, so sections 0 and 1 become Function0 and Function1. The module is compiled once
		/// per page, and WriteScriptFile then runs each sub by that name.
		/// </summary>
		private void CompileScriptSections( ScriptSection[] scripts )
		{
			StringBuilder		sb			= new StringBuilder(100);

			sb.Append("Imports System.IO\r\n\r\nmodule Script\r\n");

			foreach( ScriptSection scriptSection in scripts )
			{
				sb.Append("sub Function" + scriptSection.Sequence + "()\r\n\r\n" + scriptSection.Body + "\r\n\r\nend sub\r\n");
			}

			sb.Append("end module");

			context.ScriptingEngine.CreateCodeItem("ScriptItem").SourceText = sb.ToString();
			context.ScriptingEngine.Compile(true);
		}

		/// <summary>
		/// Returns the whole body, 0 to length - 1, unless there is a request with a Range header
		/// and the status is still OK. With length 1000, bytes=100-199 gives 100 to 199, bytes=500-
		/// gives 500 to 999, and bytes=-200 gives 800 to 999. A suffix longer than the body starts
		/// at 0.
		/// </summary>
		private ByteRange GetByteRange( int length )
		{
			ByteRange	range		= null;

			// Only a successful response is sent in part.
			if( context.Request == null || context.Request.ServerVariables["Range"] == null || statusCode != StatusCode.OK )
			{
				range = new ByteRange(0, length - 1);
			}
			else
			{
				string		rangeString		= context.Request.ServerVariables["Range"];
				
				// Only the first range of a list is served.
				string[]	first			= rangeString.Split(',')[0].Split('-');

				// Drops the first six characters, the bytes= unit prefix.
				first[0] = first[0].Substring(6);

				int			lastByte		= length - 1;

				if( first[0].Length == 0 )
				{
					// A suffix range (bytes=-n) asks for the last n bytes.
					first[0] = Math.Max(0, length - Convert.ToInt32(first[1])).ToString();
				}
				else if( first[1].Length != 0 )
				{
					lastByte = Convert.ToInt32(first[1]);
				}

				range = new ByteRange(Convert.ToInt32(first[0]), lastByte);
			}

			return range;
		}

		private string GetContentType()
		{
			return GetContentType(null);
		}

		/// <summary>
		/// An explicitly set ContentType always wins. Otherwise the server maps the path's
		/// extension, and the result is null only when there is no server.
		/// </summary>
		private string GetContentType( string path )
		{
			string		type	= contentType;
			
			if( type == null && context.Server != null )
			{
				type = context.Server.GetContentType( path );
			}

			return type;
		}

		/// <summary>
		/// The numeric status names the page, so a status numbered 404 reads errorDir + "404.htm".
		/// errorDir must therefore end with a separator.
		/// </summary>
		private string GetErrorFilename()
		{
			return errorDir + (int) this.StatusCode + ".htm";
		}

		/// <summary>
		/// Returns an empty string unless showErrorDetail is always, or is localOnly and the
		/// current connection is local. The detail is HTML covering the message, the source, each
		/// inner exception's message down the chain, and the stack trace.
		/// </summary>
		private string GetErrorText( Exception e )
		{
			StringBuilder	text		= new StringBuilder(100);
			bool			isLocal		= (context.CurrentConnection != null && context.CurrentConnection.IsLocal);

			if( showErrorDetail == "always" || (showErrorDetail == "localOnly" && isLocal != false)  )
			{
				if( e != null )
				{
					text.Append("\r\n\r\n\t\t<!-- More Detail -->\r\n\t\t<h2>More Detail</h2><p>" + e.Message + "</p><hr>\r\n");

					if( e.Source != null )
					{	
						text.Append("\r\n\t\t<!-- Source -->\r\n\t\t<h2>Source</h2><p>" + e.Source + "</p><hr>\r\n");
					}

					for( Exception innerException = e.InnerException; innerException != null; innerException = innerException.InnerException )
					{
						text.Append("\r\n\t\t<!-- Inner Exception -->\r\n\t\t<h2>InnerException</h2><p>" + innerException.Message + "</p><hr>\r\n");
					}

					if( e.StackTrace != null )
					{	
						text.Append("\r\n\t\t<!-- StackTrace -->\r\n\t\t<h2>Stack Trace</h2><p>" + e.StackTrace + "</p><hr>\r\n");
					}
				}
			}

			return text.ToString();
		}

		/// <summary>
		/// Returns null when the file is missing, after writing a 404, or when opening it throws,
		/// after writing a 401. Callers must check for null and send nothing more.
		/// </summary>
		private FileStream GetFileStream( string filename )
		{
			FileStream		fileStream	= null;

			// Replace escape codes (i.e. %25 should be replaced with %)
			filename = context.Server.HtmlDecode(filename);

			if( !File.Exists(filename) )
			{
				WriteError(StatusCode.NotFound);
			}
			else
			{
				try
				{
					fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
				}
				catch( Exception e )
				{
					Publisher.PublishMessage(e);
					WriteError(StatusCode.Unauthorized);
				}
			}

			return fileStream;
		}

		/// <summary>
		/// Finds each &lt;vm:script ...&gt;...&lt;/vm:script&gt; block; the lazy body makes a block
		/// end at its nearest closing tag. Sections are numbered from 0 in document order and keep
		/// their start index.
		/// </summary>
		private ScriptSection[] GetScriptSections( string text )
		{
			ArrayList	sections	= new ArrayList();

			string		pattern		= "<vm:(<%typeName%>)(\\s*\\S*=\\\".*\\\")*\\s*>([\\s\\S]*?)</vm:<%typeName%>>";
			pattern					= pattern.Replace( "<%typeName%>", "script" );

			Regex		regex		= new Regex(pattern);

			Match		match		= regex.Match(text);

			int			count		= 0;

			while( match.Success )
			{
				sections.Add( new ScriptSection( match.Value, count, match.Index ) );

				match = match.NextMatch();
				count++;
			}

			return (ScriptSection[]) sections.ToArray(typeof(ScriptSection));
		}

		/// <summary>
		/// Returns false, after publishing any exception, when the socket is not connected or the
		/// send fails.
		/// </summary>
		private bool SendData( byte[] data )
		{
			bool	success	= false;

			try
			{
				success = context.Socket.Connected;

				if( success )
				{
					success			= (context.Socket.Send(data) > -1);

					if( !success )
					{
						Publisher.PublishMessage( new Exception("Some data was unable to be sent over the socket.") );
					}
				}
			}
			catch( Exception e )
			{
				Publisher.PublishMessage(e);
				success = false;
			}

			return success;
		}

		private bool SendHeader( string contentType )
		{
			return SendHeader(contentType, -1);
		}

		private bool SendHeader( string contentType, int contentLength )
		{
			return SendData(GetHeader(contentType, contentLength));
		}

		/// <summary>
		/// A contentLength of -1 means the length is unknown, and Content-Length is left out. When
		/// the range is smaller than the body, the status becomes PartialContent before the status
		/// line is written and Content-Range is added, e.g. bytes 100-199/1000. Content-Length then
		/// gives the range's length. Headers from AppendHeader follow, and a blank line ends the
		/// block.
		/// </summary>
		private byte[] GetHeader( string contentType, int contentLength )
		{
			StringBuilder	builder				= new StringBuilder(100);
			ByteRange		range				= GetByteRange(contentLength);

			string			rangeHeader			= null;

			if( range.Length != contentLength )
			{
				statusCode		= StatusCode.PartialContent;
				rangeHeader		= "Content-Range: bytes " + range.FirstByte + "-" + range.LastByte + "/" + contentLength + "\r\n";
			}

			string			httpVersion			= defaultHttpVersion;

			if( context.Request != null )
			{
				httpVersion						= context.Request.HttpVersion;
			}

			builder.Append(httpVersion + " " + (int) this.StatusCode + " " + GetStatusCodeName() + "\r\n");
			builder.Append("Server: Locura™ Personal Media Server 1.20\r\n");
			builder.Append("Date: " + DateTime.Now.ToString("r") + "\r\n");
			builder.Append("Content-Type: " + contentType + "\r\n");
			builder.Append("Accept-Ranges: bytes\r\n");		
	
			string			connection		= "close";

			if( context.Request != null && context.Request.KeepAlive )
			{
				connection									= "keep-alive";
			}

			builder.Append("Connection: " + connection + "\r\n");
			
			if( rangeHeader != null )
			{
				builder.Append( rangeHeader );
			}

			if( contentLength > -1 )
			{
				builder.Append("Content-Length: " + range.Length + "\r\n");
			}

			string[]		headers				= additionalHeaders.AllKeys;

			foreach( string header in headers ) 
			{
				builder.Append( header + ": " + additionalHeaders[header] + "\r\n");
			}

			builder.Append("\r\n");

			return Encoding.UTF8.GetBytes(builder.ToString());
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// Sends any buffered output. A HEAD request gets only the header with the full length; any
		/// other request gets the header followed by just the requested range of the buffer. The
		/// stream is closed in either case.
		/// </summary>
		internal void Close()
		{
			if( output != null )
			{
				if( output.Buffered && output.Length > 0 )
				{
					if( context.Request.RequestMethod == "HEAD" )
					{
						SendHeader(contentType, (int) output.Length);
					}
					else
					{
						ByteRange	range			= GetByteRange( (int) output.Length );
						byte[]		outputBytes		= new byte[range.Length];

						output.Seek(range.FirstByte, SeekOrigin.Begin);
						output.Read(outputBytes, 0, range.Length);

						SendHeader(contentType, (int) output.Length);
						SendData(outputBytes);
					}
				}
			}
		
			if( output != null )
				output.Close();
		}
		

		#endregion

		#region Public Properties

		public Stream OutputStream
		{
			get
			{
				return output;
			}
		}

		public bool Buffer
		{
			get
			{
				return output.Buffered;
			}

			set
			{
				output.Buffered = value;
			}
		}

		public string ContentType 
		{
			get
			{
				return contentType;
			}

			set
			{
				contentType = value;
			}
		}

		public StatusCode StatusCode 
		{
			get
			{
				return statusCode;
			}

			set
			{
				statusCode = value;
			}
		}
		#endregion

		#region Public Methods

		public void AppendHeader( string name, string value )
		{
			additionalHeaders.Add( name, value );		
		}

		/// <summary>
		/// The target goes out both as a Location header and as the extra message of the error
		/// page.
		/// </summary>
		public void Redirect( string url )
		{
			AppendHeader("Location", url);
			WriteError(StatusCode.ObjectMoved, url);
		}

		public void Write( byte[] output )
		{
			this.output.Write(output, 0, output.Length);
		}
		
		public void Write( string output )
		{
			Write(Encoding.UTF8.GetBytes(output));
		}
		
		public void WriteLine( string output )
		{
			Write(Encoding.UTF8.GetBytes(output + "\r\n"));
		}

		public void WriteError( StatusCode statusCode )
		{
			WriteError(statusCode, "");
		}

		/// <summary>
		/// The exception is published before it is rendered, so it is logged even when
		/// showErrorDetail hides it from the client.
		/// </summary>
		public void WriteError( StatusCode statusCode, Exception e )
		{
			if( e != null )
			{
				Publisher.PublishMessage( e );
			}

			WriteError( statusCode, GetErrorText( e ) );
		}
		
		/// <summary>
		/// Sets the status, then sends the configured page for that status with its Extra Message
		/// placeholder replaced by additionalInfo. Content-Length counts the UTF-8 bytes after the
		/// replacement. When no page file exists, nothing is sent and only the status changes.
		/// </summary>
		public void WriteError( StatusCode statusCode, string additionalInfo )
		{
			this.statusCode		= statusCode;

			// A missing error page is not opened, as GetFileStream would report it with WriteError again.
			FileStream			fileStream	= File.Exists( GetErrorFilename() ) ? GetFileStream( GetErrorFilename() ) : null;

			if( fileStream != null )
			{
				BinaryReader		br		= new BinaryReader(fileStream);

				GetByteRange( (int) fileStream.Length );

				byte[]				data	= new byte[(int) fileStream.Length];

				br.Read( data, 0, (int) fileStream.Length );
			
				string				text	= Encoding.UTF8.GetString(data);

				if( additionalInfo != null && additionalInfo.Length > 0 )
				{
					text = text.Replace("<!-- Extra Message -->", additionalInfo);
				}

				int					length	= Encoding.UTF8.GetByteCount( text );

				SendHeader( "text/html", length );
				SendData( Encoding.UTF8.GetBytes( text ) );

				br.Close();
				fileStream.Close();
			}
		}

		/// <summary>
		/// Sends the file, or its requested range, in chunks of at most chunkSize bytes, reading
		/// the first chunk before the header. For a 10000-byte range and chunkSize 4096 the sends
		/// are 4096, 4096 and 1808 bytes; length then becomes 0 and the loop ends. A failed send
		/// also ends the loop. The connection is logged in every case, even for a missing file.
		/// </summary>
		public void WriteFile( string filename )
		{
			FileStream			fileStream	= GetFileStream(filename);

			if( fileStream != null )
			{
				if( context.Request.RequestMethod == "HEAD" )
				{
					SendHeader(GetContentType(filename), (int) fileStream.Length);
				}
				else
				{
					ByteRange	range		= GetByteRange( (int) fileStream.Length );
				
					int			length		= chunkSize;

					if( range.Length < length )
					{
						length = range.Length;
					}

					byte[]		buffer		= new byte[length];

					fileStream.Seek( range.FirstByte, SeekOrigin.Begin );
					fileStream.Read( buffer, 0, length );

					bool		sendResult	= true;
					int			bytesSent	= 0;
					
					FileInfo	info		= new FileInfo(filename);

					// Last-Modified and ETag are added only on the non-HEAD path. The ETag comes
					// from the file's full path, not from its contents.
					AppendHeader("Last-Modified", info.LastWriteTime.ToString("r"));
					AppendHeader("ETag", context.Server.GenerateETag( info.FullName ));

					SendHeader(GetContentType(filename), (int) fileStream.Length);

					while( sendResult )
					{
						sendResult = SendData(buffer);
						
						if( sendResult == true )
						{
							bytesSent += length;

							if( bytesSent + length > range.Length )
							{
								length			= range.Length - bytesSent;
							}	

							sendResult		= (length != 0);

							if( sendResult )
							{
								buffer			= new byte[length];
								fileStream.Read( buffer, 0, length );
							}
						}
					}
				}

				fileStream.Close();
			}
			
			context.Server.LogConnection();
		}

		/// <summary>
		/// Literal text before each section is written through Write, the section's compiled sub
		/// runs at that point, and the index then skips the section's text. For
		/// "ab&lt;vm:script&gt;...&lt;/vm:script&gt;cd" this writes ab, runs Function0, then writes
		/// cd. A HEAD request gets only a text/html header with no length. Any exception closes the
		/// file and is thrown again.
		/// </summary>
		public void WriteScriptFile( string filename )
		{
			FileStream		fileStream	= GetFileStream(filename);

			if( fileStream != null )
			{
				try
				{
					if( context.Request.RequestMethod == "HEAD" )
					{
						SendHeader("text/html");
					}
					else
					{
						byte[]			data		= new byte[fileStream.Length];
						fileStream.Read(data, 0, data.Length);
						string			document	= Encoding.UTF8.GetString(data);
												
						ScriptSection[]	scripts		= GetScriptSections(document);
					
						CompileScriptSections( scripts );

						int				i			= 0;
						
						foreach( ScriptSection script in scripts )
						{
							if( i < script.Start )
							{
								context.Response.Write( document.Substring(i, script.Start - i) );
							}

							i = script.Start;
							context.ScriptingEngine.RunMethod("Function" + script.Sequence);

							i += script.Text.Length;
						}

						if( i < document.Length )
						{
							context.Response.Write( document.Substring(i) );
						}
					}

					fileStream.Close();
				}
				catch( Exception e )
				{
					if( fileStream != null )
					{
						fileStream.Close();
					}

					throw e;
				}
			}
		}
		#endregion

		#region Private Methods
		
		/// <summary>
		/// Inserts a space before each uppercase letter after the first, so PartialContent becomes
		/// Partial Content.
		/// </summary>
		private string GetStatusCodeName()
		{
			string			name		= null;
			string			statusCode	= this.statusCode.ToString();

			int				length		= statusCode.Length;

			name						= statusCode.Substring(0, 1);

			for( int counter = 1; counter < length; counter++ )
			{
				string		character	= statusCode.Substring(counter, 1);

				if( character.ToUpper() == character )
				{
					name += " ";
				}

				name += character;
			}

			return name;
		}
		#endregion

		#region Event Handlers

		private void output_StreamWritten(object sender, StreamWrittenArgs e)
		{
			if( e.Buffered == false )
			{
				SendHeader(contentType);
			}
		}

		/// <summary>
		/// The socket stays open for another request only when the request allowed keep-alive.
		/// </summary>
		private void output_StreamClosed(object sender, StreamClosedArgs e)
		{
			if( context.Request.KeepAlive == false )
			{
				context.Socket.Close();
			}
		}
		#endregion
	}
}
