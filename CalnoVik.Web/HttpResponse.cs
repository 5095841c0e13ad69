using System;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.Net;
using CalnoVik.Common;
using CalnoVik.Configuration;
using CalnoVik.Licensing;
using CalnoVik.Scripting;

namespace CalnoVik.Web
{
    public class HttpResponse : LicensedClass
    {
        #region Fields
        #region Engines & Settings
        private int chunkSize;
        #endregion
        #region Containers & Collections
        private NameValueCollection additionalHeaders;
        #endregion

        #region Settings

        private ShowErrorDetail showErrorDetail;
        private string errorDir;

        #endregion

        #region Direct Method Calls

        private HttpContext context;

        #endregion

        #region Content

        private BufferedNetworkStream output;
        private string contentType;

        #endregion

        #region Status

        private StatusCode statusCode = StatusCode.OK;
        private string defaultHttpVersion = "HTTP/1.1";
        #endregion

        #endregion

        #region Properties

        public Stream OutputStream
        {
            get { return output; }
        }

        #region Buffer

        /// <summary>
        /// Represents the flag that is used for buffering. True if buffering is 
        /// on; otherwise, false.  The default is false.
        /// </summary>
        public Boolean Buffer
        {
            get { return output.Buffered; }
            set { output.Buffered = value; }
        }
        #endregion

        #region ContentType

        /// <summary>
        /// Determines the mime-type of the data sent to the client
        /// </summary>
        public string ContentType
        {
            get { return contentType; }
            set { contentType = value; }
        }

        #endregion

        #region StatusCode

        /// <summary>
        /// Fetches or sets the status of the response.
        /// </summary>
        public StatusCode StatusCode
        {
            get { return statusCode; }
            set { statusCode = value; }
        }
        #endregion

        #endregion

        #region Constructors & Destructors

        internal HttpResponse(HttpContext context, SettingsManager settingsManager)
        {
            SetSettings(settingsManager);
            SetObjects(context);
            output = new BufferedNetworkStream(this.context.Socket,true);
            output.StreamWritten += 
                new StreamWrittenEventHandler(output_StreamWritten);
            output.StreamClosed += 
                new StreamClosedEventHandler(output_StreamClosed);
        }

        #endregion

        #region Private Methods

        #region SetObjects

        private void SetObjects(HttpContext context)
        {
            // Set objects
            this.context = context;
            additionalHeaders = new System.Collections.Specialized.NameValueCollection();
        }

        #endregion

        #region SetSettings

        private void SetSettings(SettingsManager settingsManager)
        {
            // Set Settings
            this.errorDir = (string)settingsManager.GetSettings(
                "//system/server/standardDirs",null,"errorDir").GetValue(
                "path",false,true,typeof(System.String),0,255);
            chunkSize = (int)settingsManager.GetSettings(
                "//system",null,"server").GetValue(
                "responseChunkSize",false,true,typeof(System.Int32),512,65536,4096);
            showErrorDetail = (ShowErrorDetail)Enum.Parse(typeof(ShowErrorDetail),(string)settingsManager.GetSettings(
                "//system/server",null,"debug").GetValue(
                "showErrorDetail",true,false,typeof(System.String),0,0,"never"),true);
        }
        #endregion

        #region CompileScriptSections

        private void CompileScriptSections(ScriptSection[] scripts)
        {
            StringBuilder contents = new StringBuilder(100);
            contents.Append("Imports Microsoft.VisualBasic\r\n");
            contents.Append("Imports System.IO\r\n\r\nModule Script\r\n");
            foreach(ScriptSection script in scripts)
            {
                script.CallDirectly = ScriptingEngine.IsCalledDirectly(script.Text);
                if(script.CallDirectly)
                {
                    contents.Append("sub Function" + script.Sequence.ToString()
                        + "()\r\n\r\n" + script.Body + "\r\n\r\nend sub\r\n");
                }
                else
                {
                    contents.Append("\r\n\r\n" + script.Body + "\r\n\r\n");
                }
            }
            contents.Append("End Module");
            context.ScriptingEngine.CreateCodeItem(contents.ToString());
            context.ScriptingEngine.Compile();
        }
        #endregion

        #region GetByteRange

        private ByteRange GetByteRange(long length)
        {
            ByteRange byteRange = null;

            // Only a successful response is sent in part
            if(context.Request == null 
                || context.Request.ServerVariables["Range"] == null
                || (this.statusCode != StatusCode.OK && this.statusCode != StatusCode.PartialContent))
            {
                byteRange = new ByteRange(0,length - 1);
            }
            else
            {
                string range = context.Request.ServerVariables["Range"];

                // Range should look like:  bytes=value-value, bytes=value- or bytes=-length
                // Of multiple byte ranges, only the first is sent.
                string[] values = range.Split(',')[0].Split('-');

                // Remove bytes= from the value
                values[0] = values[0].Substring(6);

                long lastByte = length-1;
                if(values[0].Length == 0)
                {
                    // A suffix range asks for the last bytes of the content
                    values[0] = Math.Max(length - Convert.ToInt64(values[1]), 0).ToString();
                }
                else if(values[1].Length > 0)
                {
                    lastByte = Convert.ToInt64(values[1]);
                }
                byteRange = new ByteRange(Convert.ToInt64(values[0]),lastByte);
            }

            return byteRange;
        }
        #endregion

        #region GetContentType

        /// <summary>
        /// Get's the default content type
        /// </summary>
        /// <returns>The default content type</returns>
        private string GetContentType()
        {
            return GetContentType(null);
        }

        /// <summary>
        /// Gets the HTTP response content type.
        /// </summary>
        /// <returns>The HTTP content type</returns>
        private string GetContentType(string path)
        {
            string contentType = this.contentType;
            if(contentType == null && context.Server != null)
                contentType = context.Server.GetContentType(path);
            return contentType;
        }
        #endregion
        #region GetErrorFilename

        private string GetErrorFilename()
        {
            return errorDir + ((int)this.StatusCode).ToString() + ".htm";
        }
        #endregion
        #region GetErrorText

        /// <summary>
        /// Construct a string to pass as additional information to 
        /// the requesting client using the GetErrorFilename method
        /// using a supplied exception object.
        /// </summary>
        /// <param name="e">An exception to use to populate 
        /// the return string</param>
        /// <returns>An error string corresponding to a supplied
        /// exception object</returns>
        private string GetErrorText(Exception e)
        {
            StringBuilder errorText = new StringBuilder(100);
            bool connectionIsLocal = context.CurrentConnection != null
                && context.CurrentConnection.IsLocal;
            /* Display all the information if ShowErrorDetail is set
             * to always or it's set to LocalOnly and the connection 
             * is local */
            if(showErrorDetail == ShowErrorDetail.Always 
                || (showErrorDetail == ShowErrorDetail.LocalOnly
                && connectionIsLocal != false))
            {
                if(e != null)
                {
                    errorText.Append("\r\n\r\n" + "\t\t<!-- More Detail -->\r\n"
                        + "\t\t<h2>More Detail</h2><p>" + e.Message + "</p><hr>\r\n");
                    if(e.Source != null)
                    {
                        errorText.Append("\r\n" + "\t\t<!-- Source -->\r\n"
                            + "\t\t<h2>Source</h2><p>" + e.Source + "</p><hr>\r\n");
                    }
                    Exception innerException;
                    for(innerException = e.InnerException; 
                        innerException != null; 
                        innerException = innerException.InnerException)
                    {
                        errorText.Append("\r\n" 
                            + "\t\t<!-- Inner Exception -->\r\n"
                            + "\t\t<h2>InnerException</h2><p>" 
                            + innerException.Message + "</p><hr>\r\n");
                    }
                    if(e.StackTrace != null)
                    {
                        errorText.Append("\r\n"
                            + "\t\t<!-- StackTrace -->\r\n"
                            + "\t\t<h2>Stack Trace</h2><p>" 
                            + e.StackTrace + "</p><hr>\r\n");
                    }
                }
            }

            return errorText.ToString();
        }
        #endregion
        #region GetFileStream

        private FileStream GetFileStream(string filename)
        {
            FileStream fileStream = null;
            // A missing or unreadable error page is not answered with another error page
            bool errorPage = filename == GetErrorFilename();

            filename = context.Server.HtmlDecode(filename);

            // Verify that the file exists, otherwise send the user the error page
            if(!File.Exists(filename))
            {
                if(!errorPage) WriteError(StatusCode.NotFound);
            }
            else
            {
                // Attempt to open the file, otherwise send the user the error page
                try
                {
                    fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                catch(Exception e)
                {
                    Publisher.PublishMessage(e);
                    if(!errorPage) WriteError(StatusCode.Unauthorized);
                }
            }

            return fileStream;
        }
        #endregion

        #region GetScriptSections

        private ScriptSection[] GetScriptSections(string text)
        {
            ArrayList scripts = new ArrayList();

            System.Text.RegularExpressions.Regex regex = 
                new System.Text.RegularExpressions.Regex(
                "<vm:(<%typeName%>)(\\s*\\S*=\\\".*\\\")*\\s*>([\\s\\S]*?)</vm:<%typeName%>>".Replace("<%typeName%>","script"));
            System.Text.RegularExpressions.Match matches = regex.Match(text);
            int i = 0;

            for(; matches.Success; 
                matches = matches.NextMatch())
            {
                scripts.Add(new ScriptSection(matches.Value,i,matches.Index));
                i ++;
            }
            return (ScriptSection[])scripts.ToArray(
                typeof(ScriptSection));
        }
        #endregion
        #region SendData

        /// <summary>
        /// Send data to the client.
        /// </summary>
        /// <param name="data">An array of bytes to send</param>
        /// <returns>True if the data is successfully sent, otherwise false</returns>
        private bool SendData(byte[] data)
        {
            bool success = false;
            try
            {
                success = context.Socket.Connected;
                if(success)
                {
                    success = (context.Socket.Send(data) > -1);
                    if(!success)
                        Publisher.PublishMessage(new 
                            Exception("Some data was unable to be sent "
                            + "over the socket."));
                }
            }
            catch(Exception e)
            {
                Publisher.PublishMessage(e);
                success = false;
            }
            return success;
        }
        #endregion
        #region SendData

        private void SendData(Stream stream)
        {
            
            ByteRange byteRange = GetByteRange(stream.Length);
            long bytesSent = 0;
            int chunk = chunkSize;
            if(byteRange.Length < chunk) chunk = (int)byteRange.Length;
            byte[] data = new byte[chunk];

            stream.Seek(byteRange.FirstByte,SeekOrigin.Begin);
            stream.Read(data,0,chunk);
            bool success = true;
            while(success)
            {
                success = SendData(data);
                if(success)
                {
                    // Only add to bytes sent if the data was successfully sent
                    bytesSent += chunk;
                    if(bytesSent + chunk > byteRange.Length)
                        chunk = (int)(byteRange.Length - bytesSent);
                    success = chunk != 0;
                    if(success)
                    {
                        data = new byte[chunk];
                        stream.Read(data,0,chunk);
                    }
                }
            }
        }
        #endregion
        #region SendHeader

        /// <summary>
        /// Send an http header
        /// </summary>
        /// <param name="contentType">The type of content being sent to the client</param>
        /// <returns>True if the header is successfully sent, otherwise false</returns>
        private bool SendHeader(string contentType)
        {
            return SendHeader(contentType, -1);
        }

        /// <summary>
        /// Send an http header
        /// </summary>
        /// <param name="contentType">The type of content being sent to the client</param>
        /// <param name="contentLength">The length of the data being sent to the client</param>
        /// <returns>True if the header is successfully sent,otherwise false</returns>
        private bool SendHeader(string contentType, long contentLength)
        {
            return SendData(GetHeader(contentType,contentLength));
        }
        #endregion

        #region GetHeader
        /// <summary>
        /// Gets an HTTP 1.1 header ready for sending to a client
        /// </summary>
        /// <param name="contentType">The content type for the header</param>
        /// <param name="contentLength">The length of data to follow the header</param>
        /// <returns>An array of bytes representing an http 1.1 header</returns>
        private byte[] GetHeader(string contentType, long contentLength)
        {
            StringBuilder header = new StringBuilder(100);
            ByteRange byteRange = GetByteRange(contentLength);
            string contentRange = null;

            // Did the client request a range of a successful response of known length?
            if(this.statusCode == StatusCode.OK && contentLength > -1
                && context.Request != null && context.Request.ServerVariables["Range"] != null)
            {
                // Send Partial-Content response
                this.statusCode = StatusCode.PartialContent;

                // Calculate content range
                contentRange = "Content-Range: bytes " + byteRange.FirstByte
                    + "-" + byteRange.LastByte + "/" + contentLength + "\r\n";
            }

            // Append the HTTP Protocol Version
            string httpVersion = defaultHttpVersion;
            if(context.Request != null) httpVersion = context.Request.HttpVersion;

            header.Append(httpVersion + " " + ((int)this.StatusCode).ToString() 
                + " " + GetStatusCodeName() + "\r\n");

            // Append the Server
            header.Append("Server: Locura Personal Media Server/1.45\r\n");

            // Append the time sent
            header.Append("Date: " 
                + System.DateTime.Now.ToUniversalTime().ToString(
                "r") + "\r\n");

            // Append the content type
            header.Append("Content-Type: " + contentType + "\r\n");

            // Append the accepted ranges
            header.Append("Accept-Ranges: bytes\r\n");

            // Append whether we will be keeping the connection open or not
            string connectionHeader = "close";
            if(context.Request != null && context.Request.KeepAlive) connectionHeader = "keep-alive";
            header.Append("Connection: " + connectionHeader + "\r\n");

            // Append the content range if a range was requested
            if(contentRange != null) header.Append(contentRange);

            // Append content length, which is the range length if a range is sent
            if(contentRange != null)
            {
                header.Append("Content-Length: " + byteRange.Length.ToString() + "\r\n");
            }
            else if(contentLength > -1) header.Append("Content-Length: " + contentLength + "\r\n");

            // Append Any Additional Headers
            string[] headerNames = additionalHeaders.AllKeys;
            foreach(string name in headerNames)
            {
                header.Append(name + ": " + additionalHeaders[name] + "\r\n");
            }

            // Append the end of the header info
            header.Append("\r\n");

            return UTF8Encoding.UTF8.GetBytes(header.ToString());
        }

        #endregion

        #region GetStatusCodeName

        private string GetStatusCodeName()
        {
            string statusCodeName = null;
            string value = statusCode.ToString();
            int length = value.Length;

            // Get the first character
            statusCodeName = value.Substring(0,1);

            // Start at the second character and go until the end putting
            // a space in front of the character if it is a cap
            for(int i=1;i<length;i++)
            {
                string character = value.Substring(i,1);
                if(character.ToUpper() == character) statusCodeName += " ";
                statusCodeName += character;
            }
            return statusCodeName;
        }
        #endregion
        #region output_StreamWritten

        private void output_StreamWritten(object sender, StreamWrittenArgs e)
        {
            if(!e.Buffered)
                SendHeader(contentType);
        }
        #endregion

        #region output_StreamClosed

        private void output_StreamClosed(object sender, StreamClosedArgs e)
        {
            if(!context.Request.KeepAlive) context.Socket.Close();
        }

        #endregion


        #endregion

        #region Internal Methods

        #region Close

        internal void Close()
        {
            // If nothing else has been sent to the client, send the header
            if(output != null && output.Buffered && output.Length > 0)
            {
                if(context.Request.RequestMethod == "HEAD")
                {
                    SendHeader(contentType,(int)output.Length);
                }
                else
                {
                    SendHeader(contentType,(int)output.Length);
                    SendData(output);
                }
            }

            if(output != null) output.Flush();

        }
        #endregion

        #endregion
        #region Public Methods
        #region AppendHeader

        /// <summary>
        /// Append an HTTP 1.1 response header to the response.
        /// </summary>
        /// <param name="name">The name of the header</param>
        /// <param name="value">The value of the header</param>
        public void AppendHeader(string name, string value)
        {
            this.additionalHeaders.Add(name,value);
        }
        #endregion

        #region Redirect

        /// <summary>
        /// Redirects a client to a new URL.
        /// </summary>
        /// <param name="url">The target location.</param>
        public void Redirect(string url)
        {
            AppendHeader("Location",url);
            WriteError(StatusCode.ObjectMoved,url);
        }
        #endregion

        #region Write

        /// <summary>
        /// Writes a string of data to the client.
        /// </summary>
        /// <param name="output">The data to send to the client</param>
        public void Write(byte[] output)
        {
            this.output.Write(output,0,output.Length);
        }

        public void Write(string output)
        {
            Write(UTF8Encoding.UTF8.GetBytes(output));
        }
        #endregion

        #region WriteLine
        /// <summary>
        /// Writes a string of data to the client and appends a new line character (\r\n).
        /// </summary>
        /// <param name="output">The data to send to the client</param>
        public void WriteLine(string output)
        {
            Write(UTF8Encoding.UTF8.GetBytes(output + "\r\n"));
        }
        #endregion
        #region WriteError
        /// <summary>
        /// Writes an error back to the client along with additional information if specified
        /// </summary>
        /// <param name="statusCode">The status code to write</param>
        public void WriteError(StatusCode statusCode)
        {
            WriteError(statusCode,"");
        }

        public void WriteError(StatusCode statusCode, Exception e)
        {
            if(e != null) Publisher.PublishMessage(e);
            WriteError(statusCode, GetErrorText(e));
        }

        public void WriteError(StatusCode statusCode, string additionalInfo)
        {
            this.statusCode = statusCode;
            FileStream fileStream = GetFileStream(GetErrorFilename());
            if(fileStream != null)
            {
                BinaryReader input = new BinaryReader(fileStream);
                ByteRange byteRange = GetByteRange((int)fileStream.Length);
                byte[] content = new byte[(int)fileStream.Length];

                input.Read(content,0,(int)fileStream.Length);

                string contentList = UTF8Encoding.UTF8.GetString(content);

                // If some additional info was supplied, append that to the content
                if(additionalInfo != null && additionalInfo.Length > 0)
                    contentList = contentList.Replace(
                    "<!-- Extra Message -->",additionalInfo);

                byte[] contentBytes = UTF8Encoding.UTF8.GetBytes(contentList);

                SendHeader("text/html", contentBytes.Length);
                SendData(contentBytes);

                input.Close();
                fileStream.Close();
            }
        }
        #endregion


        #region WriteFile
        /// <summary>
        /// Writes a file to the client
        /// </summary>
        /// <param name="filename">The file to serve the client</param>
        public void WriteFile(string filename)
        {
            FileStream fileStream = GetFileStream(filename);
            if(fileStream != null)
            {
                if(context.Request.RequestMethod == "HEAD")
                {
                    SendHeader(GetContentType(filename), fileStream.Length);
                }
                else
                {
                    FileInfo fileInfo = new FileInfo(filename);

                    // Append the last-modified HTTP header
                    AppendHeader("Last-Modified", 
                        fileInfo.LastWriteTime.ToUniversalTime().ToString("r"));

                    // Append the Entity Tag (used for client-side caching)
                    AppendHeader("ETag", "\"" + 
                        context.Server.GenerateETag(fileInfo.FullName) + "\"");

                    SendHeader(GetContentType(filename), fileStream.Length);
                    SendData(fileStream);
                }
                fileStream.Close();
            }

            context.Server.LogConnection();
        }
        #endregion

        #region WriteScriptFile
        /// <summary>
        /// Writes the contents of a file after it has been executed through the scripting engine
        /// </summary>
        /// <param name="filename">The file to be executed and served to the client</param>
        public void WriteScriptFile(string filename)
        {
            FileStream fileStream = GetFileStream(filename);
            if(fileStream != null)
            {
                try
                {
                    if(context.Request.RequestMethod == "HEAD")
                    {
                        SendHeader("text/html");
                    }
                    else
                    {
                        // Can't set Content-Length, because not all data is sent at once 
                        this.contentType = "text/html";

                        byte[] content = new byte[fileStream.Length];
                        fileStream.Read(content,0,content.Length);

                        string contentList = ScriptingEngine.ReplaceIncludes(
                            context.Server.Wwwroot,
                            new DirectoryInfo(filename).Parent.FullName,
                            System.Text.Encoding.UTF8.GetString(content),
                            context.Request.ClientSettings.ClientName);

                        ScriptSection[] scriptSections = GetScriptSections(contentList);

                        CompileScriptSections(scriptSections);

                        int textStart = 0;

                        foreach(ScriptSection section in scriptSections)
                        {
                            if(textStart < section.Start)
                            {
                                context.Response.Write(contentList.Substring(textStart,section.Start - textStart));
                            }
                            textStart = section.Start;
                            if(section.CallDirectly) context.ScriptingEngine.RunMethod("Function" + section.Sequence.ToString());
                            textStart += section.Text.Length;
                        }
                        if(textStart < contentList.Length)
                            context.Response.Write(contentList.Substring(textStart));
                    }
                    fileStream.Close();
                }
                catch(Exception e)
                {
                    if(fileStream!=null) fileStream.Close();
                    throw e;
                }
            }
        }
        #endregion
        #endregion

    }
}
