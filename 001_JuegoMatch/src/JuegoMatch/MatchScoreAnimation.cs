/*
 * Pooled 3D scoreboard celebration shown after a goal, built on MatchGoalCelebrationAnimation.
 * Show first destroys digits left over from a previous use and reveals the locator group for the
 * scoring side. It then builds digit and hyphen objects from per-digit prefabs, where the scoring
 * side also gets its previous score. Finally it moves the effect object to that side's position
 * and plays the "TakeScore" state, and the base Update handles completion and the callback. Digits
 * and hyphen share two cached material clones whose cubemap follows the stadium lighting; these
 * are created on first use and destroyed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;

namespace JuegoMatch
{
    /// <summary>
    /// 得点演出
    /// </summary>
    public class MatchScoreAnimation : MatchGoalCelebrationAnimation, ISpawnable
    {
        #region Variables

        [Serializable]
        private struct NumberObject
        {
            public Transform Parent;
            public Transform LeftPreviousNumber;
            public Transform LeftCurrentNumber;
            public Transform Hyphen;
            public Transform RightPreviousNumber;
            public Transform RightCurrentNumber;
        }

        #region Constants
        private const string ScoreAnimationStateName = "TakeScore";
        #endregion

        [SerializeField]
        private NumberObject m_ScoreHomeLocator;

        [SerializeField]
        private NumberObject m_ScoreAwayLocator;

        [SerializeField]
        private Transform m_EffectsPositionHome;

        [SerializeField]
        private Transform m_EffectsPositionAway;

        [SerializeField]
        private Transform m_ScoreEffectObject;

        private Material m_NumberEnvironmentMaterial;

        private Material m_HyphenEnvironmentMaterial;

        /// <summary>
        /// Indices 0 to 9 are the digit prefabs, which LoadNumbers looks up using the digit value
        /// as the index. Index 10 is the hyphen used by LoadHyphen.
        /// </summary>
        private readonly string[] NumberResources = new []
        {
            "Init/MatchBundles/Match/MatchScore3D/Prefabs/Numbers/Num_G_0.prefab",
            "Init/MatchBundles/Match/MatchScore3D/Prefabs/Numbers/Num_G_1.prefab",
            "Init/MatchBundles/Match/MatchScore3D/Prefabs/Numbers/Num_G_2.prefab",
            "Init/MatchBundles/Match/MatchScore3D/Prefabs/Numbers/Num_G_3.prefab",
            "Init/MatchBundles/Match/MatchScore3D/Prefabs/Numbers/Num_G_4.prefab",
            "Init/MatchBundles/Match/MatchScore3D/Prefabs/Numbers/Num_G_5.prefab",
            "Init/MatchBundles/Match/MatchScore3D/Prefabs/Numbers/Num_G_6.prefab",
            "Init/MatchBundles/Match/MatchScore3D/Prefabs/Numbers/Num_G_7.prefab",
            "Init/MatchBundles/Match/MatchScore3D/Prefabs/Numbers/Num_G_8.prefab",
            "Init/MatchBundles/Match/MatchScore3D/Prefabs/Numbers/Num_G_9.prefab",
            "Init/MatchBundles/Match/MatchScore3D/Prefabs/Numbers/Num_G_hyphen.prefab",
        };

        /// <summary>
        /// Local x spacing between consecutive digit objects. Its sign, passed on as mergin, also
        /// sets the digit order in LoadNumbers.
        /// </summary>
        private readonly float ScoreWidth = 0.011F;        // 微調整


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
        public static MatchScoreAnimation Create(Transform parent)
        {
            var prefab = BundleResource.Load<GameObject>("Init/MatchBundles/Match/MatchScore3D/Prefabs/MatchScore.prefab");
            var effect = SpawnPoolUtility.Spawn("MainPool", prefab, parent);
            MatchScoreAnimation matchScoreAnimation = effect.GetComponent<MatchScoreAnimation>();
            matchScoreAnimation.Init();

            return matchScoreAnimation;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            // Places the instance at local (1000, 1000, 0) with identity rotation and unit scale,
            // then hides it through Clear.
            Init(new Vector3(1000, 1000, 0));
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

            // 親ノードを非表示にしておく
			m_ScoreHomeLocator.Parent.gameObject.SetActive(false);
			m_ScoreAwayLocator.Parent.gameObject.SetActive(false);

			// スコアをクリアする
            GameObjectHelper.DestroyAllChildren(m_ScoreHomeLocator.LeftCurrentNumber);
            GameObjectHelper.DestroyAllChildren(m_ScoreAwayLocator.LeftCurrentNumber);
            GameObjectHelper.DestroyAllChildren(m_ScoreHomeLocator.RightCurrentNumber);
            GameObjectHelper.DestroyAllChildren(m_ScoreAwayLocator.RightCurrentNumber);
            GameObjectHelper.DestroyAllChildren(m_ScoreHomeLocator.Hyphen);
            GameObjectHelper.DestroyAllChildren(m_ScoreAwayLocator.Hyphen);

            if (m_ScoreHomeLocator.LeftPreviousNumber != null)
            {
                GameObjectHelper.DestroyAllChildren(m_ScoreHomeLocator.LeftPreviousNumber);
            }
            if (m_ScoreAwayLocator.RightPreviousNumber != null)
            {
                GameObjectHelper.DestroyAllChildren(m_ScoreAwayLocator.RightPreviousNumber);
            }
        }

        /// <summary>
        /// アニメーションを表示する
        /// </summary>
        /// <param name="scoreSide">得点したチーム</param>
        /// <param name="home">ホームのスコア</param>
        /// <param name="away">アウェイのスコア</param>
        /// <param name="waitSeconds">待機時間</param>
        /// <param name="callback">リザルト表示のためのコールバック</param>
        public void Show(MatchDef.Side scoreSide, int home, int away, float waitSeconds, StadiumLightingType lightingType, Action callback)
        {
            // 一度初期状態にリセットしてから表示する
            Clear();
			base.Show(waitSeconds, callback);

            // 親ノードを表示する
            ActiveGoalGroup(scoreSide);

            // SCOREをセット
            switch (scoreSide)
            {
                // Homeチームに得点が入った
                case MatchDef.Side.Home:
                    // Example for a home goal making 2-1: previous home 1, current home 2, hyphen,
                    // away 1. On a first goal home - 1 is 0. Left-hand anchors always use
                    // +ScoreWidth and right-hand anchors -ScoreWidth.
                    InstantiateScoreNumber(m_ScoreHomeLocator.LeftPreviousNumber, home - 1, ScoreWidth, lightingType);
                    InstantiateScoreNumber(m_ScoreHomeLocator.LeftCurrentNumber, home, ScoreWidth, lightingType);
                    InstantiateScoreHyphen(m_ScoreHomeLocator.Hyphen, lightingType);
                    InstantiateScoreNumber(m_ScoreHomeLocator.RightCurrentNumber, away, -ScoreWidth, lightingType);
                    SetEffectsPosition(m_EffectsPositionHome.localPosition);
                    break;

                // Awayチームに得点が入った
                case MatchDef.Side.Away:
                    // Mirror of the home case: the previous score is away - 1 and goes in the
                    // right previous anchor of the away locator.
                    InstantiateScoreNumber(m_ScoreAwayLocator.LeftCurrentNumber, home, ScoreWidth, lightingType);
                    InstantiateScoreHyphen(m_ScoreAwayLocator.Hyphen, lightingType);
                    InstantiateScoreNumber(m_ScoreAwayLocator.RightPreviousNumber, away - 1, -ScoreWidth, lightingType);
                    InstantiateScoreNumber(m_ScoreAwayLocator.RightCurrentNumber, away, -ScoreWidth, lightingType);
                    SetEffectsPosition(m_EffectsPositionAway.localPosition);
                    break;
            }

            // スコア演出
            PlayAnimation(ScoreAnimationStateName);
        }

        /// <summary>
        /// オブジェクトを表示する
        /// </summary>
        /// <param name="scoreSide">得点したチーム</param>
        private void ActiveGoalGroup(MatchDef.Side scoreSide)
        {
	        // A side other than Home or Away enables no group. Show then builds no numbers but
	        // still plays the animation.
	        switch (scoreSide)
	        {
                // Homeチーム
                case MatchDef.Side.Home:
			        if (m_ScoreHomeLocator.Parent != null)
                    {
                        m_ScoreHomeLocator.Parent.gameObject.SetActive(true);
			        }
			        break;

		        // Awayチーム
		        case MatchDef.Side.Away:
			        if (m_ScoreAwayLocator.Parent != null)
                    {
                        m_ScoreAwayLocator.Parent.gameObject.SetActive(true);
			        }
			        break;
	        }
        }

        /// <summary>
        /// Splits score into decimal digits from least significant up; 12 gives 2, then 1. Home
        /// appends them, giving [2, 1], while away inserts at the front, giving [1, 2]. The
        /// do-while runs at least once, so 0 yields the single digit 0. A negative score gives a
        /// negative remainder, which is not a valid index, hence the assert in the caller.
        /// </summary>
        private List<GameObject> LoadNumbers(int score, bool isHome)
        {
            var list = new List<GameObject>();

            do
            {
                // 数字の描画
                int sampleNumber = score % 10;
                GameObject sample = BundleResource.Load<GameObject>(NumberResources[sampleNumber]);
                if (isHome)
                {
                    list.Add(sample);
                }
                else
                {
                    list.Insert(0, sample);
                }
                score /= 10;
            }
            while (score != 0);

            return list;
        }

        private GameObject LoadHyphen()
        {
            return BundleResource.Load<GameObject>(NumberResources[10]);
        }

        private void InstantiateScoreNumber(Transform parent, int score, float mergin, StadiumLightingType lightingType)
        {
            if (parent != null)
            {
                DebugUtils.Assert(0 <= score, "Score or Score Side is error: score=" + score);

                // A positive mergin selects the appending order, so left anchors get
                // least-significant-first lists and right anchors most-significant-first lists.
                var instantiateObjects = LoadNumbers(score, mergin > 0F);

                // The template is the first digit prefab's shared material. The clone is built
                // once and reused by every later call and anchor until OnDestroy.
                if (m_NumberEnvironmentMaterial == null)
                {
                    m_NumberEnvironmentMaterial = CreateEnvironmentMaterial(instantiateObjects[0].GetComponent<Renderer>().sharedMaterial, lightingType);
                }

                for (int index = 0, count = instantiateObjects.Count; index < count; index++)
                {
                    GameObject obj = (GameObject)GameObject.Instantiate(instantiateObjects[index]);
                    obj.transform.SetParent(parent);
                    // Positions are index times mergin. Home 12 with 0.011 puts 2 at x 0 and 1 at
                    // x 0.011. Away 12 with -0.011 puts 1 at x 0 and 2 at x -0.011. In both cases
                    // the tens digit sits at the larger x.
                    obj.transform.localPosition = new Vector3(mergin * index, 0, 0);
                    obj.transform.localRotation = Quaternion.identity;
                    obj.transform.localScale = Vector3.one;
                    // Every digit object gets the same cached clone, so all digits share one
                    // material instance.
                    obj.GetComponent<Renderer>().material = m_NumberEnvironmentMaterial;
                }
            }
        }

        private void InstantiateScoreHyphen(Transform parent, StadiumLightingType lightingType)
        {
            if (parent != null)
            {
                // ハイフンの描画
                GameObject instantiateObject = LoadHyphen();

                // Cached separately from the digit material and built from the hyphen prefab's own
                // shared material. It is freed in DestroyMaterial.
                if (m_HyphenEnvironmentMaterial == null)
                {
                    m_HyphenEnvironmentMaterial = CreateEnvironmentMaterial(instantiateObject.GetComponent<Renderer>().sharedMaterial, lightingType);
                }

                GameObject inst = (GameObject)GameObject.Instantiate(instantiateObject);
                inst.transform.SetParent(parent);
                inst.transform.localPosition = Vector3.zero;
                inst.transform.localRotation = Quaternion.identity;
                inst.transform.localScale = Vector3.one;
                inst.GetComponent<Renderer>().material = m_HyphenEnvironmentMaterial;
            }
        }

        /// <summary>
        /// エフェクトの位置を設定する
        /// </summary>
        /// <param name="localPosition">ローカル座標</param>
        private void SetEffectsPosition(Vector3 localPosition)
        {
            m_ScoreEffectObject.localPosition = localPosition;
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
            // Both clones are owned by this component and are released together.
            GameObjectHelper.SafeDestroy(m_NumberEnvironmentMaterial);
            m_NumberEnvironmentMaterial = null;

            GameObjectHelper.SafeDestroy(m_HyphenEnvironmentMaterial);
            m_HyphenEnvironmentMaterial = null;
        }

        private void OnDestroy()
        {
            DestroyMaterial();
        }

        #endregion
    }
}
