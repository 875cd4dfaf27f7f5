/*
 * Maps each stadium type to a bundle prefab path and loads that prefab, either at once or through
 * a callback. Each loaded stadium gets its own collision prefab instance attached beneath it.
 * Stadium settings are applied as a separate step. That step forces every mesh renderer to cast no
 * shadows and to receive shadows only on selected layers, then hands baked lighting to the
 * stadium's lighting controller. Goal prefabs are instantiated at a given pose under a supplied
 * parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using Torravan;

namespace JuegoMatch
{
    public class StadiumLoader
    {
        /// <summary>
        /// Only these three stadium types have paths; looking up any other type through the indexer
        /// in GetStadiumResourcePath throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<StadiumType, string> m_stadiumPaths = new Dictionary<StadiumType, string>
        {
            {StadiumType.BRITISH, "Init/MatchBundles/Stadiums/Prefabs/generic_british_large_194/generic_british_large_194.prefab"},
            {StadiumType.GERMAN, "Init/MatchBundles/Stadiums/Prefabs/gerneic_german_176/gerneic_german_176.prefab"},
            {StadiumType.SPANISH, "Init/MatchBundles/Stadiums/Prefabs/generic_spanish_segundaa_medium_183/generic_spanish_segundaa_medium_183.prefab"},
        };

        private static string GetStadiumResourcePath(StadiumType stadiumType)
        {
            return m_stadiumPaths[stadiumType];
        }

        /// <summary>
        /// Loads synchronously, then applies the shadow fixes and baked lighting before returning,
        /// so the caller receives a stadium that is ready to show.
        /// </summary>
        public static StadiumLightingController LoadStadium(StadiumType stadiumType, Camera bgCamera, StadiumLightingType lightingType)
        {
            StadiumLightingController ret = LoadStadium(stadiumType);
            ApplyStadiumSettings(ret, bgCamera, lightingType);
            return ret;
        }

        /// <summary>
        /// This overload applies no settings; callers that use it must call ApplyStadiumSettings
        /// themselves if they want the shadow fixes and baked lighting.
        /// </summary>
        public static StadiumLightingController LoadStadium(StadiumType stadiumType)
        {
            string path = GetStadiumResourcePath(stadiumType);
            GameObject res = BundleResource.Load<GameObject>(path);
            GameObject go = GameObjectHelper.Instantiate(res);
            // Collision is attached before the controller is returned, so every stadium handed out
            // already has its collision child.
            LoadCollision(go.transform);
            return go.GetComponent<StadiumLightingController>();
        }

        public static void LoadAsyncStadium(StadiumType stadiumType, Action<StadiumLightingController> callback)
        {
            string stadiumResPath = GetStadiumResourcePath(stadiumType);
            // The callback runs only after the bundle load completes; instantiation and collision
            // attachment happen inside it, so the caller's callback receives a stadium in the same
            // state as the synchronous overload returns.
            BundleResource.LoadAsync<GameObject>(stadiumResPath, delegate (GameObject prf)
            {
                // デバッグ用：エディタの非同期読み込みは進捗バーを表示するとロードしたファイルが破棄されるので同期ロード
                // 非同期で返ってきたprefabは破壊されてしまう状態なので再度同期ロードで取得する
            	prf = BundleResource.Load<GameObject>(stadiumResPath);
                GameObject go = GameObjectHelper.Instantiate(prf);
                LoadCollision(go.transform);
                callback(go.GetComponent<StadiumLightingController>());
            });
        }

        public static void ApplyStadiumSettings(StadiumLightingController lightingController, Camera bgCamera, StadiumLightingType lightingType)
        {
            // スタジアム全体の設定 適用
            GameObject stadiumObject = lightingController.gameObject;
            // The check also rewrites the renderers, so the warning only reports that the prefab
            // was set up differently; the stadium is already corrected by the time it is logged.
            bool invalidShadowSetting = CheckShadowSettings(stadiumObject);
            if (invalidShadowSetting)
            {
                Debug.LogWarning(string.Format("Invalid shadow settings for stadium: {0}", stadiumObject.name));
            }

            // ベイクされたデータがあれば反映する
            lightingController.TryApplyLightingData(lightingType, bgCamera);
        }

        // シャドウ関係のチェック、修正
        // * ベイクでシャドウマップサイズが大きくされるのを防ぐ -> シャドウ解像度無しで焼き込めた
        // * ベイク時にシャドウ落とす設定になっていた場合は、メッシュレンダラーに適用されてしまうので、メッシュレンダラーのシャドウ設定を修正した
        // * シャドウはゲーム中動的に作られるのでベイクされているのはおかしい -> ベイクしないよう設定できるか調べる
        //   * 単純にBakingライトじゃないライトをベイクしているだけだった
        private static bool CheckShadowSettings(GameObject go)
        {
            MeshRenderer[] renderers = go.GetComponentsInChildren<MeshRenderer>();

            // Accumulates across renderers: once any renderer needs a change the flag stays true,
            // and every renderer is still rewritten regardless.
            bool invalidShadow = false;

            // メッシュレンダラーのシャドウ設定を修正する
            for (int i = 0, imax = renderers.Length; i < imax; i++)
            {
                MeshRenderer meshRenderer = renderers[i];

                // For example, a renderer on layer 12 with casting On and receiveShadows false
                // sets the flag and ends with casting Off and receiveShadows true; a renderer on
                // layer 0 that is already Off and not receiving leaves the flag unchanged.
                bool shouldReceiveShadows = ShouldReceiveShadows(meshRenderer);

                // シャドウ修正が必要といえるか
                invalidShadow = invalidShadow || meshRenderer.shadowCastingMode != ShadowCastingMode.Off;
                invalidShadow = invalidShadow || meshRenderer.receiveShadows != shouldReceiveShadows;

                // メッシュレンダラーのシャドウ設定を修正する
                meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
                meshRenderer.receiveShadows = shouldReceiveShadows;
            }
            return invalidShadow;
        }

        /// <summary>
        /// Decides by the GameObject's layer index alone; only layers 12, 10 and 17 receive
        /// shadows, and every other layer returns false.
        /// </summary>
        public static bool ShouldReceiveShadows(MeshRenderer renderer)
        {
            int layerNo = renderer.gameObject.layer;

            switch (layerNo)
            {
                case 12: // bg
                    return true;
                case 10: // Goal
                    return true;
                case 17: // CalicoBall
                    return true;
                default:
                    return false;
            }
        }

        private static void LoadCollision(Transform parent)
        {
            // A fresh collision instance is created on each call, so each stadium owns its own
            // copy.
            GameObject res = BundleResource.Load<GameObject>("Init/MatchBundles/Stadiums/Models/RailCameraCollision.prefab");
            GameObject go = GameObjectHelper.Instantiate(res);
            MeshRenderer[] renderers = go.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer renderer in renderers)
            {
                // Disabling the renderers keeps the object and its other components active while
                // none of its mesh is drawn.
                renderer.enabled = false;
            }

            // Assigning transform.parent keeps the instance's world position, so it is not moved
            // relative to the stadium; destroying the stadium also destroys this child.
            go.transform.parent = parent;
        }

        public static GoalController InstantiateGoalWithCloth(Transform parent, TransformData td)
        {
            GameObject res = BundleResource.Load<GameObject>("Init/MatchBundles/Goals/Prefabs/Goal.prefab");
            return InstantiateGoal(parent, td, res);
        }

        public static GoalController InstantiateGoalModel(Transform parent, TransformData td)
        {
            GameObject res = BundleResource.Load<GameObject>("Init/MatchBundles/Goals/Prefabs/GoalModel.prefab");
            return InstantiateGoal(parent, td, res);
        }

        /// <summary>
        /// Both goal variants share this path; parenting happens after instantiation at td's
        /// position and rotation, and because transform.parent keeps the world pose, td acts as a
        /// world pose.
        /// </summary>
        private static GoalController InstantiateGoal(Transform parent, TransformData td, GameObject prefab)
        {
            GameObject go = GameObjectHelper.Instantiate(prefab, td.Pos, td.Rot);
            go.transform.parent = parent;
            GoalController ret = go.GetComponent<GoalController>();
            return ret;
        }
    }
}
