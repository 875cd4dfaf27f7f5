/*
 * Warms the object pools and gathers asset bundles before a match. Create builds a zero-scale
 * holder and runs Init, which makes the scene-resource cache. StartCreate then runs a coroutine
 * that briefly spawns each listed 3D and 2D prefab, loads scene resources for each initial
 * scenario scene into the cache, and records every asset bundle name touched along the way. Once
 * all of that is done, it mounts the collected bundles asynchronously and waits for them. Callers
 * poll isInit and initProgress, and later read cached scenes through
 * TryGetCachedJuegoSceneResource.
 */
using UnityEngine;
using Torravan;
using System.Collections;
using System;
using System.Collections.Generic;

namespace JuegoMatch
{
    public class JuegoPrefabManager : SingletonMono<JuegoPrefabManager>
    {

        /// <summary>
        /// Is false from StartCreate until the coroutine finishes.
        /// </summary>
        public bool isInit { get; private set; }
        /// <summary>
        /// Ramps 0–0.3 over the 3D prefabs, 0.3–0.5 over the 2D prefabs, then 0.6 after the
        /// animations, 0.8 after the mount, and 1.0 when done.
        /// </summary>
        public float initProgress { get; private set; }

        /// <summary>
        /// Keyed by scene id as a string. CachePlayerAnimation writes to it, and
        /// TryGetCachedJuegoSceneResource reads it.
        /// </summary>
        private Dictionary<string, JuegoSceneManager.SceneResourceCache> m_cachedJuegoSceneResources;

        private const string kadaiEffectPadh = "Init/MatchBundles/EffectsNew/Prefab";

        /// <summary>
        /// Each path is spawned into and despawned from MainPool.
        /// </summary>
        private readonly string[] prf3d =
        {
            "Init/MatchBundles/Match/MatchGoal3D/Prefabs/MatchGoal.prefab",
            "Init/MatchBundles/Match/MatchScore3D/Prefabs/MatchScore.prefab",
            "Init/KadaiUnlock/Prefab/UnLock.prefab",
            "Init/MatchBundles/Players/Prefabs/JuegoPlayerCollision.prefab",
            "Init/MatchBundles/Balls/Prefabs/JuegoBall.prefab",
            "Init/MatchBundles/MatchSummary/Prefabs/Field/MatchSummary_field_mirror.prefab",
        };
        
        /// <summary>
        /// Spawned through the UI pool calls into MainUIPool.
        /// </summary>
        private readonly string[] prf2d =
        {
            "Init/Prefabs/SceneUI/SceneJuegoMatch/KadaiCoach/MatchKadaiCoach.prefab",
            "Init/Prefabs/SceneUI/SceneJuegoMatch/MatchMatchUpPlayersName.prefab",
            "Init/Prefabs/SceneUI/SceneJuegoMatch/MatchPlayerList/MatchPlayerList.prefab",
            "Init/Prefabs/SceneUI/SceneJuegoMatch/MatchAdvertise/MatchAdvertise.prefab",
        };

        /// <summary>
        /// Bundle names gathered across all caching steps, with no duplicates. It is cleared on
        /// each StartCreate and mounted at the end of the coroutine.
        /// </summary>
        private List<string> assetBundleNameList = new List<string>();

        /// <summary>
        /// Kept so that a second StartCreate can stop the run that is still going.
        /// </summary>
        private Coroutine initCoroutine;

        public static JuegoPrefabManager Create(GameObject parent)
        {
            var go = new GameObject("JuegoPrefabManager");
            go.transform.SetParent(parent.transform);
            // With zero scale, anything spawned under this transform while caching renders at no
            // size.
            go.transform.localScale = Vector3.zero;
            var juegoPrefabManager = go.AddComponent<JuegoPrefabManager>();
            // Init runs before returning, so the cache dictionary exists before StartCreate or any
            // lookup.
            juegoPrefabManager.Init();
            return juegoPrefabManager;
        }

        public void Init()
        {
            var resident = UIManager.instance.resident;

            m_cachedJuegoSceneResources = new Dictionary<string, JuegoSceneManager.SceneResourceCache>();

            GameObject juegoPrefabManager2d = new GameObject("JuegoPrefabManager2d");
            juegoPrefabManager2d.transform.SetParent(resident.transform);
            juegoPrefabManager2d.transform.localPosition = Vector3.zero;
            juegoPrefabManager2d.transform.localScale = Vector3.zero;

            // The 2D holder sits under the UI resident at zero position and scale, on the NGUI
            // layer.
            GameObjectHelper.ChangeLayer(juegoPrefabManager2d, (int)LayerDef.Layer.NGUI);
        }

        public void StartCreate()
        {
            isInit = false;
            initProgress = 0.0f;
            // Stopping the old run before the list is cleared keeps it from adding names into the
            // new run.
            if (initCoroutine != null)
            {
                StopCoroutine(initCoroutine);
            }

            assetBundleNameList.Clear();
            initCoroutine = StartCoroutine(InitCoroutine());

        }

        /// <summary>
        /// Returns null for a scene that was never cached, for example an id not in the initial
        /// scene list or one asked for before the coroutine reaches the animation step.
        /// </summary>
        public JuegoSceneManager.SceneResourceCache TryGetCachedJuegoSceneResource(string sceneName)
        {
            if (!m_cachedJuegoSceneResources.ContainsKey(sceneName))
            {
                return null;
            }
            return m_cachedJuegoSceneResources[sceneName];
        }

        
        IEnumerator InitCoroutine()
        {
            // With the six 3D paths, progress goes 0, 0.05 … 0.25. The four 2D paths then give
            // 0.3, 0.35, 0.4, 0.45, and the value jumps to 0.6 afterwards.
            for (int numPrefabs = prf3d.Length, i = 0; i < numPrefabs; ++i)
            {
                CachePrefab3D(prf3d[i]);
                initProgress = 0.3f * i / numPrefabs;
                // Waiting one frame per prefab spreads the loading across frames.
                yield return null;
            }

            for (int numPrefabs = prf2d.Length, i = 0; i < numPrefabs; ++i)
            {
                CachePrefab2D(prf2d[i]);
                initProgress = 0.3f + 0.2f * i / numPrefabs;
                yield return null;
            }

            CacheJuegoAnimationInitialize();
            initProgress = 0.6f;
            yield return null;

            // The mount is skipped when no bundle names were gathered. Otherwise the callback's
            // flag ends the wait loop below.
            if (0 < assetBundleNameList.Count)
            {
                bool isFinish = false;
 
                BundleResource.MountAssetBundlesAsync(assetBundleNameList, () =>
                {
                    isFinish = true;
                });

                // テクスチャやマテリアル等の求める前にアセットバンドルをMountする必要があるため、ここで待つ
                while (!isFinish)
                {
                    yield return null;
                }
            }

            initProgress = 0.8f;
            yield return null;

            initProgress = 1.0f;
            isInit = true;
        }

        void CachePrefab3D(string path)
        {
            // Bundle names recorded between StartListUpAssetBundleNames and
            // FinishListUpAssetBundleNames are merged into assetBundleNameList. The list is read
            // after the spawn, so it also covers what the spawn touched.
            BundleResource.StartListUpAssetBundleNames();

            GameObject prefab = BundleResource.Load<GameObject>(path);
            if (null == prefab)
            {
                DebugUtils.LogError("Prefab is null : " + path, DebugUtils.Hockey.SEND_ALWAYS);
            }
            else
            {
                // The instance is spawned and despawned at once, handing it back to MainPool.
                Transform instance = SpawnPoolUtility.Spawn("MainPool", prefab, transform);
                List<string> assetBundleNameList2 = BundleResource.FinishListUpAssetBundleNames();
                // Contains is a linear check; it keeps names in order of first appearance without
                // repeats.
                for (int i = 0; i < assetBundleNameList2.Count; ++i)
                {
                    string name = assetBundleNameList2[i];
                    if (!assetBundleNameList.Contains(name))
                    {
                        assetBundleNameList.Add(name); 
                    }
                }
                SpawnPoolUtility.SafeDespawn("MainPool", instance);
            }

        }

        void CachePrefab2D(string path)
        {
            BundleResource.StartListUpAssetBundleNames();

            GameObject prefab = BundleResource.Load<GameObject>(path);
            if (null == prefab)
            {
                DebugUtils.LogError("Prefab is null : " + path, DebugUtils.Hockey.SEND_ALWAYS);
            }
            else
            {

                Transform instance = SpawnPoolUtility.SpawnUI("MainUIPool", prefab, transform);

                List<string> assetBundleNameList2 = BundleResource.FinishListUpAssetBundleNames();
                for (int i = 0; i < assetBundleNameList2.Count; ++i)
                {
                    string name = assetBundleNameList2[i];
                    if (!assetBundleNameList.Contains(name))
                    {
                        assetBundleNameList.Add(name);
                    }
                }

                SpawnPoolUtility.DespawnUI("MainUIPool", instance);
            }

        }

        /// <summary>
        /// Each scene load runs inside a profiler sample named after the scene. A repeated name
        /// loads again, and the last result replaces the earlier cache entry.
        /// </summary>
        void CachePlayerAnimation(string sceneName)
        {
            ProfilerUtility.BeginSample(sceneName);
            var cache = JuegoSceneManager.LoadSceneResource(sceneName);
            m_cachedJuegoSceneResources[sceneName] = cache;
            ProfilerUtility.EndSample();
        }

        void CacheJuegoAnimationInitialize()
        {
            ServerMasterDatabase masterDatabase = ServerMasterData.GetDatabase();
            FOX3api.ConfigScenarioFlow configScenarioFlow = masterDatabase.ConfigScenarioFlow;
            // Without a scenario flow, nothing is cached and no bundle names are added.
            if (null == configScenarioFlow)
            {
                return;
            }

            BundleResource.StartListUpAssetBundleNames();

            ProfilerUtility.BeginSample("CachePlayerAnimation");
            List<FOX3api.ConfigInitialScene> initialSceneList = configScenarioFlow.configInitialScene;
            for (int i = 0; i < initialSceneList.Count; ++i)
            {
                FOX3api.IConfigBasicScene config = initialSceneList[i];
                // Ids of zero or less are skipped. For example, id 12 with failSceneId 0 caches
                // only "12".
                if (0 < config.id)
                {
                    CachePlayerAnimation(config.id.ToString());
                }
                if (0 < config.failSceneId)
                {
                    CachePlayerAnimation(config.failSceneId.ToString());
                }
            }
            ProfilerUtility.EndSample();

            // A single listing spans all the scene loads above, and its names are merged the same
            // way as for the prefabs.
            List<string> assetBundleNameList2 = BundleResource.FinishListUpAssetBundleNames();
            for (int i = 0; i < assetBundleNameList2.Count; ++i)
            {
                string name = assetBundleNameList2[i];
                if (!assetBundleNameList.Contains(name))
                {
                    assetBundleNameList.Add(name);
                }
            }
        }
    }
}
