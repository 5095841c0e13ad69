using System.ComponentModel;										// For Container
using System.Configuration.Install;
using System.ServiceProcess;
using Microsoft.Win32;												// For Registry class
using CalnoVik.Web;
namespace CalnoVik.Locura {
	public partial class WebService : ServiceBase {
		private System.ComponentModel.Container			components = null;
		private WebServer			webServer;
		//---------------------------------------------------------------------
		public WebService() {
			InitializeComponent();
			// The server object exists from construction, so OnStop, OnPause and OnContinue never
			// run against a null reference even before OnStart.
			webServer	= new WebServer();
			}
		//---------------------------------------------------------------------
		// The main entry point for the process
		//---------------------------------------------------------------------
		static void Main() {
			ServiceBase[] ServicesToRun;
		
			// This process hosts only this one service; ServiceBase.Run blocks until the service
			// control manager stops it.
			ServicesToRun	= new System.ServiceProcess.ServiceBase[] { new WebService() };

			ServiceBase.Run(ServicesToRun);
			}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components	= new System.ComponentModel.Container();
			this.ServiceName = "Service1";
			}
		//---------------------------------------------------------------------
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Required for Designer support.
			if (disposing && (components != null)) {
				this.components.Dispose();
				}	//	if (disposing...
			base.Dispose(disposing);
			}	//	Dispose ()	
		//---------------------------------------------------------------------
		/// <summary>
		/// Set things in motion so your service can do its work.
		/// </summary>
		protected override void OnStart(string[] args) {
			// Each start replaces the instance made in the constructor; the earlier one is dropped
			// without being stopped.
			webServer	= new WebServer();
			}
		//---------------------------------------------------------------------
		protected override void OnStop() {
			webServer.Stop();
			}
		//---------------------------------------------------------------------
		protected override void OnPause() {
			// Pause and resume reach the service only if CanPauseAndContinue is set on it;
			// otherwise the manager refuses these requests.
			webServer.Pause();
			}
		//---------------------------------------------------------------------
		protected override void OnContinue() {
			webServer.Resume();
			}
		}
	}
