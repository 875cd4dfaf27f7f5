/*
 * Mounts a fixed list of twenty match asset bundles in one BundleResource call. A static flag
 * guards the call, so once Preload has completed, later calls return immediately.
 */
using Torravan;
using System.Collections.Generic;

public static class JuegoAssetBundlePreloader
{

	/// <summary>
	/// These paths go as they are to BundleResource.MountAssetBundles. Adding an entry here
	/// includes it in the one-time mount.
	/// </summary>
	private static readonly List<string> m_preloadedAssetBundles = new List<string>()
	{
		"init/matchbundles/players/prefabs.unity3d",
		"init/matchbundles/players/models/hair.unity3d",
		"init/matchbundles/players/models/body.unity3d",
		"init/matchbundles/players/textures/shoe.unity3d",
		"init/matchbundles/players/textures/glove.unity3d",
		"init/matchbundles/players/textures/normalmap/head.unity3d",
		"init/matchbundles/players/textures/normalmap/all.unity3d",
		"init/matchbundles/players/textures/hair.unity3d",
		"init/matchbundles/players/textures/body.unity3d",
		"init/matchbundles/players/materials.unity3d",
		"init/matchbundles/balls.unity3d",
		"init/matchbundles/goals.unity3d",
		"init/matchbundles/match.unity3d",
		"init/matchbundles/matchsummary.unity3d",
		"init/matchbundles/stadiums/animatedmodels/adboard.unity3d",
		"init/matchbundles/stadiums/controllers/adboard.unity3d",
		"init/matchbundles/stadiums/models/common_model.unity3d",
		"init/matchbundles/stadiums/models/common_model/challenge_accesory.unity3d",
		"init/matchbundles/stadiums/models/common_model/spectators.unity3d",
		"init/matchbundles/stadiums/models/sky.unity3d",
	};

	private static bool m_isDone = false;

	public static void Preload()
	{
		if (m_isDone)
		{
			return;
		}

		ProfilerUtility.BeginSample("SceneJuegoMatch::PrepareAssetBundles");
		BundleResource.MountAssetBundles(m_preloadedAssetBundles);
		// The flag is set only after the mount call returns. If mounting throws, the flag stays
		// false and the next Preload tries again.
		m_isDone = true;
		ProfilerUtility.EndSample();
	}
}
