using System;
using System.IO;
using System.Text;
using CalnoVik.Common;
using CalnoVik.Common.MetaData;
using Xunit;

public class CommonTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "common" + Guid.NewGuid().ToString("N"));

	public CommonTests() { Directory.CreateDirectory(dir); }

	public void Dispose() { Directory.Delete(dir, true); }

	string Make(string relative, string text)
	{
		string path = Path.Combine(dir, relative);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
		return path;
	}

	[Fact]
	public void SizeNamesPickTheUnitAndPlural()
	{
		Assert.Equal("1 byte", Stringifier.ConvertBytesToSizeName(1));
		Assert.Equal("0 bytes", Stringifier.ConvertBytesToSizeName(0));
		Assert.Equal("1 kilobyte", Stringifier.ConvertBytesToSizeName(1024));
		Assert.Equal("1.5 kilobytes", Stringifier.ConvertBytesToSizeName(1536));
		Assert.Equal("2 megabytes", Stringifier.ConvertBytesToSizeName(2L << 20));
		Assert.Equal("3 gigabytes", Stringifier.ConvertBytesToSizeName(3L << 30));
	}

	[Fact]
	public void ShortenedTextCutsAtLengthOrAroundSeparators()
	{
		Assert.Equal("abc...", Stringifier.GetShortenedLongText("abcdef", 3));
		Assert.Equal("abc", Stringifier.GetShortenedLongText("abc", 3));
		Assert.Null(Stringifier.GetShortenedLongText(null, 3));
		Assert.Equal(@"a\...\e", Stringifier.GetShortenedLongText(@"a\b\c\d\e", 5, @"\", 1, 1));
		Assert.Equal(@"a\b\...\d\e", Stringifier.GetShortenedLongText(@"a\b\c\d\e", 5, @"\", 2, 2));
		Assert.Equal(@"a\b\c", Stringifier.GetShortenedLongText(@"a\b\c", 2, @"\", 3, 1));
		Assert.Equal(@"a\b", Stringifier.GetShortenedLongText(@"a\b", 9, @"\", 1, 1));
	}

	[Fact]
	public void DirectoryAndFileDetailMatchPatterns()
	{
		Make("music/a.mp3", "x");
		Make("music/deep/b.mp3", "x");
		Make("music/deep/b.wma", "x");
		Make("photos/c.jpg", "x");
		Directory.CreateDirectory(Path.Combine(dir, "empty"));
		string[] audio = { "*.mp3", "*.wma", "b.*" };
		DirectoryDetail folders = new DirectoryDetail(new DirectoryInfo(dir));

		FileSystemInfo[] top = folders.GetFileSystemObjects(audio);
		Assert.Equal(new[] { "music" }, Array.ConvertAll(top, f => f.Name));
		Assert.Equal(2, folders.GetFileSystemObjects(audio, true).Length);
		Assert.True(folders.ContainsMatchingFiles(audio));
		Assert.False(new DirectoryDetail(new DirectoryInfo(Path.Combine(dir, "photos"))).ContainsMatchingFiles(audio));
		// A file is counted once for every pattern it matches.
		Assert.Equal(5, folders.GetMatchingFilesCount(audio, true));
		Assert.Equal(0, folders.GetMatchingFilesCount(audio, false));

		FileDetail files = new FileDetail(new DirectoryInfo(Path.Combine(dir, "music")));
		Assert.Equal(new[] { "a.mp3" }, Array.ConvertAll(files.GetFileSystemObjects(audio), f => f.Name));
		Assert.Equal(new[] { "a.mp3", "b.mp3", "b.wma" }, Array.ConvertAll(files.GetFileSystemObjects(audio, true), f => f.Name));
		Assert.True(folders.HasChanged(DateTime.Now.AddMinutes(-5), true));
		Assert.False(folders.HasChanged(DateTime.Now.AddMinutes(5), true));
	}

	[Fact]
	public void RelativeFileNamesResolveAgainstRootCurrentAndParent()
	{
		Assert.Equal(@"C:\x.txt", FileObject.GetRelativeFilename(@"\root", @"\root\sub", @"C:\x.txt"));
		Assert.Equal(@"\root\inc.txt", FileObject.GetRelativeFilename(@"\root\", @"\root\sub", @"\inc.txt"));
		Assert.Equal(@"\root\sub\inc.txt", FileObject.GetRelativeFilename(@"\root\", @"\root\sub", "inc.txt"));
		Assert.Equal(@"\root\sub\inc.txt", FileObject.GetRelativeFilename(@"\root\", @"\root\sub\", "inc.txt"));
		Make("inc.txt", "included text");
		string sub = Path.GetDirectoryName(Make("sub/page.txt", ""));
		string parentFile = FileObject.GetRelativeFilename(dir, sub, @"..\inc.txt");
		Assert.Equal(dir + @"\inc.txt", parentFile);
		Assert.Equal("included text", FileObject.GetFileText(Path.Combine(dir, "inc.txt")));
	}

	static string Mp4(string title)
	{
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mp4");
		byte[] tail = Encoding.Default.GetBytes("*ab" + title);
		byte[] file = new byte[600];
		for (int i = 0; i < 400; i++) file[i] = (byte)'z';
		Array.Copy(tail, 0, file, 400, tail.Length);
		File.WriteAllBytes(path, file);
		return path;
	}

	[Fact]
	public void Mp4TitleIsReadFromTheFileEnd()
	{
		string path = Mp4("My Movie 2");
		Assert.Equal("My Movie 2", new VideoMP4MetaDataReader(path).MetaItems["title"]);
		File.Delete(path);
		path = Mp4("\u0001\u0002#$%&ab");
		Assert.Null(new VideoMP4MetaDataReader(path).MetaItems["title"]);
		File.Delete(path);
		path = Mp4("!!!!ab");
		Assert.Null(new VideoMP4MetaDataReader(path).MetaItems["title"]);
		File.WriteAllText(path, "short");
		Assert.Equal(0, new VideoMP4MetaDataReader(path).MetaItems.Count);
		File.Delete(path);
	}
}
