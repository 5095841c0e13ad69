using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using CalnoVik.Configuration;
using CalnoVik.Scripting;
using CalnoVik.Web;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

public class HandlerTests
{
	static readonly string Repo = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(HandlerTests).Assembly.Location), "..", ".."));

	static SettingsManager ShippedSettings()
	{
		SettingsManager manager = new SettingsManager("system", Path.Combine(Repo, "CalnoVik.Locura", "LocuraPersonalMediaServer.exe"));
		manager.ReadSettings(new XmlSettingsParser(Path.Combine(Repo, "CalnoVik.Locura", "LocuraPersonalMediaServer.exe.VMConfig")));
		return manager;
	}

	static Settings Named(SettingsList list, string name)
	{
		foreach (Settings entry in list)
			if (entry["name"] == name) return entry;
		return null;
	}

	static CustomHandlerDefinition Definition(string name, string fileType, string assemblyName, string className)
	{
		// The constructor is internal: HttpRequest.SetCustomHandlers builds it from these values.
		return (CustomHandlerDefinition)Activator.CreateInstance(typeof(CustomHandlerDefinition), BindingFlags.NonPublic | BindingFlags.Instance, null,
			new object[] { name, fileType, assemblyName, className, false, null }, null);
	}

	// HttpConnection.ProcessRequest: Assembly.Load(AssemblyName), CreateInstance(ClassName) with context, settings, definition.
	// The context is null: no HttpContext can be made here (its HttpRequest is licensed too), and LicensedClass refuses before it is read.
	static Exception LoadLikeHttpConnection(SettingsManager manager, CustomHandlerDefinition definition)
	{
		Assembly assembly = Assembly.Load(definition.AssemblyName);
		Exception e = Assert.Throws<TargetInvocationException>(() => assembly.CreateInstance(definition.ClassName, false,
			BindingFlags.CreateInstance, null, new object[] { null, manager, definition }, null, null));
		return e.InnerException;
	}

	[Fact]
	public void EveryShippedHandlerEntryReachesItsConstructorAndIsRefusedALicence()
	{
		SettingsManager manager = ShippedSettings();
		SettingsList entries = manager.GetSettingsList("//system/server/customHandlers");
		Assert.Equal(5, entries.Count);
		foreach (Settings entry in entries)
		{
			CustomHandlerDefinition definition = Definition(entry["name"], entry["fileType"], entry["assemblyName"], entry["className"]);
			Exception refusal = LoadLikeHttpConnection(manager, definition);
			Assert.IsType<LicenseException>(refusal);
			Assert.Contains(definition.ClassName + "..ctor", refusal.StackTrace);
		}
	}

	[Fact]
	public void EarlierVersionHandlersAreJoinedAndRefusedALicence()
	{
		SettingsManager manager = ShippedSettings();
		string[] names = { "FolderBrowserHandler", "PlaylistBuilder", "RssBuilder", "ImageProcessor", "ZipCreator" };
		foreach (string name in names)
			Assert.IsType<LicenseException>(LoadLikeHttpConnection(manager, Definition(name, "x", "IXRANEX.Web.Handlers", "IXRANEX.Web.Handlers." + name)));
	}

	[Fact]
	public void ZipCreatorStoresFilesUnderTheirPathRelativeToTheFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "zip" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "sub"));
		try
		{
			File.WriteAllText(Path.Combine(dir, "a.txt"), "first");
			File.WriteAllText(Path.Combine(dir, "sub", "b.txt"), "second file");
			FileSystemInfo[] files = { new FileInfo(Path.Combine(dir, "a.txt")), new FileInfo(Path.Combine(dir, "sub", "b.txt")) };
			MemoryStream output = new MemoryStream();
			CalnoVik.Web.Handlers.ZipCreator.CompressZip(output, files, CalnoVik.Web.Handlers.ZipFilePathInfoType.RelativePath, dir);

			ZipFile zip = new ZipFile(new MemoryStream(output.ToArray()));
			Assert.Equal(new[] { "a.txt", "sub/b.txt" }, zip.Cast<ZipEntry>().Select(e => e.Name.TrimStart('/')).ToArray());
			ZipEntry second = zip.GetEntry(zip.Cast<ZipEntry>().ElementAt(1).Name);
			Assert.True(zip.TestArchive(true));
			Assert.Equal("second file", new StreamReader(zip.GetInputStream(second)).ReadToEnd());
		}
		finally
		{
			Directory.Delete(dir, true);
		}
	}

	[Fact]
	public void ShippedTemplateHasAViewForEachFolderTheBrowserServes()
	{
		SettingsManager manager = ShippedSettings();
		Settings browser = Named(manager.GetSettingsList("//system/server/customHandlers"), "folderBrowser");
		Settings client = Named(manager.GetSettingsList("//system/clients/client/customHandlers"), "folderBrowser");
		Assert.Equal(@"[%AppPath%]\templates\", client.GetValue("templateRoot", true));
		foreach (string dir in browser["allowedDirs"].Split(';'))
		{
			// Template.Read: templateRoot + selectedTemplate + "\" + section (virtual directory) + view (requested title) + ".vmfbt".
			string path = Path.Combine(Repo, "CalnoVik.Locura", "templates", client["selectedTemplate"], dir.TrimStart('/') + "index.vmfbt");
			string text = File.ReadAllText(path);
			ScriptSection section = new ScriptSection(text.Substring(text.IndexOf("<vm:section")), 1, 0);
			Assert.Equal("directory", section.Attributes["type"]);
			ScriptSection forEach = new ScriptSection(section.Body.Substring(section.Body.IndexOf("<vm:forEach")), 2, 0);
			ScriptSection script = new ScriptSection(forEach.Body.Substring(forEach.Body.IndexOf("<vm:script")), 3, 0);
			Assert.Contains("Current.Directory.Name", script.Body);
			Assert.True(ScriptingEngine.IsCalledDirectly(script.Text));
		}
	}
}
