/*
 * Installs the web service to run as LocalSystem with automatic start. After the base installer
 * registers the service, Install adds a Description value to that service's registry key, then
 * starts the service. The service name set in InitializeComponent is what both the registry lookup
 * and the ServiceController use.
 */
using System;
using System.Collections;
using System.ComponentModel;					// for Container
using System.Configuration.Install;
using Microsoft.Win32;								// For Registry class
using System.ServiceProcess;

namespace CalnoVik.Locura {
	/// <summary>
	/// With RunInstaller(true), installation tools can find and run this installer.
	/// </summary>
	[RunInstaller(true)]
	public class WebServiceInstaller : System.Configuration.Install.Installer {
		private System.ComponentModel.Container				components = null;
		private System.ServiceProcess.ServiceProcessInstaller		processInstaller;
		private System.ServiceProcess.ServiceInstaller		serviceInstaller;
		//---------------------------------------------------------------------
		public WebServiceInstaller() {
			InitializeComponent();
			}
		//---------------------------------------------------------------------
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				this.components.Dispose();
				}	//	if (disposing...
			base.Dispose( disposing );
			}	//	Dispose ()	
		//---------------------------------------------------------------------
		public override void Install(System.Collections.IDictionary savedState) {
			// The base install must run first so that the service's key under Services exists
			// before it is opened below.
			base.Install(savedState);
			RegistryKey		regSystem	= Registry.LocalMachine.OpenSubKey("System");
			RegistryKey		regCurrentControlSet	= regSystem.OpenSubKey("CurrentControlSet");
			RegistryKey		regServices	= regCurrentControlSet.OpenSubKey("Services");
			// The second argument opens this key writable, which SetValue needs.
			RegistryKey		regService	= regServices.OpenSubKey(serviceInstaller.ServiceName, true);
			regService.SetValue("Description", "Provides personal web connectivity for web-based access to "+
				"various resources.");
			regService.Close();
			regServices.Close();
			regCurrentControlSet.Close();
			regSystem.Close();
			ServiceController	sc		= new ServiceController(serviceInstaller.ServiceName);
			sc.Start();
			// If the service is not Running within ten seconds, WaitForStatus throws a timeout
			// exception.
			sc.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 10));
			sc.Close();
			}
		//---------------------------------------------------------------------
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();

			this.processInstaller		= new System.ServiceProcess.ServiceProcessInstaller();
			this.serviceInstaller		= new System.ServiceProcess.ServiceInstaller(); 
			this.serviceInstaller.ServiceName	= "Locura Personal Media Server";           

			this.serviceInstaller.StartType				= ServiceStartMode.Automatic;
			this.processInstaller.Account				= ServiceAccount.LocalSystem;
			this.Installers.AddRange(new Installer[] { this.processInstaller, this.serviceInstaller});
			}
		#endregion
		}
	}
