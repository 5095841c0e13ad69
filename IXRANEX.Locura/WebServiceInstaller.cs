/// <summary>
/// Установщик на процессе и сервисе
/// </summary>

using System;

namespace IXRANEX.Locura
{
    using System.Collections;
    using System.ServiceProcess;  
    using System.Configuration.Install;

    /// <summary>
    /// Summary description for WebServiceInstaller.
    /// </summary>
    public class WebServiceInstaller : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Designer container created in InitializeComponent and released in Dispose.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private ServiceProcessInstaller processInstaller = null;
        /// <summary>
        /// Holds the service name that Install reads again to find the registry key and to build
        /// the controller.
        /// </summary>
        private ServiceInstaller serviceInstaller = null;

        public WebServiceInstaller() {
            // This call is required by the Windows Installer 
            InitializeComponent(); 
        }
        
        /// <summary>
        /// Managed components are released only when disposing is true, and base cleanup always
        /// runs afterwards.
        /// </summary>
        protected override void Dispose( bool disposing ) {
           if( disposing ) {
               if( components != null )
                   components.Dispose();
             }
             
            base.Dispose( disposing );
        }
        
        /// <summary>
        /// This installer is called on install, sets the service description
        /// and starts the service
        /// </summary>
        public override void Install( IDictionary savedState ) {
            // Runs the child installers first, so the service's key under Services exists before
            // it is opened below.
            base.Install( savedState );
            
            // Add the description to the service
            // General Service Registry Key
            Microsoft.Win32.RegistryKey machineKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( "System" );
            Microsoft.Win32.RegistryKey ccSet = machineKey.OpenSubKey( "CurrentControlSet" );
            Microsoft.Win32.RegistryKey servicesKey = ccSet.OpenSubKey( "Services" );
            // The second argument opens the key writable, which SetValue needs.
            Microsoft.Win32.RegistryKey serviceKey = servicesKey.OpenSubKey( serviceInstaller.ServiceName, true );
            serviceKey.SetValue( "Description", "Provides personal web connectivity for web-based access to various resources." );
            serviceKey.Close();
            servicesKey.Close();
            ccSet.Close();
            machineKey.Close();

            // Start the new service after install If you don't do this, you'll have to 
            // manually start it on a restart
            ServiceController controller = new ServiceController( serviceInstaller.ServiceName );
            
            // Start only requests the start, so WaitForStatus blocks for up to ten seconds until
            // the service reports Running.
            controller.Start();
            controller.WaitForStatus( ServiceControllerStatus.Running, new TimeSpan( 0, 0, 10 ) );            
            // Releases the controller's handle to the service.
            controller.Close();
        }
        
        /// <summary>
        /// Both installers are configured before being added, so the process account, name and
        /// start type are set by the time Install runs them.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            
             // Create an instance of a ServiceProcessInstaller
            this.processInstaller = new ServiceProcessInstaller();

            this.serviceInstaller = new ServiceInstaller();
            
            // Set service information
            serviceInstaller.ServiceName = "Locura Personal Media Server";
            
            // Automatically start the service on boot
            serviceInstaller.StartType = ServiceStartMode.Automatic;
            
            // Service should run in the context of the local system
            processInstaller.Account     = ServiceAccount.LocalSystem;

            // Add the above installers to this installer
            this.Installers.AddRange( new System.Configuration.Install.Installer[] 
                {   
                    this.processInstaller, 
                    this.serviceInstaller
                });
                
           }
    }
}
