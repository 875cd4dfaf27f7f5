/*
 * Pooled 3D goal celebration built on MatchGoalCelebrationAnimation. Create spawns the prefab from
 * the "MainPool" pool and places and hides it. Show resets visibility, starts the base
 * wait-and-callback sequence, puts a lighting-specific environment material on the configured
 * renderers and plays the "Take_Goal" state. The base Update then drives the animation to
 * completion. The environment material is a clone created once per component and destroyed in
 * OnDestroy.
 */
using System;
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    /// <summary>
    /// 得点演出
    /// </summary>
    public class MatchGoalAnimation : MatchGoalCelebrationAnimation, ISpawnable
    {
        #region Variables

        #region Constants
        private const string GoalAnimationStateName = "Take_Goal";
        #endregion

        [SerializeField]
        private Renderer[] m_EnvironmentRenderers;

        /// <summary>
        /// Clone built by CreateEnvironmentMaterial. This component owns it and frees it in
        /// DestroyMaterial.
        /// </summary>
        private Material m_EnvironmentMaterial;

        #endregion

        #region ClassMethods

        /// <summary>
        /// Despawn
        /// </summary>
        void ISpawnable.Despawn()
        {
            SpawnPoolUtility.SafeDespawn("MainPool", transform);
        }

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="parent">親ノード</param>
        /// <returns>生成したスコア</returns>
        public static MatchGoalAnimation Create(Transform parent)
        {
            var prefab = BundleResource.Load<GameObject>("Init/MatchBundles/Match/MatchGoal3D/Prefabs/MatchGoal.prefab");
            var effect = SpawnPoolUtility.Spawn("MainPool", prefab, parent);
            MatchGoalAnimation matchGoalAnimation = effect.GetComponent<MatchGoalAnimation>();
            // Init runs on every spawn, so a reused pooled instance is moved back to its start
            // position and hidden before it is returned.
            matchGoalAnimation.Init();

            return matchGoalAnimation;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            Init(new Vector3(-1000, -1000, 0));
        }

        /// <summary>
        /// 自動参照
        /// </summary>
        private void Reset()
        {
        }

        protected override void Clear()
        {
            base.Clear();
        }

        protected void ChangeEnvironmentCubeMap(StadiumLightingType lightingType)
        {
            if (m_EnvironmentMaterial == null)
            {
                // The clone is built from the first renderer's material, so m_EnvironmentRenderers
                // must hold at least one entry. Once cached, later calls reuse it without
                // rebuilding.
                m_EnvironmentMaterial = CreateEnvironmentMaterial(m_EnvironmentRenderers[0].material, lightingType);
            }
            foreach (var renderer in m_EnvironmentRenderers)
            {
                renderer.material = m_EnvironmentMaterial;
            }
        }

        /// <summary>
        /// アニメーションを表示する
        /// </summary>
        /// <param name="waitSeconds">待機時間</param>
        /// <param name="callback">リザルト表示のためのコールバック</param>
        public void Show(float waitSeconds, StadiumLightingType lightingType, Action callback)
        {
            // 一度初期状態にリセットしてから表示する
            Clear();
            // This resolves to the base overload, which records the wait time and callback and
            // shows the model root. PlayAnimation runs last because it is what moves the base step
            // into Animation.
            Show(waitSeconds, callback);

            ChangeEnvironmentCubeMap(lightingType);

            // 得点演出
            PlayAnimation(GoalAnimationStateName);
        }

        /// <summary>
        /// アニメーションを消去する
        /// </summary>
        public override void Hide()
        {
            base.Hide();
        }

        protected override void Update()
        {
            base.Update();
        }

        private void DestroyMaterial()
        {
            GameObjectHelper.SafeDestroy(m_EnvironmentMaterial);
            m_EnvironmentMaterial = null;
        }

        private void OnDestroy()
        {
            DestroyMaterial();
        }

        #endregion
    }
}
