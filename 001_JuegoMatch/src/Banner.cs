/*
 * Wraps each banner press so the banner reacts before the caller's own handler does. Create
 * attaches the component, keeps the options, swaps options.onPressed for a closure around the
 * caller's handler, then runs Setup. A press either opens the web view or asks the home scene to
 * follow the redirect, and then always passes the press on.
 */
using FOX3api;
using Torravan;
using UnityEngine;

/// <summary>
/// A banner strip of the home menus (shop, match): a LoopBanner that can itself open the
/// banner's web view or go where the banner redirects when pressed.
/// </summary>
public class Banner : LoopBanner
{
	public enum BANNER_TYPE
	{
		GACHA_TOP,
		MATCH_TOP
	}

	public new class Options : LoopBanner.Options
	{
		public bool autoExecSceneChange = true;
		public bool autoExecWebView = true;
		public bool labelEnabled = true;
	}

	private Options bannerOptions;

	public static Banner Create(GameObject go, Options options)
	{
		Banner banner = GameObjectHelper.TryAddComponent<Banner>(go);
		banner.bannerOptions = options;
		CallbackOnPressed onPressed = options.onPressed;
		// The caller's handler is captured before the field is overwritten; reading
		// options.onPressed inside the lambda would call this wrapper again and recurse.
		options.onPressed = (redirectType, param) => banner.OnPressed(redirectType, param, onPressed);
		banner.Setup(options);
		foreach (UILabel label in go.GetComponentsInChildren<UILabel>(true))
		{
			label.enabled = options.labelEnabled;
		}
		return banner;
	}

	public BannerProperty GetNowBannerProperty()
	{
		return GetCenterBannerPropety();
	}

	private void OnPressed(ConfigRedirectType redirectType, object param, CallbackOnPressed onPressed)
	{
		BannerProperty bannerProperty = param as BannerProperty;
		if (bannerOptions.autoExecWebView && bannerProperty != null && !string.IsNullOrEmpty(bannerProperty.GetWebView()))
		{
			var initParam = InfoWebViewDialog.InitParam.Create(InfoWebViewDialog.InitParam.defaultSize,
				SingletonMono<LocalizationProxy>.instance.GetKey("GlobalMenu.1.3"), SingletonMono<LocalizationProxy>.instance.GetKey("Common.Close"),
				p => DialogBase.CurrentClose(), bannerProperty.GetWebView());
			InfoWebViewDialog.Create(SingletonMono<SceneManager>.instance.GetNowSceneGameObject(), initParam);
		}
		else if (bannerOptions.autoExecSceneChange)
		{
			// Only a scene carrying SceneHome acts on the redirect; elsewhere the press still
			// reaches the caller's handler.
			SceneHome sceneHome = SingletonMono<SceneManager>.instance.GetNowSceneGameObject().GetComponent<SceneHome>();
			if (sceneHome != null)
			{
				sceneHome.ExecFromBannerRedirectType(redirectType, bannerProperty);
			}
		}
		if (onPressed != null)
		{
			onPressed(redirectType, param);
		}
	}
}
