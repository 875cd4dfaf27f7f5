using System.Collections.Generic;
using System.IO;
using System.Linq;
using FOX3api;
using Xunit;

// Asset-bundle versions; master data list, version diff, table download and dispatch, protobuf read and the saved copy.
public class MasterDataTests : GameTest
{
	static Dictionary<string, HttpGetMasterDataItem> List(params (string name, string md5, int length)[] items) =>
		items.ToDictionary(i => i.name, i => new HttpGetMasterDataItem { md5 = i.md5, length = i.length });

	static string[] Names(MasterDataVersionManager v) => v.needUpdateList.Select(i => i.name).OrderBy(n => n).ToArray();

	// VersionManager.Import: new, changed (md5 or size) and never-updated items are queued, updated
	// unchanged ones kept, missing ones erased.
	[Fact]
	public void Version_import_queues_new_and_changed_tables()
	{
		var v = new MasterDataVersionManager();
		v.Clear();
		v.Import(List(("a", "1", 10), ("b", "2", 10)));
		Assert.Equal(new[] { "a", "b" }, Names(v));
		v.OnUpdate("a");
		v.Import(List(("a", "1", 10), ("b", "2", 10), ("c", "3", 10)));
		Assert.Equal(new[] { "b", "c" }, Names(v));
		v.OnUpdate("b");
		v.OnUpdate("c");
		v.Import(List(("a", "1", 11), ("b", "9", 10)));
		Assert.Equal(new[] { "a", "b" }, Names(v));
		Assert.Equal(new[] { "a", "b" }, new MasterDataVersionManager().GetItems().Select(i => i.name).OrderBy(n => n));
	}

	static byte[] Proto(object table)
	{
		var ms = new MemoryStream();
		MasterDatabaseUtility.GetSerializer().Serialize(ms, table);
		return ms.ToArray();
	}

	// MasterDataSequence against a local server: describe-master-data, then each table as PROTOBUF,
	// stored by name into ServerMasterDatabase and saved; a second run downloads nothing.
	[Fact]
	public void Sequence_downloads_dispatches_and_saves_tables()
	{
		byte[] links = Proto(new ConfigLinks { configLink = new() { new ConfigLink { id = "help", url = "http://help.example/" } } });
		byte[] i18n = Proto(new ConfigLocalizedStrings { lang = "eng", localized = new ProtostuffMap<string, string> { e = new() { { "Common.Yes", "Aye" } } } });
		string list = "{\"version\":7,\"masterDataNameToDescriptor\":{\"links\":{\"md5\":\"m1\",\"length\":" + links.Length
			+ "},\"clientI18N\":{\"md5\":\"m2\",\"length\":" + i18n.Length + "}}}";
		using var server = new Server(path =>
			path.StartsWith("describe-master-data?lang=eng") ? (200, Server.Text(list))
			: path == "get-master-data?name=links&lang=eng&format=PROTOBUF" ? (200, links)
			: path == "get-master-data?name=clientI18N&lang=eng&format=PROTOBUF" ? (200, i18n)
			: (404, new byte[0]));
		ServerManager.currentBaseUrl = server.url;
		root.AddComponent<SceneDownload>().enabled = false;

		var seq = new MasterDataSequence(root);
		seq.Init();
		Pump(() => { seq.Update(); return seq.isFinish; });
		Assert.True(seq.isSuccess);
		Assert.Equal(3, server.log.Count);
		Assert.Equal(links.Length + i18n.Length, seq.downloadedSize);
		Assert.Equal("http://help.example/", Db.ConfigLinks.configLink[0].url);
		Assert.Equal("Aye", LocalizationProxy.instance.GetKey("Common.Yes"));

		ServerMasterData.Init();
		Assert.Equal("help", Db.ConfigLinks.configLink[0].id);
		Assert.Null(Db.ConfigGame);

		var again = new MasterDataSequence(root);
		again.Init();
		Pump(() => { again.Update(); return again.isFinish; });
		Assert.Equal(4, server.log.Count);
	}

	static List<HttpGetAssetManifestResponse.Resources> Bundles(params string[] nameMd5) =>
		nameMd5.Select(b => new HttpGetAssetManifestResponse.Resources { name = b.Split(':')[0], md5 = b.Split(':')[1], size = 9 }).ToList();

	// A new or changed bundle is fetched when wanted now; a changed one not wanted now, or one dropped from
	// the manifest, is deleted if its file is there; an available one whose file is gone is fetched again.
	[Fact]
	public void Asset_versions_fetch_and_delete_bundles()
	{
		var files = new HashSet<string>();
		var v = new AssetVersionManager("test-assets", i => i.name != "later", i => files.Contains(i.name), i => 7);
		v.Clear();
		v.Import(Bundles("a:1", "later:1"));
		Assert.Equal(new[] { "a" }, v.needUpdateList.Select(i => i.name));
		files.UnionWith(new[] { "a", "later" });
		v.OnUpdateFile("a");
		v.OnUpdateFile("later");
		Assert.Empty(v.needUpdateList);
		files.Remove("a");
		v.Reimport();
		Assert.Equal(new[] { "a" }, v.needUpdateList.Select(i => i.name));
		files.Add("a");
		v.OnUpdateFile("a");

		v.Import(Bundles("a:1", "later:2"));
		Assert.Empty(v.needUpdateList);
		Assert.Equal(new[] { "later" }, v.needDeleteList.Select(i => i.name));
		v.Import(Bundles("later:2"));
		Assert.Equal(new[] { "a" }, v.needDeleteList.Select(i => i.name));
		v.OnDeleteFile("a");
		Assert.Equal(new[] { "later" }, v.GetItems().Select(i => i.name));
	}

	// The class hash saved with ServerMasterData.bin is the same in every process (pinned here), so a
	// restart keeps the saved tables; a per-process string hash would differ from run to run.
	[Fact]
	public void Saved_class_hash_is_the_same_in_every_run()
	{
		Assert.Equal(-531079043, Db.classHashValues["ConfigLinks"]);
	}
}
