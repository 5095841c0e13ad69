using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

// The form and its dialogs run on the test thread; one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the configuration form as Main creates it, from a copy of LocuraConfiguration.exe in a folder of
// its own beside a copy of the shipped settings file (CalnoVik.Locura/LocuraPersonalMediaServer.exe.VMConfig).
// The form's controls and handlers are reached by their designer names; a background thread answers the
// modal dialogs (message boxes, ItemDialog) that the form opens.
public class FormTests : IDisposable
{
	static readonly string Bin = Path.GetDirectoryName(typeof(FormTests).Assembly.Location);
	static readonly string Shipped = Path.Combine(Bin, "..", "..", "CalnoVik.Locura", "LocuraPersonalMediaServer.exe.VMConfig");
	static readonly string App = Path.Combine(Path.GetTempPath(), "locura-configuration-" + Guid.NewGuid().ToString("N"));
	static readonly string Config = Path.Combine(App, "LocuraPersonalMediaServer.exe.VMConfig");
	static readonly Assembly Program = Copy();
	Form form;

	// The form finds its settings file beside its own assembly, so the program is loaded from the copy.
	static Assembly Copy()
	{
		string output = Path.Combine(Bin, "..", "..", "bin");
		Directory.CreateDirectory(App);
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(App, true);
		foreach (string file in Directory.GetFiles(output, "System.*.dll").Concat(new[] { "LocuraConfiguration.exe", "CalnoVik.Configuration.dll" }.Select(f => Path.Combine(output, f))))
			File.Copy(file, Path.Combine(App, Path.GetFileName(file)));
		// The resources name System.Resources.Extensions 4.0.0.0; LocuraConfiguration.exe.config redirects it to the copy beside the exe.
		AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
			new AssemblyName(e.Name).Name == "System.Resources.Extensions" ? Assembly.LoadFrom(Path.Combine(App, "System.Resources.Extensions.dll")) : null;
		return Assembly.LoadFrom(Path.Combine(App, "LocuraConfiguration.exe"));
	}

	public FormTests()
	{
		File.Copy(Shipped, Config, true);
		File.Delete(Config + ".initial");
		// The folders that the settings name and the form checks: themes under the web root, errors, templates.
		XElement server = Settings().Element("server"), client = Client("Default");
		XElement browser = client.Element("customHandlers").Elements().First(h => (string)h.Attribute("name") == "folderBrowser");
		Directory.CreateDirectory(Local(Dir(server, "wwwroot")) + "Themes/" + (string)client.Attribute("defaultTheme"));
		Directory.CreateDirectory(Local(Dir(server, "errorDir")));
		Directory.CreateDirectory(Local((string)browser.Attribute("templateRoot")) + (string)browser.Attribute("selectedTemplate"));
	}

	public void Dispose() => form?.Dispose();

	static string Local(string path) => path.Replace("[%AppPath%]", App).Replace('\\', '/');
	static string Dir(XElement server, string name) => (string)server.Element("standardDirs").Element(name).Attribute("path");
	static XElement Settings() => XElement.Load(Config).Element("vmSettings").Element("system");
	static XElement Client(string name) => Settings().Element("clients").Elements().Single(c => (string)c.Attribute("name") == name);
	static string[] Clients() => Settings().Element("clients").Elements().Select(c => c.Attribute("name").Value + "=" + (string)c.Attribute("friendlyName")).ToArray();

	T Control<T>(string name) => (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
	string Text(string name) => Control<Control>(name).Text;
	void Select(string tab) => Control<TabControl>("tabSections").SelectedTab = Control<TabPage>(tab);
	void Click(string button) => Control<Button>(button).PerformClick();

	string[] Open(params Func<Form, DialogResult>[] steps) => Open(CalnoVikForm, steps);

	string[] Open(string type, params Func<Form, DialogResult>[] steps)
	{
		form = (Form)Activator.CreateInstance(Program.GetType(type));
		return Answer(form.Show, steps);
	}

	// Both forms the program compiles: the CalnoVik form it starts, and the earlier IXRANEX form.
	const string CalnoVikForm = "CalnoVik.Configuration.UI.LocuraConfiguration", EarlierForm = "IXRANEX.Configuration.UI.LocuraConfiguration";

	// Default counts files in folders and has the earlier form's values; Phone has its own folder browser
	// values, Tablet none.
	static void AddPhoneAndTablet()
	{
		XElement root = XElement.Load(Config);
		XElement clients = root.Descendants("clients").Single();
		XElement[] handlers = clients.Element("client").Descendants("customHandler").ToArray();
		handlers[0].SetAttributeValue("enableFolderCounts", "true");
		handlers[0].SetAttributeValue("audioImageTypes", "cover.jpg");
		foreach (string name in new[] { "photoFileTypes", "audioFileTypes", "videoFileTypes", "photoImageTypes", "audioImageTypes", "videoImageTypes" })
			handlers[1].SetAttributeValue(name, "*.*");
		clients.Add(XElement.Parse(@"<client name=""Phone"" userAgentKeyword=""iPhone"" friendlyName=""Phone Browser""><customHandlers>
			<customHandler name=""folderBrowser"" fileMaxPerPage=""5"" enableFolderCounts=""false"" audioImageTypes=""folder.jpg"" /></customHandlers></client>"),
			XElement.Parse(@"<client name=""Tablet"" userAgentKeyword=""iPad"" />"));
		root.Save(Config);
	}

	// Runs action while a background thread answers each modal dialog it opens with the next step (or Cancel
	// once the steps run out); returns the dialogs' captions.
	static string[] Answer(Action action, params Func<Form, DialogResult>[] steps)
	{
		List<string> seen = new List<string>();
		bool done = false;
		Thread thread = new Thread(() =>
		{
			while (!Volatile.Read(ref done))
			{
				Form dialog = Modal();
				if (dialog == null) { Thread.Sleep(20); continue; }
				// BeginInvoke: a dialog that refuses to close shows a message box before the step returns.
				dialog.BeginInvoke((Action)(() =>
				{
					seen.Add(dialog.Text);
					dialog.DialogResult = seen.Count <= steps.Length ? steps[seen.Count - 1](dialog) : DialogResult.Cancel;
				}));
				while (Modal() == dialog) Thread.Sleep(20);
			}
		}) { IsBackground = true };
		thread.Start();
		try { action(); }
		finally { Volatile.Write(ref done, true); }
		Assert.True(thread.Join(10000));
		return seen.ToArray();
	}

	static Form Modal()
	{
		try { return Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible); }
		catch (InvalidOperationException) { return null; }
	}

	static string Message(Form box) => (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);

	// Fills an ItemDialog's rows (text0, text1, ...) and presses OK.
	static Func<Form, DialogResult> Fill(params string[] values) => dialog =>
	{
		for (int i = 0; i < values.Length; i++)
			dialog.Controls["text" + i].Text = values[i];
		return DialogResult.OK;
	};

	static readonly Func<Form, DialogResult> Yes = d => DialogResult.Yes, No = d => DialogResult.No;

	[Fact]
	public void TabsFillFromTheSettingsFile()
	{
		Assert.Empty(Open());
		XElement server = Settings().Element("server"), debug = server.Element("debug"), client = Client("Default");
		Assert.Equal(
			new[] { server.Attribute("webPort"), server.Attribute("defaultContentType"), server.Attribute("responseChunkSize"), debug.Attribute("logFile"),
				server.Element("standardDirs").Element("wwwroot").Attribute("path"), client.Attribute("friendlyName"), client.Attribute("defaultTheme") }.Select(a => a.Value),
			new[] { "webPort", "defaultContentType", "responseChunkSize", "debugLogFile", "standardDirsWwwRoot", "clientFriendlyName", "clientActiveTheme" }.Select(Text));
		Assert.Equal(debug.Attribute("showErrorDetail").Value, Text("debugShowErrorDetail"), ignoreCase: true);
		Assert.Equal(server.Element("virtualDirs").Elements().Select(d => d.Attribute("directoryName").Value), Control<ListView>("virtualDirs").Items.Cast<ListViewItem>().Select(i => i.Text));
		Assert.Equal(server.Element("vmaId").Elements().Select(t => t.Attribute("fileType").Value), Control<ListBox>("vmaidFileTypes").Items.Cast<string>());
		Assert.Equal(Clients().Select(c => c.Split('=')[0]), Control<ComboBox>("currentClient").Items.Cast<string>());
		Assert.Equal("Default", Text("currentClient"));
	}

	[Fact]
	public void ApplyWritesTheGeneralTabAndANewVirtualDirectory()
	{
		Open();
		Control<TextBox>("webPort").Text = "9091";
		Select("tabDirectories");
		string music = Directory.CreateDirectory(Path.Combine(App, "music")).FullName;
		Assert.Equal(new[] { "Add New Virtual Directory" }, Answer(() => Click("virtualDirsAdd"), Fill("music", music)));
		Assert.Equal(new[] { "Restart Service" }, Answer(() => Click("apply"), No));
		XElement server = Settings().Element("server");
		Assert.Equal("9091", server.Attribute("webPort").Value);
		Assert.Contains(server.Element("virtualDirs").Elements(), d => d.Attribute("directoryName").Value == "music" && d.Attribute("path").Value == music);
	}

	[Fact]
	public void ABlankPortIsRefusedAndNothingIsWritten()
	{
		Open();
		string before = File.ReadAllText(Config), message = null;
		Control<TextBox>("webPort").Text = "";
		Assert.Equal(new[] { "Invalid Values" }, Answer(() => Click("apply"), d => { message = Message(d); return DialogResult.OK; }));
		Assert.Contains(" - Port cannot be blank.", message);
		Assert.Equal(before, File.ReadAllText(Config));
	}

	[Fact]
	public void ALicenceKeyThatKeyManagerRefusesIsRefused()
	{
		Open();
		string before = File.ReadAllText(Config), message = null;
		Select("tabAuthorization");
		string[] key = { "LOC1", "23456789", "ABCDE", "123" };
		for (int i = 0; i < 4; i++)
			Control<TextBox>("licenseKey" + (i + 1)).Text = key[i];
		Assert.Equal(new[] { "Invalid Values" }, Answer(() => Click("apply"), d => { message = Message(d); return DialogResult.OK; }));
		Assert.Contains(" - The license key provided is not valid.", message);
		Assert.Equal(before, File.ReadAllText(Config));
	}

	[Fact]
	public void ClientsAreAddedRenamedAndRemovedWithTheirFriendlyNames()
	{
		Open();
		string[] shipped = Clients();
		string[] defaults = Client("Default").Attributes().Where(a => a.Value != "").Select(a => a.ToString()).ToArray();
		ComboBox current = Control<ComboBox>("currentClient");
		Select("tabClients");
		Assert.Equal(new[] { "Add New Client", "Restart Service" }, Answer(() => { Click("clientAdd"); Click("apply"); }, Fill("Phone", "iPhone", "Phone Browser"), No));
		Assert.Equal(shipped.Concat(new[] { "Phone=Phone Browser" }), Clients());

		// Renamed and applied, then left for another client: the switch saves it under its new name.
		Control<TextBox>("clientName").Text = "Mobile";
		Assert.Equal(new[] { "Restart Service" }, Answer(() => Click("apply"), No));
		Assert.Empty(Answer(() => current.SelectedItem = "Default"));
		Assert.Equal(shipped.Concat(new[] { "Mobile=Phone Browser" }), Clients());

		Assert.Empty(Answer(() => current.SelectedItem = "Mobile"));
		Assert.Equal(new[] { "Remove Client", "Restart Service" }, Answer(() => Click("clientRemove"), Yes, No));
		Assert.Equal(shipped, Clients());
		Assert.Equal(defaults, Client("Default").Attributes().Where(a => a.Value != "").Select(a => a.ToString()));
		Assert.Equal(current.Items.Cast<string>().Last(), current.Text);
	}

	[Fact]
	public void RestoreOriginalPutsTheInitialFileBack()
	{
		File.Copy(Config, Config + ".initial");
		Open();
		string port = Text("webPort");
		Control<TextBox>("webPort").Text = "9092";
		Answer(() => Click("apply"), No);
		Assert.NotEqual(File.ReadAllText(Config + ".initial"), File.ReadAllText(Config));
		Assert.Equal(new[] { "Restore Original Configuration?", "Restart Service" }, Answer(() => Click("restoreOriginal"), Yes, No));
		Assert.Equal(File.ReadAllText(Config + ".initial"), File.ReadAllText(Config));
		Assert.Equal(port, Text("webPort"));
	}

	[Fact]
	public void ACorruptFileIsRestoredFromTheInitialCopyWhenAccepted()
	{
		File.Copy(Config, Config + ".initial");
		File.WriteAllText(Config, "<configuration>");
		Assert.Equal(new[] { "Corrupt Configuration File", "Restore Original Configuration?", "Restart Service" }, Open(Yes, Yes, No));
		Assert.Equal(File.ReadAllText(Config + ".initial"), File.ReadAllText(Config));
		Assert.Equal(Settings().Element("server").Attribute("webPort").Value, Text("webPort"));
	}

	[Theory]
	[InlineData(CalnoVikForm)]
	[InlineData(EarlierForm)]
	public void AClientWithoutOwnValuesShowsDefaultsAfterAnotherClient(string type)
	{
		AddPhoneAndTablet();
		Open(type);
		ComboBox current = Control<ComboBox>("currentClient");
		Assert.Empty(Answer(() => current.SelectedItem = "Phone"));
		Assert.False(Control<CheckBox>("clientEnableFolderCounts").Checked);
		Assert.Empty(Answer(() => current.SelectedItem = "Tablet"));
		Assert.True(Control<CheckBox>("clientEnableFolderCounts").Checked);
		Assert.Equal("20", Text("clientFileMaxPerPage"));
		if (type == CalnoVikForm)
			Assert.Equal("browser", Text("clientFriendlyName"));
		else
			Assert.Equal("cover.jpg", Text("clientFBAudioImageTypes"));
	}

	[Theory]
	[InlineData(CalnoVikForm)]
	[InlineData(EarlierForm)]
	public void AClientsOwnValuesAreCheckedAndSavedWhenItInheritsTheRest(string type)
	{
		AddPhoneAndTablet();
		Open(type);
		Assert.Empty(Answer(() => Control<ComboBox>("currentClient").SelectedItem = "Tablet"));
		CheckBox counts = Control<CheckBox>("clientEnableFolderCounts");
		counts.ForeColor = Color.Black;
		counts.Checked = false;
		Assert.Equal(new[] { "Restart Service" }, Answer(() => Click("apply"), No));
		Assert.Equal("false", (string)Client("Tablet").Descendants("customHandler").Single(h => (string)h.Attribute("name") == "folderBrowser").Attribute("enableFolderCounts"));

		// The height is the client's own while the width is inherited: it is still checked.
		string before = File.ReadAllText(Config), message = null;
		TextBox height = Control<TextBox>("clientHeight");
		height.ForeColor = Color.Black;
		height.Text = "tall";
		Assert.Equal(new[] { "Invalid Values" }, Answer(() => Click("apply"), d => { message = Message(d); return DialogResult.OK; }));
		Assert.Contains("The value of Height is incorrect.", message);
		Assert.Equal(before, File.ReadAllText(Config));
	}

	[Theory]
	[InlineData(CalnoVikForm, new[] { "Mobile", "mob", "Mobile Browser" })]
	[InlineData(EarlierForm, new[] { "Mobile", "mob" })]
	public void AddingAClientKeepsTheShownClientsEdits(string type, string[] values)
	{
		AddPhoneAndTablet();
		Open(type);
		Select("tabClients");
		Control<TextBox>("clientWidth").Text = "640";
		Assert.Equal(new[] { "Add New Client", "Restart Service" }, Answer(() => { Click("clientAdd"); Click("apply"); }, Fill(values), No));
		Assert.Equal("640", (string)Client("Default").Attribute("width"));
		Assert.Equal("Mobile", (string)Client("Mobile").Attribute("name"));
	}

	[Theory]
	[InlineData("CalnoVik.Configuration.UI")]
	[InlineData("IXRANEX.Configuration.UI")]
	public void ItemDialogsRefuseANumberRowThatIsNotANumberAndKeepTheirButtonsBelowTheRows(string space)
	{
		using (Form dialog = (Form)Activator.CreateInstance(Program.GetType(space + ".ItemDialog"), "Size"))
		{
			dialog.GetType().GetMethod("AddItem", new[] { typeof(string), typeof(string), typeof(int), Program.GetType(space + ".ValidationTypes") })
				.Invoke(dialog, new object[] { "Width", "wide", 10, Enum.Parse(Program.GetType(space + ".ValidationTypes"), "Double") });
			bool below = false;
			Assert.Equal(new[] { "Size", "Invalid Info", "Size" }, Answer(() => dialog.ShowDialog(), d => { below = d.Controls["ok"].Top > d.Controls["text0"].Bottom; return DialogResult.OK; }, d => DialogResult.OK));
			Assert.True(below);
		}
	}
}
