using System.Reflection;
using FOX3api;
using Torravan;
using Xunit;

// Banner redirects: the home scene's redirect cases use the values the server sends.
public class BannerTests : GameTest
{
	// Coin packs open the coin shop in coin mode; a gacha banner without its event falls back to the gacha scene.
	[Fact]
	public void Banner_redirect_sets_the_next_scene()
	{
		root.AddComponent<TransitionManager>();
		ShopProxy shop = root.AddComponent<ShopProxy>();
		SceneHome home = root.AddComponent<SceneHome>();
		PropertyInfo next = typeof(SceneTop<SceneHome>).GetProperty("nextSceneName", BindingFlags.NonPublic | BindingFlags.Instance);

		home.ExecFromBannerRedirectType(ConfigRedirectType.SCOUT_COINS, new BannerProperty(new BannerProperty.Options()));
		Assert.Equal(SceneManager.SceneName.ShopCoin, next.GetValue(home));
		Assert.Equal(ShopProxy.Mode.Coin, shop.mode);

		home.ExecFromBannerRedirectType(ConfigRedirectType.SCOUT_GACHA, new BannerProperty(new BannerProperty.Options()));
		Assert.Equal(SceneManager.SceneName.ShopGacha, next.GetValue(home));
	}
}
