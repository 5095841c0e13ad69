using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using CalnoVik.Licensing;
using CalnoVik.Scripting;
using Xunit;

public class LicensingTests
{
	static bool KeyIsValid(string key) => (bool)typeof(KeyLicense).Assembly.GetType("CalnoVik.Licensing.KeyManager")
		.GetMethod("KeyIsValid", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { key });

	[Fact]
	public void AMissingOrInvalidSettingsKeyGivesABasicLicence()
	{
		foreach (string key in new[] { null, "LMS1-ABCDEFGH-IJKLM-NOP" })
		{
			KeyLicense licence = new KeyLicense(key);
			Assert.Equal(LicenseType.Basic, licence.LicenseType);
			Assert.Equal(Product.None, licence.Product);
			Assert.Null(licence.LicenseKey);
		}
	}

	[Fact]
	public void KeyManagerRefusesMalformedKeys()
	{
		Assert.False(KeyIsValid("LMS1-ABCD"));                 // wrong length
		Assert.False(KeyIsValid("LMS1-ABCDEFG-HIJKLM-NOP"));   // dashes in the wrong places
		Assert.False(KeyIsValid("lms1-abcd#fgh-ijk?m-nop"));   // characters the generator never writes
	}

	[Fact]
	public void TheScriptingEngineIsRefusedWithoutARuntimeLicence()
	{
		Assert.Throws<LicenseException>(() => new ScriptingEngine());
	}
}

public class ScriptRulesTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "scripting" + Guid.NewGuid().ToString("N"));

	public ScriptRulesTests() { Directory.CreateDirectory(dir); }

	public void Dispose() { Directory.Delete(dir, true); }

	// The engine joins paths with backslashes: the file is made where that path points on this system.
	void Make(string windowsPath, string text)
	{
		string path = Path.Combine(dir, windowsPath.Replace('\\', Path.DirectorySeparatorChar));
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
	}

	[Fact]
	public void ScriptSectionsGiveBodyAndAttributes()
	{
		ScriptSection section = new ScriptSection("<vm:script lang=\"vb\" mode=\"x\">Response.Write(1)</vm:script>", 0, 0);
		Assert.Equal("Response.Write(1)", section.Body);
		Assert.Equal("vb", section.Attributes["lang"]);
		Assert.Equal("x", section.Attributes["mode"]);

		Assert.Equal("x = \"a b\"", new ScriptSection("<vm:script>x = \"a b\"</vm:script>", 0, 0).Body);

		ScriptSection open = new ScriptSection("<vm:script>Response.Write(1)", 0, 0);
		Assert.Null(open.Body);
		Assert.Empty(open.Attributes);
	}

	[Fact]
	public void OnlyBareStatementsAreCalledDirectly()
	{
		Assert.True(ScriptingEngine.IsCalledDirectly("x = 1"));
		Assert.False(ScriptingEngine.IsCalledDirectly("Sub A()\r\nEnd Sub"));
		Assert.False(ScriptingEngine.IsCalledDirectly("function f()\r\nend function"));
		Assert.False(ScriptingEngine.IsCalledDirectly("Enum E\r\nA\r\nEnd Enum"));
	}

	[Fact]
	public void IncludesAreReplacedByTheFileForTheClient()
	{
		Make("inc\\head.inc", "HEAD");
		Make("inc\\default\\menu.inc", "DEFAULT");
		Make("inc\\blue\\menu.inc", "BLUE");
		string page = "a<!-- #include file=\"inc/head.inc\" -->b<!--#include file=\"inc/[%client%]/menu.inc\"-->c";

		Assert.Equal("aHEADbBLUEc", ScriptingEngine.ReplaceIncludes(dir, dir, page, "blue"));
		Assert.Equal("aHEADbDEFAULTc", ScriptingEngine.ReplaceIncludes(dir, dir, page, "red"));
		Assert.Equal("no includes", ScriptingEngine.ReplaceIncludes(dir, dir, "no includes", "blue"));
	}
}
