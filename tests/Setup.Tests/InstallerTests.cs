using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

// Runs CalnoVik.Setup's installer through the InstallUtil stand-in (stubs/InstallHost) on a copy of
// the settings file in a temporary folder; a background thread answers each dialog it opens.
public class InstallerTests : IDisposable
{
	static readonly string Bin = Path.GetDirectoryName(typeof(InstallerTests).Assembly.Location);
	static readonly string Fixture = Path.Combine(Bin, "..", "..", "CalnoVik.Locura", "LocuraPersonalMediaServer.exe.VMConfig");
	readonly string dir = Path.Combine(Path.GetTempPath(), "setup-" + Guid.NewGuid().ToString("N"));
	string Config => Path.Combine(dir, "LocuraPersonalMediaServer.exe.VMConfig");
	string Setup => Path.Combine(dir, "CalnoVik.Setup.dll");

	public InstallerTests()
	{
		Directory.CreateDirectory(dir);
		foreach (string dll in new[] { "CalnoVik.Setup.dll", "CalnoVik.Configuration.dll" })
			File.Copy(Path.Combine(Bin, dll), Path.Combine(dir, dll));
		File.Copy(Fixture, Config);
	}

	public void Dispose() => Directory.Delete(dir, true);

	// Answers the dialogs in turn: each step fills the open dialog and says whether to press OK.
	static List<string> Answer(params Func<Form, bool>[] steps)
	{
		List<string> shown = new List<string>();
		new Thread(() =>
		{
			foreach (Func<Form, bool> step in steps)
			{
				Form form = null;
				while (form == null)
				{
					Thread.Sleep(50);
					try { form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible); }
					catch (InvalidOperationException) { } // the collection changed while read
				}
				form.Invoke((Action)(() =>
				{
					shown.Add(form.GetType().Name);
					((Button)(step(form) ? form.AcceptButton : form.CancelButton)).PerformClick();
				}));
				while (form.Visible) Thread.Sleep(50);
			}
		}) { IsBackground = true }.Start();
		return shown;
	}

	static bool Fill(Form form, params string[] nameValues)
	{
		for (int i = 0; i < nameValues.Length; i += 2)
			form.Controls[nameValues[i]].Text = nameValues[i + 1];
		return true;
	}

	void Install(string fileFolder, List<string> expectedDialogs)
	{
		List<string> shown = Answer(
			f => Fill(f, "photoFolder", "/m/photo", "audioFolder", "/m/audio", "videoFolder", "/m/video", "fileFolder", fileFolder),
			f => false,
			f => true,
			f => { ((NumericUpDown)f.Controls["port"]).Value = 8080; return Fill(f, "vmaid", "abcd"); },
			f => Fill(f, "key", "typed-key"));
		// ServiceController has no Service Control Manager under Mono: Install stops at the service restart.
		Assert.Throws<NotImplementedException>(() => InstallHost.Main(new[] { Setup }));
		Assert.Equal(expectedDialogs, shown);
	}

	static XElement Read(string path) => XElement.Load(path);

	[Fact]
	public void InstallWritesTheChosenSettingsAndTheInitialCopy()
	{
		Install("/m/files", new List<string> { "MediaFoldersDialog", "WebSettingsDialog", "MediaFoldersDialog", "WebSettingsDialog", "LicenseKeyDialog" });

		XElement expected = Read(Fixture);
		XElement server = expected.Descendants("server").Single();
		server.SetAttributeValue("webPort", "8080");
		server.Element("license").SetAttributeValue("key", "typed-key");
		server.Element("license").SetAttributeValue("vmaid", "abcd");
		foreach (XElement vDir in server.Element("virtualDirs").Elements().Take(3))
			vDir.SetAttributeValue("path", "/m/" + vDir.Attribute("directoryName").Value);
		server.Element("virtualDirs").Add(new XElement("virtualDir", new XAttribute("directoryName", "file"), new XAttribute("path", "/m/files")));
		Assert.Equal(expected.ToString(), Read(Config).ToString());
		Assert.Equal(File.ReadAllText(Config), File.ReadAllText(Config + ".initial"));
	}

	[Fact]
	public void InstallWithNoFileFolderAddsNoFileEntry()
	{
		Install("", new List<string> { "MediaFoldersDialog", "WebSettingsDialog", "MediaFoldersDialog", "WebSettingsDialog", "LicenseKeyDialog" });
		Assert.DoesNotContain(Read(Config).Descendants("virtualDir"), d => d.Attribute("directoryName").Value == "file");
	}

	[Fact]
	public void CancellingTheFirstDialogCancelsTheInstall()
	{
		string before = File.ReadAllText(Config);
		List<string> shown = Answer(f => false);
		Assert.Throws<System.Configuration.Install.InstallException>(() => InstallHost.Main(new[] { Setup }));
		Assert.Equal(new List<string> { "MediaFoldersDialog" }, shown);
		Assert.Equal(before, File.ReadAllText(Config));
	}

	[Fact]
	public void UninstallDeletesItsFilesAndKeepsTheSettings()
	{
		string[] files = { "CalnoVik.Setup.InstallState", "a.tmp", "LocuraPersonalMediaServer.exe.VMConfig.backup",
			"LocuraPersonalMediaServer.exe.VMConfig.initial", "LocuraPersonalMediaServer.exe.log" };
		foreach (string file in files)
			File.WriteAllText(Path.Combine(dir, file), "x");
		InstallHost.Main(new[] { "/u", Setup });
		Assert.All(files, f => Assert.False(File.Exists(Path.Combine(dir, f)), f));
		Assert.True(File.Exists(Config));
	}
}
