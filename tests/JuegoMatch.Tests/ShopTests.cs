using System;
using System.Collections.Generic;
using System.Linq;
using FOX3api;
using Xunit;

// Coins for real money (against the Nimble store stand-in), items and bundles, event point exchange.
public class ShopTests : GameTest
{
	static Menu.MenuCollisionMask Mask => Menu.MenuCollisionMask.instance;
	object got;

	// The shop as the coin screen fills it: the store's catalogue (one coin pack), then the master data's
	// shop item and the bundle events.
	ShopProxy Shop()
	{
		user.eventStatus = new EventStatus { shopEventLimits = new() };
		Db.ConfigItems = new ConfigItems { configCurrencyItem = new() { new() { id = 5, amount = 100 }, new() { id = 6, amount = 10 } } };
		Db.ConfigStore = new ConfigStore { configGoogleItem = new() { new ConfigGoogleItem { id = "coins100", gameItemId = 5, cost = 2 } } };
		Db.ConfigShops = new ConfigShops { configShopItem = new() { new ConfigShopItem { id = 7, shopId = 2, gameItemId = 6 } } };
		Add<EventProxy>().SetEventsDataFromHomeData(new LoginOutDto { events = new GetEventsOutDto { events = new ClientEvents { shopBundleEvents = new()
		{
			new ClientShopBundleEvent { id = 30, bundleItems = new() { new() { itemId = 5 }, new() { itemId = 6 } }, eventMeta = new EventMeta() },
		} } } });
		Add<ItemProxy>();
		ShopProxy shop = Add<ShopProxy>();
		shop.GetNimbleMTXCatalog(true);
		Pump(() => shop.items.ContainsKey(ShopProxy.Mode.Coin));
		shop.SetCompleteCallback((t, r) => got = t);
		return shop;
	}

	// Unpaid, as the store answers: no transaction, nothing sent, and the refusal opens an error dialog in the
	// scene (its prefab is not here). With the test's own receipt the purchase goes out as apply_receipt (receipt, local
	// currency;price), then the transaction is granted and finalized, which lifts the input mask.
	[Fact]
	public void Coins_are_bought_only_with_a_store_receipt()
	{
		ShopProxy shop = Shop();
		root.AddComponent<Torravan.SceneManager>();
		Serve("apply_receipt", "{}");
		ShopProxy.Item coins = shop.items[ShopProxy.Mode.Coin].Single();
		Assert.Throws<ArgumentException>(() => shop.PurchaseItem(coins));
		Assert.Empty(NimbleBridge_MTX.GetComponent().GetPendingTransactions());
		Assert.False(Mask.IsOn());

		NimbleBridge_MTX.TestReceipt = "R1";
		shop.PurchaseItem(coins);
		NimbleBridge_MTX.TestReceipt = null;
		Assert.True(Mask.IsOn());
		Pump(() => !Mask.IsOn());
		Assert.Empty(NimbleBridge_MTX.GetComponent().GetPendingTransactions());
		Assert.StartsWith("service=apply_receipt&data={\"currency\":\";2\",\"googleSignedData\":null,\"receipt\":\"R1\"", Assert.Single(server.sent));
	}

	// A purchase the store still holds as pending is resumed before any screen built the catalogue: its receipt
	// still goes out as apply_receipt (no price known), then the transaction is granted and finalized.
	[Fact]
	public void Pending_purchase_is_resumed_before_the_catalogue()
	{
		NimbleBridge_MTX.TestReceipt = "R2";
		NimbleBridge_MTX.GetComponent().PurchaseItem("coins100", t => { }, t => { });
		NimbleBridge_MTX.TestReceipt = null;
		ShopProxy shop = Add<ShopProxy>();
		Serve("apply_receipt", "{}");
		shop.RetryRecoverdTransactions();
		Assert.True(Mask.IsOn());
		Pump(() => !Mask.IsOn());
		Assert.Empty(NimbleBridge_MTX.GetComponent().GetPendingTransactions());
		Assert.StartsWith("service=apply_receipt&data={\"currency\":\";\",\"googleSignedData\":null,\"receipt\":\"R2\"", Assert.Single(server.sent));
	}

	// An item goes out as buy_item (its id and shop), a bundle as buy_bundle; each ends in its task's callback.
	[Fact]
	public void Items_and_bundles_are_bought_from_the_server()
	{
		ShopProxy shop = Shop();
		Serve("buy_item", "{}", "buy_bundle", "{}");
		foreach (ShopProxy.Item item in shop.items[ShopProxy.Mode.Item])
		{
			got = null;
			shop.PurchaseItem(item);
			Pump(() => got != null);
			Assert.Equal(item.bundleItems == null ? ShopProxy.Task.BuyItem : ShopProxy.Task.BuyBundle, got);
		}
		Assert.StartsWith("service=buy_item&data={\"itemId\":7,\"shopId\":2", server.sent[0]);
		Assert.StartsWith("service=buy_bundle&data={\"bundleId\":30", server.sent[1]);
		Assert.False(Mask.IsOn());
	}

	// The event and item go out as exchange_points; the answer's exchange status is kept before the callback runs.
	[Fact]
	public void Event_points_are_exchanged()
	{
		Add<UserProxy>();
		PointExchangeProxy exchange = PointExchangeProxy.Create(Add<PointExchangeProxy>().gameObject);
		Serve("exchange_points", "{\"pointsExchangeStatus\":[{\"exchangeEventId\":4}]}");
		exchange.ExchangeItem(4, 9, r => got = GameWork.instance.pointsExchangeStatus);
		Assert.True(Mask.IsOn());
		Pump(() => got != null);
		Assert.StartsWith("service=exchange_points&data={\"eventId\":4,\"itemId\":9", server.sent[0]);
		Assert.Equal(4, Assert.IsType<List<PointExchangeStatus>>(got).Single().exchangeEventId);
		Assert.False(Mask.IsOn());
	}
}
