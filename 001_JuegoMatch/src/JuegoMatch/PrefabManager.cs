/*
 * Warms up prefabs before they are needed. Init starts a coroutine that spawns and immediately
 * despawns each 3D path through the SpawnPool, then instantiates each 2D path off-screen under a
 * temporary parent, waiting one frame after each prefab. isInit becomes true only after both lists
 * are done, so callers should check it before relying on the cache. The 2D list is currently
 * empty.
 */
using System.Collections;
using PathologicalGames;
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    public class PrefabManager : SingletonMono<PrefabManager>
    {
        private const string kadaiEffectPadh = "Init/MatchBundles/Effects/Prefab";

        [SerializeField]
        private SpawnPool m_spawnPool;

        // 3dprefab
        private readonly string[] prf3d =
        {
            // transition
            "Transitions/Prefabs/TransitionSsize.prefab",
            "Transitions/Prefabs/TransitionMsize_ALL.prefab",
        };

        // 2dprefab
        private readonly string[] prf2d =
        {

        };

        public bool isInit { get; private set; }

        public void Init()
        {
            StartCoroutine(InitCoroutine());
        }

        private IEnumerator InitCoroutine()
        {
            // spawn
            var numPrefabs = prf3d.Length;
            for (var i = 0; numPrefabs > i; i++)
            {
                CachePrefab3D(prf3d[i]);
                // Yielding after each prefab spreads the loading cost over several frames instead
                // of one.
                yield return null;
            }

            numPrefabs = prf2d.Length;
            for (var i = 0; numPrefabs > i; i++)
            {
                CachePrefab2D(prf2d[i]);
                yield return null;
            }

            isInit = true;

            yield return null;
        }

        private void CachePrefab3D(string path, float destroyTime = 0.5f)
        {
            var original = BundleResource.Load<GameObject>(path);
            // Despawning right after spawning returns the instance to the pool, so a later Spawn
            // of the same prefab can reuse it.
            var temp = m_spawnPool.Spawn(original);
            m_spawnPool.Despawn(temp);
        }

        private void CachePrefab2D(string path, float destroyTime = 0.5f)
        {
            var parentObj = SingletonMono<SceneManager>.instance.GetNowSceneUI();
            var original = BundleResource.Load<GameObject>(path);
            if (original == null)
            {
                DebugUtils.LogError("Prefab can't load " + path);
            }

            // The Dummy parent sits 1000 units up to keep the copy out of view. Destroying the
            // parent after destroyTime seconds (0.5 by default) also removes the child made by
            // AddChild.
            var parent = new GameObject("Dummy");
            parent.transform.parent = parentObj.transform;
            parent.transform.localPosition = new Vector3(0.0f, 1000.0f, 0.0f);
            parent.transform.localScale = Vector3.one;

            var temp = NGUITools.AddChild(parent, original);

            Destroy(parent, destroyTime);
        }

        void Update()
        {
            
        }
    }
}
