/*
 * Stand-in for InstallUtil, whose Mono counterpart never sets Installer.Context and so cannot pass
 * "assemblypath". Usage: InstallHost.exe [/u] <assembly>. It loads the assembly, creates each
 * [RunInstaller(true)] Installer in it, gives it a Context whose assemblypath is the assembly's full
 * path written with backslashes, as InstallUtil passes it on Windows (set directly: Mono's
 * InstallContext lowercases command-line values), and calls Install, or Uninstall with /u.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;

public static class InstallHost
{
	[STAThread]
	public static void Main(string[] args)
	{
		string file = Path.GetFullPath(args[args.Length - 1]);
		foreach (Type type in Assembly.LoadFrom(file).GetTypes())
		{
			RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
			if (run != null && run.RunInstaller)
			{
				Installer installer = (Installer)Activator.CreateInstance(type);
				installer.Context = new InstallContext();
				installer.Context.Parameters["assemblypath"] = file.Replace('/', '\\');
				if (args[0] == "/u")
				{
					installer.Uninstall(null);
				}
				else
				{
					installer.Install(new Hashtable());
				}
			}
		}
	}
}
