using System;
using System.CodeDom.Compiler;
using System.Net.Sockets;
using System.Text;
using CalnoVik.Configuration;
using CalnoVik.Licensing;
using CalnoVik.Scripting;

namespace CalnoVik.Web
{
    /// <summary>
    /// Holds the objects of one request: the server utility, the response and
    /// the request (built in that order, as each uses the ones before it), and
    /// the scripting engine, made when it is first asked for.
    /// </summary>
    public class HttpContext : IDisposable
    {
        #region Fields

        private Socket socket;
        private ClientConnection currentConnection;
        private KeyLicense appLicense;
        private string logFile;
        private HttpServerUtility server;
        private HttpResponse response;
        private HttpRequest request;
        private ScriptingEngine scriptingEngine;

        #endregion

        #region Constructors & Destructors

        public HttpContext(SettingsManager settingsManager, Socket socket, ClientConnection currentConnection, KeyLicense appLicense)
        {
            this.socket = socket;
            this.currentConnection = currentConnection;
            this.appLicense = appLicense;
            SetLogFile(settingsManager);
            server = new HttpServerUtility(this, settingsManager);
            response = new HttpResponse(this, settingsManager);
            request = new HttpRequest(this, settingsManager);
        }

        #endregion

        #region Private Methods

        #region SetLogFile

        /// <summary>
        /// Connections are logged to the debug logFile when logConnections is true.
        /// </summary>
        private void SetLogFile(SettingsManager settingsManager)
        {
            Settings debug = settingsManager.GetSettings("//system/server", null, "debug");
            if((bool)debug.GetValue("logConnections", false, false, typeof(System.Boolean), 0, 0, false))
            {
                logFile = (string)debug.GetValue("logFile");
            }
        }
        #endregion

        #endregion

        #region Public Methods

        #region Dispose

        /// <summary>
        /// Disposes the objects made here; the socket and the output stream are
        /// left to the connection and the response.
        /// </summary>
        public void Dispose()
        {
            if(scriptingEngine != null) scriptingEngine.Dispose();
            request.Dispose();
            response.Dispose();
            server.Dispose();
        }
        #endregion

        #region scriptingEngine_CompilerException

        /// <summary>
        /// Turns the compile errors of a script into an exception, which reaches
        /// the client as the error page.
        /// </summary>
        public void scriptingEngine_CompilerException(object sender, ScriptingEngine.CompilerExceptionEventArgs e)
        {
            StringBuilder errors = new StringBuilder("Scripting Error<br><br>\r\n\r\n");
            foreach(CompilerError error in e.ErrorCollection)
            {
                errors.Append("Line <b>" + error.Line + "</b>, Column <b>" + error.Column + "</b>: "
                    + error.ErrorText + " (" + error.ErrorNumber + ")<br>\r\n");
            }
            throw new Exception(errors.ToString());
        }
        #endregion

        #endregion

        #region Properties

        #region AppLicenseType

        internal LicenseType AppLicenseType
        {
            get { return appLicense.LicenseType; }
        }
        #endregion

        #region CurrentConnection

        internal ClientConnection CurrentConnection
        {
            get { return currentConnection; }
        }
        #endregion

        #region LogFile

        /// <summary>
        /// The file connections are logged to, or null if they are not logged.
        /// </summary>
        internal string LogFile
        {
            get { return logFile; }
        }
        #endregion

        #region Request

        public HttpRequest Request
        {
            get { return request; }
        }
        #endregion

        #region Response

        public HttpResponse Response
        {
            get { return response; }
        }
        #endregion

        #region ScriptingEngine

        /// <summary>
        /// The scripting engine for the request's pages. They may use Request,
        /// Response and Server, so it references their assemblies beside it.
        /// </summary>
        public ScriptingEngine ScriptingEngine
        {
            get
            {
                if(scriptingEngine == null)
                {
                    scriptingEngine = new ScriptingEngine();
                    scriptingEngine.CreateReference("CalnoVik.Configuration.dll");
                    scriptingEngine.CreateReference("CalnoVik.Web.dll");
                    scriptingEngine.CreateReference("CalnoVik.Scripting.dll");
                    scriptingEngine.CreateGlobalItem("Request", request);
                    scriptingEngine.CreateGlobalItem("Response", response);
                    scriptingEngine.CreateGlobalItem("Server", server);
                    scriptingEngine.CompilerException += new ScriptingEngine.CompilerExceptionEventHandler(scriptingEngine_CompilerException);
                }
                return scriptingEngine;
            }
        }
        #endregion

        #region Server

        public HttpServerUtility Server
        {
            get { return server; }
        }
        #endregion

        #region Socket

        internal Socket Socket
        {
            get { return socket; }
        }
        #endregion

        #endregion
    }
}
