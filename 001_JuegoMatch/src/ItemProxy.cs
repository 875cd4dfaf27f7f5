/*
 * Builds a lookup from item id to config entry and category out of the server master data's item
 * lists, and answers item questions from it: config by id, image URLs, and how many of an item the
 * local user holds. The lookup is built on the first call to GetImageUrlAll or GetInformationById
 * and reused after that. The image base URL is also cached once the link table yields it.
 * Inventory lists match the user's gacha ticket and recovery counts, keyed by type, against master
 * config entries. The two request methods send use_recovery_item through the HTTP sender created
 * in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FOX3api;

/**
 * アイテム情報関連のサーバー通信処理クラス
 */
public class ItemProxy : BaseProxy<ItemProxy>
{

	/// <summary>
	/// InitItems stores one of these per item; Manager gets no list there, so no lookup entry
	/// carries it.
	/// </summary>
	public enum Category : int
	{
		ClubEmblem,
		Currency,
		ExpireRecovery, //回復(所定のアイテムがあればタイマーをスキップする)
		ImmediateRecovery, //即時回復(所定のアイテムを消費して回復、タイマーではスキップできない）
		GachaTicket, //ガチャチケット
		IncreaseAttribute, //能力増加
		LeagueEmblem, //リーグエンブレムチャレンジ
		Recovery,
		Player,
		Point,
		Manager,
		Candy
	}
	/// <summary>
	/// Candy class title ids (ConfigCandyRebirthCondition.classTitleId) 1 to 3.
	/// </summary>
	public enum CandyItemTitleId
	{
		Normal = 1,
		Hard,
		VeryHard
	}
	public class ItemInformation
	{
		public ItemProxy.Category category;
		public IConfigItem configItem;
	}
	public class InventoryInformation
	{
		public int amount;
		public IConfigItem configItem;
	}

	/// <summary>
	/// Null until InitItems runs; keys are config ids from every category list together.
	/// </summary>
	Dictionary<int, ItemInformation> itemsById;

	/// <summary>
	/// Filled by GetImageUrlBase from the master link table and kept for later calls.
	/// </summary>
	string imageUrlBase;

    /**
     * コンストラクタ
     */
    public ItemProxy ()
    {
    }

	/**
     * 初期化処理
     */
	private void Start()
	{
		HttpSendRequest.Options httpOpt = new HttpSendRequest.Options(1);
		// The sender is made once here with the default success and failure handlers, which both
		// Request methods below use.
		httpSendRequest = HttpSendRequest.Create(getHttpGameObject(), DefaultOnHttpSuccess, DefaultOnHttpFailed, httpOpt);
	}

	override protected void DestroyProxy() {
	}
	override protected void ResetProxy() {
	}

	void InitItems()
	{
		ServerMasterDatabase sdb = ServerMasterData.GetDatabase();

		// All lists share this one dictionary, so ids must be unique across categories; a repeated
		// id makes Dictionary.Add throw.
		this.itemsById = new Dictionary<int, ItemInformation>();

		AddItemInformationFromListTo<ConfigClubEmblemItem>			(sdb.ConfigItems.configClubEmblemItem,			ItemProxy.Category.ClubEmblem,			this.itemsById);
		AddItemInformationFromListTo<ConfigCurrencyItem>			(sdb.ConfigItems.configCurrencyItem,			ItemProxy.Category.Currency,			this.itemsById);
		AddItemInformationFromListTo<ConfigExpireRecoveryItem>		(sdb.ConfigItems.configExpireRecoveryItem,		ItemProxy.Category.ExpireRecovery,		this.itemsById);
		AddItemInformationFromListTo<ConfigImmediateRecoveryItem>	(sdb.ConfigItems.configImmediateRecoveryItem,	ItemProxy.Category.ImmediateRecovery,	this.itemsById);
		AddItemInformationFromListTo<ConfigGachaTicketItem>			(sdb.ConfigItems.configGachaTicketItem,			ItemProxy.Category.GachaTicket,			this.itemsById);
		AddItemInformationFromListTo<ConfigIncreaseAttributeItem>	(sdb.ConfigItems.configIncreaseAttributeItem, 	ItemProxy.Category.IncreaseAttribute, 	this.itemsById);
		AddItemInformationFromListTo<ConfigLeagueEmblemItem>		(sdb.ConfigItems.configLeagueEmblemItem,		ItemProxy.Category.LeagueEmblem,		this.itemsById);
		AddItemInformationFromListTo<ConfigRecoveryItem>			(sdb.ConfigItems.configRecoveryItem,			ItemProxy.Category.Recovery,			this.itemsById);
		AddItemInformationFromListTo<ConfigPlayerItem>				(sdb.ConfigItems.configPlayerItem,				ItemProxy.Category.Player,				this.itemsById);
		AddItemInformationFromListTo<ConfigPointItem>				(sdb.ConfigItems.configPointItem,				ItemProxy.Category.Point,				this.itemsById);
		AddItemInformationFromListTo<ConfigCandyItem>				(sdb.ConfigItems.configCandyItem,				ItemProxy.Category.Candy,				this.itemsById);
	}
	static void AddItemInformationFromListTo<T>(List<T> list, ItemProxy.Category cat, Dictionary<int, ItemProxy.ItemInformation> dic) where T : IConfigItem
	{
		// A missing list adds nothing for its category.
		if (list == null) return;

		using(var er = list.GetEnumerator()) {
			while(er.MoveNext()) {
				T item = (T)er.Current;

				ItemProxy.ItemInformation ii = new ItemInformation ();
				ii.category = cat;
				ii.configItem = (IConfigItem)item;

				dic.Add (item.id, ii);
			}
		}
	}

	public	IEnumerable<string>GetImageUrlAll()
	{
		if (this.itemsById == null) {
			InitItems();
		}

		// A set, so items sharing an imageName give a single URL.
		HashSet<string> urlSet = new HashSet<string>();
        using(var er = itemsById.GetEnumerator())
		while (er.MoveNext())
		{
			var item = er.Current;
			urlSet.Add(this.GetImageUrl(item.Value.configItem));
		}

		return urlSet;
	}
	public string GetImageUrl(IConfigItem item)
	{
		// With base B and imageName "ball", this gives "B100x100/ball.png"; no separator is
		// inserted, so B must end with one.
		return GetImageUrlBase() + "100x100/" + item.imageName + ".png";
	}
	string GetImageUrlBase()
	{
		ServerMasterDatabase sdb = ServerMasterData.GetDatabase();

		// The link table is searched only while the cache is null or empty, so a failed lookup is
		// tried again on the next call.
		if (string.IsNullOrEmpty (this.imageUrlBase)) {
			List<ConfigLink> linkList = sdb.ConfigLinks.configLink;
			for (int i = 0; i < linkList.Count; ++i)
			{
				if (linkList[i].id == "images_items")
				{
					this.imageUrlBase = linkList[i].url;
					break;
				}
			}
		}

		// Without an "images_items" link the assertion reports it, and the unset value is
		// returned.
		Torravan.DebugUtils.Assert(!string.IsNullOrEmpty(this.imageUrlBase), "image_items is not properly set in master data");
		return this.imageUrlBase;
	}
	public ItemInformation GetInformationById(int id)
	{
		if (this.itemsById == null) {
			InitItems ();
		}
		// An unknown id gives null rather than an exception.
		if (itemsById.ContainsKey (id)) {
			return itemsById [id];
		} else {
			return null;
		}
	}
	public bool IsConfigItem(int id)
	{
		return GetConfigItemById (id) != null;
	}
	public IConfigItem GetConfigItemById(int id)
	{
		ItemProxy.ItemInformation ii = GetInformationById (id);
		if (ii != null) {
			return ii.configItem;
		} else {
			return null;
		}
	}
	/// <summary>
	/// Gives one entry per held ticket type that has a master config, zero counts included; the
	/// first matching config is used, and types with no config are dropped.
	/// </summary>
	public List<InventoryInformation> GetLocalGachaTicketItems ()
	{
		FoxUser foxUser = GameWork.instance.FoxUser;
		Items					items	= foxUser.items;

		ServerMasterDatabase	sdb		= ServerMasterData.GetDatabase();

		var list = new List<InventoryInformation> ();

		foreach (var ticket in items.gachaTicketItems) {
			foreach (ConfigGachaTicketItem item in sdb.ConfigItems.configGachaTicketItem) {
				if (item.type == ticket.Key) {
					InventoryInformation info = new InventoryInformation ();
					info.amount = ticket.Value;
					info.configItem = item;
					list.Add (info);
					break;
				}
			}
		}

		return list;
	}
	public List<InventoryInformation> GetLocalItems()
	{
		FoxUser foxUser = GameWork.instance.FoxUser;
		Items items = foxUser.items;

		ServerMasterDatabase sdb = ServerMasterData.GetDatabase();

		var list = new List<InventoryInformation>();
		foreach (var ticket in items.gachaTicketItems)
		{
			foreach (ConfigGachaTicketItem item in sdb.ConfigItems.configGachaTicketItem)
			{
				// Unlike GetLocalGachaTicketItems, types with a count of zero are left out here.
				if (item.type == ticket.Key && ticket.Value > 0)
				{
					InventoryInformation info = new InventoryInformation();
					info.amount = ticket.Value;
					info.configItem = item;
					list.Add(info);
					break;
				}
			}
		}
		// Recovery items come after all gacha tickets in the result.
		foreach (var item in items.recoveryItems)
		{
			foreach (ConfigRecoveryItem config in sdb.ConfigItems.configRecoveryItem)
			{
				if (config.type == item.Key && item.Value > 0)
				{
					InventoryInformation info = new InventoryInformation();
					info.amount = item.Value;
					info.configItem = config;
					list.Add(info);
					break;
				}
			}


		}
		return list;
	}
	public int GetItemAmount(int id)
	{
		// The id must be in the lookup; for an unknown id ii is null and reading its category
		// throws.
		ItemInformation ii = GetInformationById(id);

		switch (ii.category)
		{
			// Recovery and ExpireRecovery both ask UserProxy for the held count by the config's
			// type.
			case Category.Recovery:
			{
				ConfigRecoveryItem config = (ConfigRecoveryItem)ii.configItem;
				return Torravan.SingletonMono<UserProxy>.instance.GetRecoveryItemAmount(config.type);
			}
			case Category.IncreaseAttribute:
			{
				ConfigIncreaseAttributeItem config = (ConfigIncreaseAttributeItem)ii.configItem;
				// For these items the result is the user's current limit (deck or inventory size),
				// not a count of held items.
				switch (config.type)
				{
					case ConfigIncreaseAttributeType.EXPAND_DECK:
						return Torravan.SingletonMono<UserProxy>.instance.GetLocalMaxDeckSize();
					case ConfigIncreaseAttributeType.going_home_max_size:
						return Torravan.SingletonMono<UserProxy>.instance.GetLocalMaxInventorySize();
					default:
						Torravan.DebugUtils.Assert(false, "unknown type");
						break;
				}
				break;
			}
			case Category.ExpireRecovery:
			{
				ConfigExpireRecoveryItem config = (ConfigExpireRecoveryItem)ii.configItem;
				return Torravan.SingletonMono<UserProxy>.instance.GetRecoveryItemAmount(config.type);
			}
			case Category.ClubEmblem:
			case Category.Currency:
			case Category.GachaTicket:
			case Category.LeagueEmblem:
			case Category.Player:
			case Category.Point:
			case Category.Manager:
				// These categories only assert and then return 0 below.
				Torravan.DebugUtils.Assert(false, "not implemented yet:" + ii.category.ToString());
				break;
		}
		// Also reached for unknown attribute types and for ImmediateRecovery and Candy, which have
		// no case above.
		return 0;
	}
	/// <summary>
	/// The candy item of this class (ConfigCandyItem.candyTitleId), 0 when the master has none.
	/// </summary>
	public int GetItemIdByCandyItemTitleId(CandyItemTitleId titleId)
	{
		// Find returns the first entry whose candyTitleId equals the enum value, for example 3 for
		// VeryHard, or null if none matches.
		ConfigCandyItem item = ServerMasterData.GetDatabase().ConfigItems.configCandyItem.Find(x => x.candyTitleId == (int)titleId);
		return item == null ? 0 : item.id;
	}
	public int GetCandyItemAmount(CandyItemTitleId titleId)
	{
		int amount;
		// TryGetValue leaves amount at 0 when the key is absent, as it is for id 0 when the master
		// has no matching candy.
		GameWork.instance.FoxUser.items.candyItems.TryGetValue(GetItemIdByCandyItemTitleId(titleId), out amount);
		return amount;
	}
	public long GetCurrentCost(ConfigShopCostType costType)
	{
		switch (costType)
		{
			// Only star_dust is supported; it maps to the user's soccer coin.
			case ConfigShopCostType.star_dust: 		return 	Torravan.SingletonMono<UserProxy>.instance.GetLocalSoccerCoin();
			default:break;
		}
		Torravan.DebugUtils.Assert(false, "unknown cost type"); 
		return 0;
	}

	public void RequestUseRecoveryItem()
	{
		UseRecoveryItemInDto dto = new UseRecoveryItemInDto();
		// Both request methods send the same command and differ only in this recovery type.
		dto.type = ConfigRecoveryType.special;
		httpSendRequest.Send<SingleFoxUserOutDto> (HttpCommand.use_recovery_item, dto);
	}
	
	public void RequestUseRecoveryTicketItem()
	{
		UseRecoveryItemInDto dto = new UseRecoveryItemInDto();
		dto.type = ConfigRecoveryType.STAMINA;
		httpSendRequest.Send<SingleFoxUserOutDto> (HttpCommand.use_recovery_item, dto);
	}
	
	public ConfigGachaTicketItem FindGachaTicketItem (string type)
	{
		ServerMasterDatabase sdb = ServerMasterData.GetDatabase();
		List<ConfigGachaTicketItem> items = sdb.ConfigItems.configGachaTicketItem;

		if (items != null) {
			// Returns the first ticket config of that type, or null if none matches; a missing
			// list also gives null.
			return items.Find( x => x.type == type );
		}

		return null;
	}

}
