using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using NetFwTypeLib;
using System.Diagnostics;
using CalnoVik.Configuration;

namespace CalnoVik.Setup
{
	[RunInstaller(true)]
	public class LocuraExtensionsInstaller : Installer
	{
		protected const string ServiceName = "Locura Personal Media Server";
		private const string AssemblyName = "LocuraPersonalMediaServer.exe";
		
		public LocuraExtensionsInstaller()
		{
		}

		[STAThread]
		public override void Install(IDictionary savedState)
		{
			base.Install(savedState);

			MediaFoldersDialog mediaDialog = new MediaFoldersDialog();
			WebSettingsDialog webDialog = new WebSettingsDialog();
			LicenseKeyDialog licenseDialog = new LicenseKeyDialog();
			InternetSettingsDialog internetDialog = new InternetSettingsDialog();


			// we only use internetDialog if we're running on winXP SP1
			// if we're on XP (major == 5 && minor == 1), we'll also be on SP1, by the way
			bool isXPSP1 = ((Environment.OSVersion.Platform == PlatformID.Win32NT)
				&& (Environment.OSVersion.Version.Major == 5)
				&& (Environment.OSVersion.Version.Minor == 1));

			int dialogCount = 3;
			if (isXPSP1)
				dialogCount = 4;

			Form[] dialogs = new Form[dialogCount];

			dialogs[0] = mediaDialog;
			dialogs[1] = webDialog;
			if (isXPSP1)
				dialogs[2] = internetDialog;
			// The licence dialog always goes last. With the firewall dialog present that is index
			// 3, without it index 2.
			dialogs[dialogCount - 1] = licenseDialog;

			int i = 0;
			// Cancel or close moves back one dialog; backing out of the first dialog cancels the
			// install, which the installer host then rolls back. The loop only ends once the last
			// dialog returns OK.
			while (i < dialogs.Length)
			{
				DialogResult result = dialogs[i].ShowDialog();
				if (result == DialogResult.OK)
					i++;
				else
					i--;
				if (i < 0)
					throw new InstallException("Setup was cancelled.");
			}

			string vmaid = webDialog.VMAID;
			string key = licenseDialog.Key;

			string path = Context.Parameters["assemblypath"];
			// Keeps the trailing backslash, so "...\Bin\setup.dll" becomes "...\Bin\" and the
			// settings file name is appended straight after it.
			path = path.Substring(0, path.LastIndexOf("\\") + 1);
			path += AssemblyName + ".VMConfig";

			ISettingsParser parser = new XmlSettingsParser(path);
			SettingsManager manager = new SettingsManager("system");

			manager.ReadSettings(parser);

			// The last argument names the child node under //system/server whose key and
			// vmaid are set.
			Settings settings = manager.GetSettings("//system/server", null, "license");
			settings["key"] = key;
			settings["vmaid"] = vmaid;

			SettingsList vDirs = manager.GetSettingsList("//system/server/virtualDirs");
			foreach (Settings vDir in vDirs)
			{
				// Only the photo, audio and video entries get a path. Other virtual directories
				// keep their current values.
				switch (vDir["directoryName"])
				{
					case "photo":
						vDir["path"] = mediaDialog.PhotoFolder;
						break;
					case "audio":
						vDir["path"] = mediaDialog.AudioFolder;
						break;
					case "video":
						vDir["path"] = mediaDialog.VideoFolder;
						break;
				} // switch
			} // foreach


			// The file share is appended only when a folder was chosen. An empty string adds no
			// entry.
			if (mediaDialog.FileFolder.Length > 0)
			{
				Settings fileDir = new Settings("virtualDir");
				fileDir.Add("directoryName", "file");
				fileDir.Add("path", mediaDialog.FileFolder);
				vDirs.Add(fileDir);
			}

			Settings server = manager.GetSettings("//system", null, "server");
			server["webPort"] = webDialog.Port.ToString();

			manager.WriteSettings(parser);

			// File.Copy throws if the .initial copy already exists, so this step fails on a
			// reinstall unless uninstall has removed that file.
			File.Copy(path, path + ".initial");

			ServiceController serviceController = new ServiceController(ServiceName);
			try
			{
				// Stop throws if the service is not running, so a stopped service is only started.
				if (serviceController.Status != ServiceControllerStatus.Stopped)
				{
					serviceController.Stop();
					serviceController.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0,0,5));
				}
				serviceController.Start();
			}
			catch (InvalidOperationException ex)
			{
				// The service is not installed, or could not be stopped or started.
				MessageBox.Show("The settings are saved, but the service could not be restarted.\r\n\r\n" + ex.Message, ServiceName);
			}
			catch (System.ServiceProcess.TimeoutException ex)
			{
				// The service took longer than five seconds to stop, so it is not started again.
				MessageBox.Show("The settings are saved, but the service could not be restarted.\r\n\r\n" + ex.Message, ServiceName);
			}
			finally
			{
				serviceController.Close();
			}

			string readMe = new
				DirectoryInfo(Assembly.GetExecutingAssembly().Location).Parent.FullName + "\\Readme.htm";

			if (isXPSP1)
				AddFirewallException(internetDialog.EnableFirewallException);

			ShowUrlInfo(webDialog.Url);
			
			ShowUrl(readMe);

			Process.Start(new DirectoryInfo(Assembly.GetExecutingAssembly().Location).Parent.FullName +
				"\\" + "CalnoVik.Locura.SysTray.exe");

			ShowDelayedUrl(webDialog.Url);
		}

		public override void Uninstall(IDictionary savedState)
		{
			Process[] trays = Process.GetProcessesByName("CalnoVik.Locura.SysTray");
			foreach(Process tray in trays)
			{
				tray.Kill();
			}

			string path = Context.Parameters["assemblypath"];
			path = path.Substring(0, path.LastIndexOf("\\") + 1);

			// Removes the extension from the assembly path to get the base name of the
			// .InstallState file.
			string assemblyBasePath = Context.Parameters["assemblypath"];
			if (assemblyBasePath.LastIndexOf(".") != -1)
				assemblyBasePath = assemblyBasePath.Substring(0, assemblyBasePath.LastIndexOf("."));

			if(File.Exists(assemblyBasePath + ".InstallState")) // in case we haven't installed some components
				File.Delete(assemblyBasePath + ".InstallState");

			string[] tmpFiles = Directory.GetFiles(path, "*.tmp");
			foreach (string tmpFile in tmpFiles)
			{
				File.Delete(tmpFile);
			}
			if(File.Exists(path + "LocuraPersonalMediaServer.exe.VMConfig.backup")) // in case we haven't installed some components
				File.Delete(path + "LocuraPersonalMediaServer.exe.VMConfig.backup");
			if(File.Exists(path + "LocuraPersonalMediaServer.exe.VMConfig.initial")) // in case we haven't installed some components
				File.Delete(path + "LocuraPersonalMediaServer.exe.VMConfig.initial");
			if(File.Exists(path + "LocuraPersonalMediaServer.exe.log")) // in case we haven't installed some components
				File.Delete(path + "LocuraPersonalMediaServer.exe.log");

			base.Uninstall (savedState);
		}

		#region urlstuffs::   :/

		/// <summary>
		/// Shared by the clipboard and delayed-launch threads. Each helper sets it to the URL
		/// before starting its thread.
		/// </summary>
		private static string data;

		/// <summary>
		/// The attribute has no effect on a thread started by hand, and that thread's apartment
		/// decides whether the clipboard call works.
		/// </summary>
		[STAThread]
		static void CallClipboard()
		{
			Clipboard.SetDataObject(data, true);
		}

		static void ShowDelayedUrl(string url)
		{
			data = url;

			ThreadStart showThis = new ThreadStart(ShowUrl);

			Thread delayedLaunchThread = new Thread(showThis);
			delayedLaunchThread.Start();
		}

		static void ShowUrl()
		{
			// Waits one second before opening the URL, so the readme and tray app start first.
			Thread.Sleep(1000);
			ShowUrl(data);
		}

		static void ShowUrl(string url)
		{
			try 
			{
				// Reads the command registered for opening HTML in a new window and removes the "
				// %1" placeholder so the URL can be passed as the argument.
				RegistryKey htmlFileKey = Registry.ClassesRoot.OpenSubKey("htmlfile\\shell\\opennew\\command");
				if(htmlFileKey != null)
				{
					string filepath = (string)htmlFileKey.GetValue("");
					if (filepath.IndexOf(" %1") != -1)
						filepath = filepath.Substring(0, filepath.IndexOf(" %1"));

					Process.Start(filepath, url);
					htmlFileKey.Close();
				}
			}
			catch
			{
			}
		}


		#endregion /* url stuffs */

		private void AddFirewallException(bool enable)
		{
			try
			{
				Type objType = Type.GetTypeFromProgID("HNetCfg.FwMgr");

				if (objType != null)
				{
					INetFwMgr wfMgr = (INetFwMgr) Activator.CreateInstance(objType);
					Type appType = Type.GetTypeFromProgID("HNetCfg.FwAuthorizedApplication");
					INetFwAuthorizedApplication app = (INetFwAuthorizedApplication)Activator.CreateInstance(appType);

					app.Name = ServiceName;
					app.Enabled = enable;
					// The service exe sits in the install folder beside this installer assembly.
					string path = Context.Parameters["assemblypath"];
					app.ProcessImageFileName = path.Substring(0, path.LastIndexOf("\\") + 1) + AssemblyName;
					app.Scope = NET_FW_SCOPE_.NET_FW_SCOPE_ALL;

					wfMgr.LocalPolicy.CurrentProfile.AuthorizedApplications.Add(app);
				}
			}
			catch
			{
			}
		}

		void ShowUrlInfo(string url)
		{
			data = url;

			ThreadStart clip = new ThreadStart(CallClipboard);

			Thread clipboardThread = new Thread(clip);
			// The clipboard needs a single-threaded apartment, which must be set before Start.
			clipboardThread.SetApartmentState(ApartmentState.STA);
			clipboardThread.Start();
		}
	}
}
