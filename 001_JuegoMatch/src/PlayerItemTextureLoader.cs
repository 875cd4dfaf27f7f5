/*
 * Resolves asset-bundle paths for player card art (portraits, coach images, rarity belts, frames,
 * backgrounds, emblems and icons) and loads them as Texture2D, synchronously or through callbacks.
 * The path builders only format strings. The Load methods pass those paths to BundleResource and
 * record, under the texture's hash code, which bundle each texture came from, so Unload can later
 * unmount that bundle. The Download methods only make sure bundles are present, counting
 * completions before calling back. Instances need Create, because only Init allocates the
 * texture-to-bundle map that LoadTexture, LoadTextureAsync and Unload use.
 */
using UnityEngine;
using FOX3api;

public class PlayerItemTextureLoader : Torravan.SingletonMono<PlayerItemTextureLoader>
{
	public PlayerItemTextureLoader()
		: base()
	{
	}

	private const string PLAYER_IMAGE_SMALL = "PlayerImage/120x120/";
	private const string PLAYER_IMAGE_BIG = "PlayerImage/440x660/";
	private const string PLAYER_IMAGE_COACH_SMALL = "PlayerImageCoach/100x140/";
	private const string PLAYER_IMAGE_COACH_BIG = "PlayerImageCoach/440x660/";

	/// <summary>
	/// Maps a loaded texture's GetHashCode() to the bundle it was mounted from; filled by
	/// LoadTexture and LoadTextureAsync and read by Unload. Textures fetched with
	/// BundleResource.Load or LoadAsync directly, such as the Kadai and Pvp ones, never get an
	/// entry.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, string> m_loadedTextureAssetBundleNames;
	/// <summary>
	/// Bundle names whose download is still pending, each mapped to the size reported when it was
	/// queued. An entry is removed when its EnsureAssetBundleExistsAsync callback fires, so Count
	/// is the number of outstanding bundles.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, int> downloadingItemSizes = new System.Collections.Generic.Dictionary<string, int>();
	/// <summary>
	/// Scratch set of bundles newly queued by the current DownloadPlayerTextures call, rebuilt on
	/// every call.
	/// </summary>
	private System.Collections.Generic.HashSet<string> work = new System.Collections.Generic.HashSet<string>();

	/// <summary>
	/// Adds the component to the given GameObject and runs Init. A component added any other way
	/// has a null texture map.
	/// </summary>
	public static PlayerItemTextureLoader Create(GameObject go)
	{
		var instance = go.AddComponent<PlayerItemTextureLoader>();
		instance.Init();
		return instance;
	}

	private void Init()
	{
		m_loadedTextureAssetBundleNames = new System.Collections.Generic.Dictionary<int, string>();
	}

	/// <summary>
	/// Prefetches the small portrait bundle for each id. A bundle already pending, from this list
	/// or an earlier call, is skipped, so ids [5, 5, 9] whose portraits sit in two bundles start
	/// two downloads and raise DownloadingCount by two.
	/// </summary>
	public void DownloadPlayerTextures(System.Collections.Generic.List<int> playerIds)
	{
		Torravan.DebugUtils.Log("DownloadPlayerTextures()", Torravan.DebugUtils.Hockey.SEND_NEVER);
		
		var assetBundleLoader = Torravan.SingletonMono<Torravan.AssetBundleLoader>.instance;

		work.Clear();
		for(var i = 0; i < playerIds.Count; i++)
		{
			var playerId = playerIds[i];
			var textureInfo = GetPlayerItemTextureInfo(playerId);
			var bundleName = textureInfo.AssetBundleName;
			// Skipping pending names keeps one request and one removal per bundle, so the map
			// entry is removed by exactly one callback.
			if(!downloadingItemSizes.ContainsKey(textureInfo.AssetBundleName))
			{
				downloadingItemSizes[bundleName] = assetBundleLoader.GetAssetBundleDownloadSize(bundleName);	
				work.Add(bundleName);
			}
		}
		
		foreach(var bundleName in work)
		{
			// The lambda captures a copy made in each iteration. Under the .NET 3.5 compiler every
			// iteration shares one foreach variable, so each callback removes the bundle name it
			// was started for only through this copy.
			var startedBundleName = bundleName;
			Torravan.BundleResource.EnsureAssetBundleExistsAsync(startedBundleName, () => downloadingItemSizes.Remove(startedBundleName));
		}
	}
	
	/// <summary>
	/// Number of bundles queued by DownloadPlayerTextures whose completion callback has not yet
	/// run; zero means every prefetch so far has finished.
	/// </summary>
	public int DownloadingCount
	{
		get
		{
			return downloadingItemSizes.Count;
		}
	}
	
	public int DownloadingSize { get; private set; }
	
	/// <summary>
	/// Ensures every bundle a big player card needs and calls downloadCallback once all of them
	/// have reported back. The counter starts at 1 for a coach, which needs only the big portrait.
	/// For other players it starts at 7: portrait, belt, frame line, background, frame plate,
	/// league emblem and club emblem. Each is one EnsureAssetBundleExistsAsync call below, so
	/// adding or removing a request means changing the starting count too.
	/// </summary>
	public void DownloadPlayerItemBigResources(Player player, System.Action<Player> downloadCallback = null)
	{
		ConfigPlayer playerConfig = Torravan.SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);
		bool isCoach = PlayerProxy.isPlayerCoach(playerConfig);
		int downloadingCount = isCoach ? 1 : 7;
		// Shared by all requests; the closure decrements the captured local, and the callback
		// fires when the count reaches zero. A null downloadCallback only counts down.
		System.Action downloadPlayerAssetComplete = () => {
			downloadingCount--;
			if(downloadingCount <= 0 && downloadCallback != null)
			{
				downloadCallback(player);
			}
		};
		
		PlayerItemTextureAssetInfo info = GetBigPlayerItemTextureAssetInfo(player.id);
		
		Torravan.BundleResource.EnsureAssetBundleExistsAsync(info.AssetBundleName, downloadPlayerAssetComplete);
		
		// Coaches need only the portrait, which matches the starting count of 1.
		if (isCoach)
			return;
		
		ConfigRarity rarityConfig = Torravan.SingletonMono<PlayerProxy>.instance.GetConfigRarityForId(player.rarity);
		// The belt variant follows the rarity's color belt type: WORLD selects the 72x628 belt,
		// anything else the 312x636 one.
		info = GetBeltAssetInfo(player.rarity, (PlayerItemBig.GetColorBeltType(player.rarity) == PlayerItemEnums.ColorBeltType.WORLD));
		Torravan.BundleResource.EnsureAssetBundleExistsAsync(info.AssetBundleName, downloadPlayerAssetComplete);
		info = GetPlayerItemFrameLineAssetInfo(player.rarity);
		Torravan.BundleResource.EnsureAssetBundleExistsAsync(info.AssetBundleName, downloadPlayerAssetComplete);
		
		info = GetPlayerBGAssetInfo(player.rarity);
		Torravan.BundleResource.EnsureAssetBundleExistsAsync(info.AssetBundleName, downloadPlayerAssetComplete);
		
		info = GetPlayerFrameAssetInfo(player.rarity, playerConfig.photoType);	
		Torravan.BundleResource.EnsureAssetBundleExistsAsync(info.AssetBundleName, downloadPlayerAssetComplete);
		
		// Emblems go through GetEmblemAssetInfo, so the bundle requested may be the plain emblem
		// when the "_lbg" one is missing.
		info = GetEmblemAssetInfo(playerConfig.leagueId, rarityConfig.iconEmblemType, GetPlayerLeagueIconPath);
		Torravan.BundleResource.EnsureAssetBundleExistsAsync(info.AssetBundleName, downloadPlayerAssetComplete);
		
		info = GetEmblemAssetInfo(playerConfig.teamId, rarityConfig.iconEmblemType, GetPlayerClubIconAssetInfo);
		Torravan.BundleResource.EnsureAssetBundleExistsAsync(info.AssetBundleName, downloadPlayerAssetComplete);
	}
	
	/// <summary>
	/// Small-card counterpart of DownloadPlayerItemBigResources: for a non-coach it requests four
	/// bundles (portrait, icon background, icon frame, 32x32 team emblem), and for a coach only the
	/// portrait. Completion counts against PlayerItem.REQUIRED_ITEMS_FOR_COACH or
	/// REQUIRED_ITEMS_FOR_PLAYER, so those constants must agree with the requests made here.
	/// </summary>
	public void DownloadPlayerItemResources(Player player, System.Action<Player> downloadCallback)
	{
		ProfilerUtility.BeginSample("PlayerItemTextureLoader::DownloadPlayerItemResources()");
		ConfigPlayer playerConfig = Torravan.SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);
		ConfigRarity rarityConfig = Torravan.SingletonMono<PlayerProxy>.instance.GetConfigRarityForId(player.rarity);
		bool isCoach = PlayerProxy.isPlayerCoach(playerConfig);
		int downloadCounter = isCoach ? PlayerItem.REQUIRED_ITEMS_FOR_COACH : PlayerItem.REQUIRED_ITEMS_FOR_PLAYER;
		System.Action downloadPlayerAssetComplete = () => {
			downloadCounter--;
			if(downloadCounter <= 0 && downloadCallback != null)
			{
				downloadCallback(player);
			}
		};
		
		PlayerItemTextureAssetInfo info = GetPlayerItemTextureInfo(player.id);
		
		Torravan.BundleResource.EnsureAssetBundleExistsAsync(info.AssetBundleName, downloadPlayerAssetComplete);
		
		// The profiler sample closes before the non-coach requests, so it covers only the config
		// lookups and the portrait request.
		ProfilerUtility.EndSample();

		if (isCoach)
			return;
		
		info = GetPlayerIconBaseTextureInfo(rarityConfig.id);
		Torravan.BundleResource.EnsureAssetBundleExistsAsync(info.AssetBundleName, downloadPlayerAssetComplete);
		info = GetPlayerIconFrameTextureInfo(rarityConfig.id);
		Torravan.BundleResource.EnsureAssetBundleExistsAsync(info.AssetBundleName, downloadPlayerAssetComplete);
		info = GetEmblemAssetInfo(playerConfig.teamId, rarityConfig.iconEmblemType, GetPlayerTeamEmblemAssetInfo);
		Torravan.BundleResource.EnsureAssetBundleExistsAsync(info.AssetBundleName, downloadPlayerAssetComplete);	
	}
	
	/// <summary>
	/// Requests only the rarity's icon background bundle and hands downloadCallback straight to it,
	/// with no counter.
	/// </summary>
	public void DownloadPlayerItemBG(ConfigRarity cr, System.Action downloadCallback)
	{
		PlayerItemTextureAssetInfo info = GetPlayerIconBaseTextureInfo(cr.id);
		
		Torravan.BundleResource.EnsureAssetBundleExistsAsync(info.AssetBundleName, downloadCallback);
	}

	/// <summary>
	/// Unmounts the bundle recorded for this texture. A texture not loaded through LoadTexture or
	/// LoadTextureAsync only logs a warning. The map entry stays after unmounting.
	/// </summary>
	public void Unload(Texture tex)
	{
		int id = tex.GetHashCode();
		if(!m_loadedTextureAssetBundleNames.ContainsKey(id))
		{
			Torravan.DebugUtils.LogWarning("Trying to unload a texture not loaded with PlayerItemTextureLoader: " + tex.name, Torravan.DebugUtils.Hockey.SEND_NEVER);
			return;
		}

		Torravan.BundleResource.UnmountAssetBundle(m_loadedTextureAssetBundleNames[id]);
	}

	/// <summary>
	/// Loads the texture asynchronously and records its bundle before calling the action, so Unload
	/// works on it as soon as the caller receives it.
	/// </summary>
	private void LoadTextureAsync(PlayerItemTextureAssetInfo texInfo, System.Action<Texture2D> action) 
	{		
		Torravan.BundleResource.MountAndLoadASync<Texture2D>(
			texInfo.AssetBundleName,
			texInfo.TexturePath,
			tex =>
			{
				m_loadedTextureAssetBundleNames[tex.GetHashCode()] = texInfo.AssetBundleName;
				action(tex);
			});			
	}

	/// <summary>
	/// Synchronous load. A texture is recorded only when the load returned non-null, and a null
	/// result is returned as is.
	/// </summary>
	private Texture2D LoadTexture(PlayerItemTextureAssetInfo texInfo)
	{
		Texture2D tex = Torravan.BundleResource.MountAndLoad<Texture2D>(texInfo.AssetBundleName, texInfo.TexturePath);
		if (null != tex)
		{
			m_loadedTextureAssetBundleNames[tex.GetHashCode()] = texInfo.AssetBundleName;
		}

		return tex;
	}

	public void LoadBigPlayerItemTexture(int id, System.Action<Texture2D> action) 
	{
		LoadTextureAsync(GetBigPlayerItemTextureAssetInfo(id), action);
	}

	/// <summary>
	/// Same lookup as GetPlayerItemTextureInfo but with the 440x660 folders for both coaches and
	/// players.
	/// </summary>
	public PlayerItemTextureAssetInfo GetBigPlayerItemTextureAssetInfo(int id)
	{
		ConfigPlayer playerConfig = Torravan.SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(id);
		bool isCoach = PlayerProxy.isPlayerCoach(playerConfig);
		string image = Torravan.SingletonMono<PlayerProxy>.instance.GetImageNameForPlayerId(id);
		if (isCoach)
			return new PlayerItemTextureAssetInfo(PLAYER_IMAGE_COACH_BIG + image);

		return new PlayerItemTextureAssetInfo(PLAYER_IMAGE_BIG + image);
	}

	/// <summary>
	/// Builds "&lt;size folder&gt;/&lt;imageId&gt;_&lt;facetype&gt;.png"; for example imageId "a",
	/// facetype 3, Small gives "Player_KantokuImage/128x128/a_3.png". Default and any other size
	/// type use the 400x400 folder.
	/// </summary>
	private string GetKadaiManagerItemPath(string imageId, int facetype, KadaiManagerItem.SizeType sizetype)
	{
		string imageName = imageId + "_" + facetype.ToString();

		switch(sizetype)
		{
		case KadaiManagerItem.SizeType.Default:
			return "Player_KantokuImage/400x400/" + imageName + ".png";

		case KadaiManagerItem.SizeType.Small:
			return "Player_KantokuImage/128x128/" + imageName + ".png";
		default:
			return "Player_KantokuImage/400x400/" + imageName + ".png";
		}
	}

	/// <summary>
	/// Loaded with BundleResource.Load rather than LoadTexture, so the result is not recorded and
	/// Unload will only warn for it.
	/// </summary>
	public Texture2D GetKadaiManagerItemTexture(string imageId, int facetype, KadaiManagerItem.SizeType sizetype)
	{
		return Torravan.BundleResource.Load<Texture2D>(GetKadaiManagerItemPath(imageId, facetype, sizetype));
	}

	public void GetKadaiManagerItemTexture(string imageId, int facetype, KadaiManagerItem.SizeType sizetype, System.Action<Texture2D> action)
	{
		Torravan.BundleResource.LoadAsync(GetKadaiManagerItemPath(imageId, facetype, sizetype), action);
	}

	/// <summary>
	/// Always the club belt (isWorld false, 312x636), whatever the rarity's belt type.
	/// </summary>
	public void LoadClubColorBeltTexture(int rarityId, System.Action<Texture2D> action)
	{
		LoadTextureAsync(
			GetBeltAssetInfo(rarityId, false),
			action);
	}

	private PlayerItemTextureAssetInfo GetBeltAssetInfo(int rarityId, bool isWorld)
	{
		string path = isWorld ? @"PlayerItemRarityBelt/72x628/" : @"PlayerItemRarityBelt/312x636/";
		return new PlayerItemTextureAssetInfo(path + rarityId);
	}

	public void LoadWorldColorBeltTexture(int rarityId, System.Action<Texture2D> action)
	{
		LoadTextureAsync(
			GetBeltAssetInfo(rarityId, true),
			action);
	}

	public void LoadPlayerItemFrameLineTexture(int rarityId, System.Action<Texture2D> action)
	{
		LoadTextureAsync(GetPlayerItemFrameLineAssetInfo(rarityId), action);
	}

	private PlayerItemTextureAssetInfo GetPlayerItemFrameLineAssetInfo(int rarityId)
	{
		return new PlayerItemTextureAssetInfo("PlayerItemFrameLine/440x660/" + rarityId);
	}
	
	public void LoadPlayerItemFramePlateTexture(int rarityId, int photoTypeId, System.Action<Texture2D> action)
	{
		LoadTextureAsync(GetPlayerFrameAssetInfo(rarityId, photoTypeId), action);
	}
	
	private PlayerItemTextureAssetInfo GetPlayerFrameAssetInfo(int rarityId, int photoTypeId)
	{
		// Plate path combines rarity and photo type, e.g. rarity 4, photo type 2 gives
		// "PlayerItemFramePlate/440x660/4_2".
		return new PlayerItemTextureAssetInfo("PlayerItemFramePlate/440x660/" + rarityId + "_" + photoTypeId);
	}

	public void GetPlayerItemPlayerItemBG_RebirthEffectTexture(int effectType, int effectStep, System.Action<Texture2D> action)
	{
		var tmpAssetInfo = new PlayerItemTextureAssetInfo("PlayerItemBG_RebirthEffect/440x660/" + effectType + "_" + effectStep);
		LoadTextureAsync(tmpAssetInfo, action);
	}
	
	public void LoadPlayerItemBGTexture(int rarityId, System.Action<Texture2D> action)
	{
		LoadTextureAsync(GetPlayerBGAssetInfo(rarityId), action);
	}
	
	private PlayerItemTextureAssetInfo GetPlayerBGAssetInfo(int rarityId)
	{
		return new PlayerItemTextureAssetInfo("PlayerItemBG/440x660/" + rarityId);
	}
	
	/// <summary>
	/// Asks pathHandler for the path and, when emblemType is 1 and that bundle file does not exist,
	/// asks again with type 0. For example, team 12 with type 1 first tries
	/// "PlayerTeamEmblem/52x52/12_lbg" and falls back to "PlayerTeamEmblem/52x52/12". Any other
	/// type is returned without the existence check.
	/// </summary>
	private PlayerItemTextureAssetInfo GetEmblemAssetInfo(int id, int emblemType, System.Func<int, int, PlayerItemTextureAssetInfo> pathHandler)
	{
		PlayerItemTextureAssetInfo info = pathHandler(id, emblemType);
		if (emblemType == 1 && !Torravan.BundleResource.AssetBundleFileExists(info.AssetBundleName))
		{
			info = pathHandler(id, 0);
		}
		return info;
	}
	
	/// <summary>
	/// Type 1 appends "_lbg"; every other type gives the plain id path. The 52x52 size is used for
	/// big cards.
	/// </summary>
	public static PlayerItemTextureAssetInfo GetPlayerClubIconAssetInfo(int id, int emblemType)
	{
		string suffix = (emblemType == 1) ? "_lbg" : string.Empty;
		return new PlayerItemTextureAssetInfo("PlayerTeamEmblem/52x52/" + id + suffix);
	}
	
	/// <summary>
	/// Same suffix rule as the club icon but in the 32x32 folder used by small cards.
	/// </summary>
	private static PlayerItemTextureAssetInfo GetPlayerTeamEmblemAssetInfo(int id, int emblemType)
	{
		string suffix = (emblemType == 1) ? "_lbg" : string.Empty;
		return new PlayerItemTextureAssetInfo("PlayerTeamEmblem/32x32/" + id + suffix);
	}

	public void LoadPlayerLeagueTexture(int id, int emblemType, System.Action<Texture2D> action)
	{
		LoadTextureAsync(GetEmblemAssetInfo(id, emblemType, GetPlayerLeagueIconPath), action);
	}

	public Texture2D LoadPlayerLeagueTexture(int id, int emblemType)
	{
		PlayerItemTextureAssetInfo info = GetEmblemAssetInfo(id, emblemType, GetPlayerLeagueIconPath);
		return LoadTexture(info);
	}
	
	/// <summary>
	/// League emblem path with the same "_lbg" rule as the team emblems.
	/// </summary>
	private PlayerItemTextureAssetInfo GetPlayerLeagueIconPath(int id, int emblemType)
	{
		string suffix = (emblemType == 1) ? "_lbg" : string.Empty;
		return new PlayerItemTextureAssetInfo("PlayerLeagueEmblem/52x52/" + id + suffix);
	}

	public void LoadBigPlayerClubTexture(int id, int emblemType, System.Action<Texture2D> action)
	{
		LoadTextureAsync(GetEmblemAssetInfo(id, emblemType, GetPlayerClubIconAssetInfo), action);
	}

	public Texture2D GetBigPlayerClubTexture(int id, int emblemType)
	{
		PlayerItemTextureAssetInfo info = GetEmblemAssetInfo(id, emblemType, GetPlayerClubIconAssetInfo);
		return LoadTexture(info);
	}

	public Texture2D LoadPlayerTeamEmblemTexture(int id, int emblemType)
	{
		return LoadTexture(GetEmblemAssetInfo(id, emblemType, GetPlayerTeamEmblemAssetInfo));
	}

	public void GetRarityIconTexture(int id, System.Action<Texture2D> action)
	{
		// Path is built directly from the id, with no config lookup.
		PlayerItemTextureAssetInfo info = new PlayerItemTextureAssetInfo(@"Init/SingleFiles/RarityIcon/120x120/" + id);
		LoadTextureAsync(info, action);
	}

	public void GetRebirthCountTexture(int id, System.Action<Texture2D> action) 
	{
		PlayerItemTextureAssetInfo info = new PlayerItemTextureAssetInfo(@"Init/RebirthCount/128x128/" + id);
		LoadTextureAsync(info, action);
	}

	public void LoadRebirthCountTextureSmall(int id, System.Action<Texture2D> action) 
	{
		PlayerItemTextureAssetInfo info = new PlayerItemTextureAssetInfo(@"Init/RebirthCount/64x64/" + id);
		LoadTextureAsync(info, action);
	}

	/// <summary>
	/// Includes the ".png" extension because it is passed to BundleResource.Load and LoadAsync, not
	/// wrapped in a PlayerItemTextureAssetInfo.
	/// </summary>
	private string GetPvpLeagueDivisionIconTextureName(int id)
	{
		return "Init/SingleFiles/PvpLeagueDivisionIcon/256x256/" + id.ToString() + ".png";
	}

	public Texture2D GetPvpLeagueDivisionIconTexture(int id)
	{
		return Torravan.BundleResource.Load<Texture2D>(GetPvpLeagueDivisionIconTextureName(id));
	}

	public void GetPvpLeagueDivisionIconTexture(int id, System.Action<Texture2D> action)
	{
		Torravan.BundleResource.LoadAsync(GetPvpLeagueDivisionIconTextureName(id), action);
	}

	private string GetPvpLeagueTrophyIconTextureName(int id)
	{
		return "Init/SingleFiles/PvpLeagueTrophy/" + id.ToString() + ".png";
	}

	public Texture2D GetPvpLeagueTrophyIconTexture(int id)
	{
		return Torravan.BundleResource.Load<Texture2D>(GetPvpLeagueTrophyIconTextureName(id));
	}

	/// <summary>
	/// Chooses the small portrait folder from the player's config: 100x140 for a coach, 120x120
	/// otherwise, followed by the image name PlayerProxy returns for the id.
	/// </summary>
	public PlayerItemTextureAssetInfo GetPlayerItemTextureInfo(int id)
	{
		ConfigPlayer playerConfig = Torravan.SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(id);
		bool isCoach = PlayerProxy.isPlayerCoach(playerConfig);
		string image = Torravan.SingletonMono<PlayerProxy>.instance.GetImageNameForPlayerId(id);
		if (isCoach)
			return new PlayerItemTextureAssetInfo(PLAYER_IMAGE_COACH_SMALL + image);

		return new PlayerItemTextureAssetInfo(PLAYER_IMAGE_SMALL + image);
	}

	public void GetPlayerIconTextureAsync(int id, System.Action<Texture2D> action)
	{		
		LoadTextureAsync(GetPlayerItemTextureInfo(id), action);
	}

	/// <summary>
	/// Blocking form of GetPlayerIconTextureAsync; the texture is recorded for Unload when it
	/// loads.
	/// </summary>
	public Texture2D LoadPlayerIconTextureSync(int id)
	{
		return LoadTexture(GetPlayerItemTextureInfo(id));
	}

	public Texture2D LoadPlayerIconBaseTexture(int id)
	{
		return LoadTexture(GetPlayerIconBaseTextureInfo(id));
	}

	/// <summary>
	/// Keyed by rarity id, as in DownloadPlayerItemResources and DownloadPlayerItemBG.
	/// </summary>
	private static PlayerItemTextureAssetInfo GetPlayerIconBaseTextureInfo(int id)
	{
		return new PlayerItemTextureAssetInfo("PlayerIconBG/120x168/" + id);
	}

	public Texture2D LoadPlayerIconFrameTexture(int id)
	{
		return LoadTexture(GetPlayerIconFrameTextureInfo(id));
	}

	/// <summary>
	/// Rarity-keyed frame drawn over the icon background; both sit in 120x168 folders.
	/// </summary>
	private static PlayerItemTextureAssetInfo GetPlayerIconFrameTextureInfo(int id)
	{
		return new PlayerItemTextureAssetInfo(@"PlayerIconFrame/120x168/" + id);
	}

	public Texture2D LoadKadaiImageTexture(string imageName)
	{
		return LoadTexture(GetKadaiImageTextureInfo(imageName));
	}

	/// <summary>
	/// Keyed by image name rather than an id.
	/// </summary>
	private PlayerItemTextureAssetInfo GetKadaiImageTextureInfo(string imageName)
	{
		return new PlayerItemTextureAssetInfo("Player_KadaiImage/160x160/" + imageName);
	}

	public Texture2D LoadNationalFlagImageTexture(int id)
	{
		return LoadTexture(GetNationalFlagTextureInfo(id));
	}

	/// <summary>
	/// Flag path is built from the id alone in the 64x64 folder; LoadNationalFlagImageTexture
	/// records it for Unload like the other synchronous loads.
	/// </summary>
	private PlayerItemTextureAssetInfo GetNationalFlagTextureInfo(int id)
	{
		return new PlayerItemTextureAssetInfo(@"Init/SingleFiles/NationalFlag/64x64/" + id);
	}
}
