using System;
using System.IO;
using CalnoVik.Configuration;
using Xunit;

public class SettingsTests : IDisposable
{
	const string Xml = @"<?xml version=""1.0""?>
<configuration>
	<vmSettings>
		<system>
			<!-- The web server -->
			<server webPort=""8080"" badPort=""99999"" defaultContentType=""text/html"">
				<license key="""" vmaid=""abc"" />
				<standardDirs>
					<wwwroot path=""[%AppPath%]\wwwroot"" />
				</standardDirs>
				<virtualDirs>
					<dir name=""photo"" path=""C:\Photos"" />
					<dir name=""audio"" path=""C:\Audio"" />
				</virtualDirs>
			</server>
		</system>
	</vmSettings>
</configuration>";

	readonly string dir = Path.Combine(Path.GetTempPath(), "cfg" + Guid.NewGuid().ToString("N"));
	readonly string file;

	public SettingsTests()
	{
		Directory.CreateDirectory(dir);
		file = Path.Combine(dir, "Server.exe.VMConfig");
		File.WriteAllText(file, Xml);
	}

	public void Dispose() { Directory.Delete(dir, true); }

	SettingsManager Read()
	{
		SettingsManager manager = new SettingsManager("system", Path.Combine(dir, "Server.exe"));
		manager.ReadSettings(new XmlSettingsParser(file));
		return manager;
	}

	[Fact]
	public void ReadsPathsChildListsAndTypedValues()
	{
		SettingsManager manager = Read();
		Settings server = manager.GetSettings("//system", null, "server");
		Assert.Equal(" The web server ", server.Description);
		Assert.Equal(8080, server.GetValue("webPort", true, true, typeof(int), 1, 65536, 80));
		Assert.Equal("abc", server.ChildList["license"][0]["vmaid"]);
		SettingsList dirs = manager.GetSettingsList("//system/server/virtualDirs");
		Assert.Equal(2, dirs.Count);
		Assert.Equal(@"C:\Audio", dirs.GetSettingsMatch("name", "audio")["path"]);
		string root = (string)manager.GetSettings("//system/server/standardDirs", null, "wwwroot").GetValue("path");
		Assert.Equal(dir + @"\wwwroot", root);
		Assert.Equal(@"[%AppPath%]\wwwroot", manager.GetSettings("//system/server/standardDirs", null, "wwwroot").GetValue("path", true));
	}

	[Fact]
	public void GetValueAppliesRangeTypeAndDefault()
	{
		Settings server = Read().GetSettings("//system", null, "server");
		// Out of range or not a number: the default only stands in for a value that does not convert.
		Assert.Equal(99999, server.GetValue("badPort", true, true, typeof(int), 1, 65536, 80));
		Assert.Throws<Exception>(() => server.GetValue("badPort", true, true, typeof(int), 1, 65536));
		Assert.Equal(80, server.GetValue("defaultContentType", true, true, typeof(int), 1, 65536, 80));
		Assert.Throws<Exception>(() => server.GetValue("defaultContentType", true, true, typeof(int)));
		Assert.Equal(80, server.GetValue("missing", true, true, typeof(int), 1, 65536, 80));
		Assert.Throws<Exception>(() => server.GetValue("missing", true, true));
		Assert.Null(server.GetValue("missing"));
		Assert.Throws<Exception>(() => server.GetValue("defaultContentType", true, true, typeof(string), 1, 5));
		// A date that does not convert falls back to the default; without a type the length is checked.
		Assert.Equal(DateTime.MinValue, server.GetValue("defaultContentType", true, true, typeof(DateTime), 1, 5, DateTime.MinValue));
		Assert.Equal("text/html", server.GetValue("defaultContentType", true, true, null, 1, 20, "none"));
		Assert.Throws<Exception>(() => server.GetValue("defaultContentType", true, true, null, 1, 5));
	}

	[Fact]
	public void ReplacingAChildListIsReportedAndSearchesSkipMissingAttributes()
	{
		Settings settings = new Settings("server");
		SettingsChangeType change = SettingsChangeType.SettingAdded;
		settings.SettingChanged += (sender, e) => change = e.ChangeType;
		settings.ChildList = new SettingsList();
		Assert.Equal(SettingsChangeType.SettingChanged, change);
		settings.ChildList = settings.ChildList;
		Assert.Equal(SettingsChangeType.SettingUnchanged, change);

		SettingsList dirs = Read().GetSettingsList("//system/server/virtualDirs");
		Assert.Null(dirs.GetSettingsMatch("label", "photos"));
	}

	[Fact]
	public void ParameterlessReadTakesEveryEnvironmentAndParameterlessWriteSavesWhatWasRead()
	{
		XmlSettingsParser parser = new XmlSettingsParser(file);
		SettingsList all = parser.ReadSettings();
		Assert.Equal("vmSettings", all[0].Name);
		Assert.Equal("system", all[0].ChildList[0].Name);

		SettingsManager manager = new SettingsManager("system", Path.Combine(dir, "Server.exe"));
		manager.ReadSettings(parser);
		manager.GetSettings("//system", null, "server").Set("webPort", "9091");
		parser.WriteSettings();
		Assert.Equal("9091", Read().GetSettings("//system", null, "server")["webPort"]);
	}

	[Fact]
	public void UnknownPathsAndMissingEnvironmentThrow()
	{
		Assert.Throws<Exception>(() => Read().GetSettingsList("//system/nothing"));
		SettingsManager other = new SettingsManager("other", Path.Combine(dir, "Server.exe"));
		Assert.Throws<Exception>(() => other.ReadSettings(new XmlSettingsParser(file)));
		Assert.Throws<FileNotFoundException>(() => Read().ReadSettings(new XmlSettingsParser(file + ".none")));
	}

	[Fact]
	public void WriteSettingsSavesChangesAndKeepsBackup()
	{
		SettingsManager manager = Read();
		Settings server = manager.GetSettings("//system", null, "server");
		server.Set("webPort", "9090");
		SettingsList dirs = manager.GetSettingsList("//system/server/virtualDirs");
		Settings video = new Settings("dir");
		video.Add("name", "video");
		video.Add("path", @"[%AppPath%]\Video");
		manager.AttachSettings(video, dirs);
		manager.WriteSettings(new XmlSettingsParser(file));

		Assert.Equal(Xml, File.ReadAllText(file + ".backup"));
		SettingsManager again = Read();
		Assert.Equal("9090", again.GetSettings("//system", null, "server")["webPort"]);
		Assert.Equal(" The web server ", again.GetSettings("//system", null, "server").Description);
		SettingsList written = again.GetSettingsList("//system/server/virtualDirs");
		Assert.Equal(3, written.Count);
		Assert.Equal(@"[%AppPath%]\Video", written.GetSettingsMatch("name", "video").GetValue("path", true));
		Assert.Contains(@"path=""[%AppPath%]\wwwroot""", File.ReadAllText(file));
	}
}
