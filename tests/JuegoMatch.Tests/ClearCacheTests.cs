using System.IO;
using Torravan;
using Xunit;

// Clear cache (Title options): the asset-bundle downloads are cancelled, then the cache folder is emptied.
public class ClearCacheTests : GameTest
{
	[Fact]
	public void Cancel_downloads_then_clear_empties_the_cache()
	{
		string file = FileUtils.AssetBundleFileRoot + "ui/a.unity3d";
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, "bundle");
		AssetBundleLoader.Create(root).CancelDownload();
		FileUtils.ClearCacheAsync().Join();
		Assert.Empty(Directory.GetFileSystemEntries(FileUtils.CacheDir));
	}
}
