using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using CalnoVik.Configuration;
using CalnoVik.Locura;
using CalnoVik.Web;
using Xunit;

// The service program as it is built into the common output folder bin/, with its settings file,
// error pages and web root beside it. Paths in the settings use backslashes (run with MONO_IOMAP=all).
public class ServiceTests
{
	static readonly string Bin = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ServiceTests).Assembly.Location), "..", "..", "bin"));

	// Read as the form reads it: the service exe's path gives [%AppPath%], its name + ".VMConfig" the file.
	static SettingsManager Read()
	{
		string exe = Path.Combine(Bin, "LocuraPersonalMediaServer.exe");
		Assert.True(File.Exists(exe));
		SettingsManager manager = new SettingsManager("system", exe);
		manager.ReadSettings(new XmlSettingsParser(exe + ".VMConfig"));
		return manager;
	}

	static Settings[] All(SettingsList list)
	{
		System.Collections.Generic.List<Settings> all = new System.Collections.Generic.List<Settings>();
		foreach (Settings s in list) all.Add(s);
		return all.ToArray();
	}

	[Fact]
	public void ServiceConstructedAsMainDoesIsRefusedByTheLicenceCheck()
	{
		Assert.Throws<LicenseException>(() => new WebService());
	}

	// Each read below is the server's own call (WebServer, HttpConnection, HttpRequest, HttpResponse,
	// HttpServerUtility, ClientSettings), with its required flags and ranges.
	[Fact]
	public void ServerReadsEverySettingItNeeds()
	{
		SettingsManager m = Read();
		Settings server = m.GetSettings("//system", null, "server");
		Assert.InRange((int)server.GetValue("webPort", true, true, typeof(int), 1, 65536), 1025, 65535);
		Assert.Equal("", server.ChildList["license"][0]["key"]);
		Assert.Equal("", m.GetSettings("//system/server", null, "license")["vmaid"]);
		Assert.Equal("vmsp", m.GetSettings("//system", null, "scripting")["fileType"]);
		Assert.All(All(m.GetSettingsList("//system/server/vmaId")), s => Assert.NotNull(s["fileType"]));
		Assert.Equal(4096, server.GetValue("responseChunkSize", false, true, typeof(int), 512, 65536));
		Assert.Equal("application/octet-stream", server.GetValue("defaultContentType", false, true, typeof(string), 1, 255));
		string detail = (string)m.GetSettings("//system/server", null, "debug").GetValue("showErrorDetail", true, false, typeof(string), 0, 0, "never");
		Enum.Parse(typeof(WebServer).Assembly.GetType("CalnoVik.Web.ShowErrorDetail", true), detail, true);

		string errorDir = (string)m.GetSettings("//system/server/standardDirs", null, "errorDir").GetValue("path", false, true, typeof(string), 0, 255);
		foreach (int code in new[] { 302, 400, 401, 403, 404, 500 })
			Assert.Contains("<!-- Extra Message -->", File.ReadAllText(errorDir + code + ".htm"));
		string wwwroot = (string)m.GetSettings("//system/server/standardDirs", null, "wwwroot").GetValue("path", false, true, typeof(string), 1, 255);
		Assert.All(All(m.GetSettingsList("//system/server/defaultFiles")),
			f => Assert.True(File.Exists(wwwroot + f.GetValue("name", false, true, typeof(string), 0, 255))));

		string[] dirs = All(m.GetSettingsList("//system/server/virtualDirs"))
			.Select(d => { d.GetValue("path", false, true, typeof(string), 1, 255); return (string)d.GetValue("directoryName", false, true, typeof(string), 1, 255); }).ToArray();
		Assert.Equal(new[] { "photo", "audio", "video" }, dirs);

		// One definition per handler class, each loadable by assembly and class name as HttpConnection does.
		Settings[] handlers = All(m.GetSettingsList("//system/server/customHandlers")).ToArray();
		Type[] classes = handlers.Select(h => System.Reflection.Assembly.Load((string)h.GetValue("assemblyName", false, true))
			.GetType((string)h.GetValue("className", false, true), true)).ToArray();
		Type[] all = typeof(CalnoVik.Web.Handlers.FolderBrowserHandler).Assembly.GetTypes()
			.Where(t => t.IsSubclassOf(typeof(CustomWebHandler)) && !t.IsAbstract).ToArray();
		Assert.Equal(all.OrderBy(t => t.Name), classes.OrderBy(t => t.Name));
		Assert.Equal(handlers.Length, handlers.Select(h => ((string)h.GetValue("fileType", false, true)).ToLower()).Distinct().Count());
		Assert.All(handlers, h => Assert.All(h["allowedDirs"].Split(';'), d => Assert.Contains(d.Substring(1), dirs)));

		// ClientSettings reads fileTypes only before customHandlers, and matches handlers to definitions by name.
		Settings client = All(m.GetSettings("//system", null, "clients").ChildList).Single(c => c["name"] == "Default");
		Assert.Equal(new[] { "fileTypes", "customHandlers" }, All(client.ChildList).Select(s => s.Name));
		Assert.Equal(new[] { "photo", "audio", "video", "file" }, All(client.ChildList[0].ChildList)
			.Select(t => t["filePattern"] != null && t["thumbnailFilePattern"] != null ? t.Name : null));
		Settings[] clientHandlers = All(client.ChildList[1].ChildList).ToArray();
		Assert.All(clientHandlers, c => Assert.Contains(handlers, h => h["name"].ToLower() == c["name"].ToLower()));
		Settings browser = clientHandlers.Single(c => c["name"] == "folderBrowser");
		Assert.True(Directory.Exists(browser["templateRoot"] + browser["selectedTemplate"]));
		Assert.True(Convert.ToInt32(browser["fileMaxPerPage"]) > 0 && Convert.ToInt32(browser["directoryMaxPerPage"]) > 0);
	}

	// The configuration form's Load* reads and IsValid* checks on the same file.
	[Fact]
	public void FormReadsAndAcceptsEverySetting()
	{
		SettingsManager m = Read();
		Settings debug = m.GetSettings("//system/server", null, "debug");
		Assert.True(new DirectoryInfo(debug["logFile"]).Parent.Exists);
		Assert.False(bool.Parse((string)debug.GetValue("logConnections", true)));
		Assert.True(Directory.Exists(m.GetSettings("//system/server/standardDirs", null, "errorDir")["path"]));
		string wwwroot = m.GetSettings("//system/server/standardDirs", null, "wwwroot")["path"];
		Settings client = m.GetSettings("//system", null, "clients").ChildList[0];
		Assert.Contains(client["defaultTheme"], Directory.GetDirectories(wwwroot + "Themes").Select(Path.GetFileName));
		Assert.True(int.Parse(client["width"]) > 0 && int.Parse(client["height"]) > 0);
		Settings rss = All(client.ChildList[1].ChildList).Single(c => c["name"] == "RssBuilder");
		Assert.NotNull(rss.GetValue("randomizeMax", true));
		Assert.False(bool.Parse(client.ChildList[1].ChildList[0]["enableFolderCounts"]));
	}
}
