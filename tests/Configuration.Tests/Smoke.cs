using Xunit;
public class Smoke { [Fact] public void Runs() { Assert.Equal("VMConfig", CalnoVik.Configuration.XmlSettingsParser.FileExtension); } }
