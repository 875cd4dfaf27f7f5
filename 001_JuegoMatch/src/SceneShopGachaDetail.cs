using Torravan;

/// <summary>
/// The gacha draw presentation between a draw (gacha_draw answered, GachaProxy.ResGachaDraw set)
/// and its result. The presentation's bundle is kept resident while the gacha screens run: the
/// gacha screens create it, and free it unless they go on to this scene.
/// </summary>
public class SceneShopGachaDetail : SceneTop<SceneShopGachaDetail>
{
	private const string RESIDENT_ASSET_BUNDLE = "init/prefabs/sceneui/sceneshopgachadetail.unity3d";
	private static bool isMounting;
	private static bool isMounted;

	public static void CreateResidentAsset()
	{
		if (isMounted || isMounting)
		{
			return;
		}
		isMounting = true;
		BundleResource.MountAssetBundleAsync(RESIDENT_ASSET_BUNDLE, () =>
		{
			isMounting = false;
			isMounted = true;
		});
	}

	/// <summary>
	/// False while the bundle is still being mounted.
	/// </summary>
	public static bool CanFreeResidentAsset()
	{
		return !isMounting;
	}

	public static void FreeResidentAsset()
	{
		if (isMounted)
		{
			BundleResource.UnmountAssetBundle(RESIDENT_ASSET_BUNDLE);
			isMounted = false;
		}
	}

	protected override void InitScene()
	{
		CreateResidentAsset();
	}

	protected override bool IsFinishInitScene()
	{
		return isMounted;
	}

	protected override bool UpdateScene()
	{
		if (GachaProxy.instance.ResGachaDraw != null)
		{
			nextSceneName = SceneManager.SceneName.GachaResult;
			isFinish = true;
		}
		return isFinish;
	}

	protected override void FinishScene()
	{
		SceneManager.instance.ChangeScene(nextSceneName);
	}
}
