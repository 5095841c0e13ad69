/*
 * Hosts a WebServer inside a Windows service process. Main hands one WebService instance to
 * ServiceBase.Run, and the service control manager then calls the lifecycle overrides, each of
 * which forwards to the shared webServer field. The constructor and OnStart each assign a new
 * WebServer to that field. OnStop, OnPause and OnContinue then call Stop, Pause and Resume on
 * whichever instance was assigned last.
 */
namespace IXRANEX.Locura
{
    using System.ComponentModel;
    using System.ServiceProcess;
    using CalnoVik.Web;

    /// <summary>
    /// Server service
    /// </summary>
    public class WebService : System.ServiceProcess.ServiceBase
    {
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Shared by every lifecycle override, and never null once the constructor has finished.
        /// </summary>
        private WebServer webServer = null;

        public WebService() {
            // This call is required by the Windows Form Designer
            InitializeComponent();
            
            webServer = new WebServer();
        }

        /// <summary>
        /// The main entry point for the process
        /// </summary>
        static void Main() {
            ServiceBase[] servicesToRun;

            servicesToRun = new ServiceBase[] { new IXRANEX.Locura.WebService() };
            // Blocks and dispatches control requests to the service until it stops.
            ServiceBase.Run(servicesToRun);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
        /// <summary>
        /// Releases the designer container only when disposing is true, then always calls the base
        /// cleanup.
        /// </summary>
        protected override void Dispose( bool disposing )  {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Set things in motion so your service can do its work.
        /// </summary>
        protected override void OnStart(string[] args) {
            // Replaces the instance made in the constructor, so later calls act on this one.
            webServer = new WebServer();
        }
        
        protected override void OnStop() {
            webServer.Stop();
        }
        
        protected override void OnPause() {
            webServer.Pause();
        }
        
        protected override void OnContinue() {
            webServer.Resume();
        }
    }
}
