using System;
using System.IO;
using System.Reflection;
using System.Threading;
using FOX3api;
using Torravan;
using UnityEngine;
using Xunit;

// All tests share the engine's statics (frame loop, PlayerPrefs, singletons), so they run one at a time.
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection : ICollectionFixture<EngineRoot> { }

// The game caches its data paths once (FileUtils.CacheDir), so the run gets one temp data root,
// whose folders Boot creates once (FileUtils.Init).
public class EngineRoot : IDisposable
{
	public EngineRoot()
	{
		StandIn.DataRoot = Path.Combine(Path.GetTempPath(), "juego-tests-" + Guid.NewGuid().ToString("N"));
		FileUtils.Init();
	}

	public void Dispose() => Directory.Delete(StandIn.DataRoot, true);
}

// A fresh "Boot" object per test holding what Boot and Resident give every proxy: Boot itself (disabled:
// its start needs the UI prefabs; error reports look it up), GameWork (with UserData), ThreadManager
// (JSON parsing), LocalizationProxy, NotificationsProxy, AnalyticsProxy, and Resident's LoadingAnimation, busy cover
// (CommMarkPanel) and input mask (MenuCollisionMask), whose prefabs are not here: they hold what the prefab gives them.
[Collection("engine")]
public abstract class GameTest : IDisposable
{
	protected readonly GameObject root = new GameObject("Boot");
	protected readonly FoxUser user = new FoxUser { status = new Status(), players = new Players() };

	protected GameTest()
	{
		root.AddComponent<Boot>().enabled = false;
		ServerMasterData.GetInstance().ClearAndSave();
		GameWork.Create(root).foxUser = user;
		ThreadManager.Create(root);
		root.AddComponent<LocalizationProxy>();
		root.AddComponent<NotificationsProxy>();
		root.AddComponent<AnalyticsProxy>();
		LoadingAnimation.Create(root);
		GameObject cover = new GameObject("CommMarkPanel"), full = new GameObject("FullScreen"), mask = new GameObject("MenuCollisionMask");
		cover.transform.parent = mask.transform.parent = root.transform;
		full.transform.parent = cover.transform;
		mask.SetActive(false);
		Prefab(root.AddComponent<CommMarkPanel>(), ("m_panel", cover.AddComponent<UIPanel>()), ("fullScreen", full));
		Prefab(root.AddComponent<Menu.MenuCollisionMask>(), ("collisionObj", mask));
	}

	protected static ServerMasterDatabase Db => ServerMasterData.GetDatabase();

	// Each proxy on its own object under the resident one, as in the Resident prefab; one frame runs
	// its Start, which creates its HttpSendRequest child.
	protected T Add<T>() where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		go.transform.parent = root.transform;
		T c = go.AddComponent<T>();
		StandIn.Step(0.02f);
		return c;
	}

	// The classes of the game, holding the objects their prefabs would give them.
	static void Prefab(Component c, params (string field, object value)[] fields)
	{
		foreach (var (field, value) in fields)
			c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(c, value);
	}

	protected static HttpSendRequest Http(Component proxy) => proxy.GetComponentInChildren<HttpSendRequest>();

	// Sets the server clock (ms), as every answer carrying serverTime does.
	protected void Clock(long ms)
	{
		HttpSendRequest http = HttpSendRequest.Create(root, r => { }, e => { }, new HttpSendRequest.Options(1));
		http.SetDummyResponse(HttpCommand.login, new TokenOutputDto { serverTime = ms });
		http.Send<TokenOutputDto>(HttpCommand.login);
	}

	protected Server server;

	// Points the client at a local server answering each api command given in pairs (command, json), others "{}".
	protected void Serve(params string[] answers)
	{
		server = new Server(c => (200, Server.Text(Array.IndexOf(answers, c) is int i && i % 2 == 0 ? answers[i + 1] : "{}")));
		ServerManager.currentBaseUrl = server.url;
	}

	// Steps frames (bounded) until done; the short sleep lets the JSON worker and the local server
	// answer before many frames of game time pass (the client gives up after 60 s without progress).
	protected static void Pump(Func<bool> done)
	{
		for (int i = 0; i < 3000 && !done(); i++)
		{
			StandIn.Step(0.05f);
			Thread.Sleep(5);
		}
		Assert.True(done(), "the callback never fired");
	}

	public void Dispose()
	{
		server?.Dispose();
		UnityEngine.Object.DestroyImmediate(root);
	}
}
