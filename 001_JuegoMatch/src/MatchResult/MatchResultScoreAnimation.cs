/*
 * Builds and plays the 3D score display. Create instantiates the prefab under a parent, and Init
 * colours it: a copy of the win, draw or lose material goes on the frame renderers and on the
 * digit and hyphen models spawned under the home, away and penalty-kick locators. ShowScore turns
 * on the matching result group, then starts the model and light animators on states chosen by the
 * detailed outcome. Update waits for the model state to play through, holds for the requested
 * unscaled seconds, then invokes the callback once. SkipAnimation instead jumps both animators to
 * their skip states and drops the callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Torravan;

namespace MatchResult {
	/// <summary>
	/// ファイル名	MatchResultScoreAnimation.cs
	/// </summary>

	public class MatchResultScoreAnimation : MonoBehaviour {

		/// <summary>
		/// In Animation, Update polls the model animator; in Wait, it runs the hold timer; Init and
		/// Finish do nothing per frame.
		/// </summary>
		private enum Step { Init, Animation, Wait, Finish}

		/// <summary>
		/// Local x distance between neighbouring digits; the sign passed into
		/// InstantiateScoreNumber also chooses the digit order.
		/// </summary>
		private const float ScoreWidth = (0.011f);

		/// <summary>
		/// Animator state names played on layer 0 of the model and light animators; each normal
		/// state has a _Skip counterpart used by SkipAnimation.
		/// </summary>
		private const string WinAnimation = "TakeResultScore_Win";
		private const string WinSkipAnimation = "TakeResultScore_Win_Skip";
		private const string DrawAnimation = "TakeResultScore_Draw";
		private const string DrawSkipAnimation = "TakeResultScore_Draw_Skip";
		private const string LoseAnimation = "TakeResultScore_Lose";
		private const string LoseSkipAnimation = "TakeResultScore_Lose_Skip";
		private const string PkWinAnimation = "TakeResultScore_PK_Win";
		private const string PkWinSkipAnimation = "TakeResultScore_PK_Win_Skip";
		private const string PkLoseAnimation = "TakeResultScore_PK_Lose";
		private const string PkLoseSkipAnimation = "TakeResultScore_PK_Lose_Skip";
		private const string LightAnimation = "LightResultAnimation";
		private const string LightSkipAnimation = "LightResultAnimation_Skip";
		private const string LightPkAnimation = "LightResultAnimation_PK";
		private const string LightPkSkipAnimation = "LightResultAnimation_PK_Skip";

		/// <summary>
		/// Digit prefabs indexed 0 to 9 by digit value; index 10 is the hyphen.
		/// </summary>
		private readonly string[] ModelResourcePaths = new string[] { 
			"Init/MatchBundles/Match/MatchResult3D/Prefabs/Numbers/Num_R_0.prefab",
			"Init/MatchBundles/Match/MatchResult3D/Prefabs/Numbers/Num_R_1.prefab",
			"Init/MatchBundles/Match/MatchResult3D/Prefabs/Numbers/Num_R_2.prefab",
			"Init/MatchBundles/Match/MatchResult3D/Prefabs/Numbers/Num_R_3.prefab",
			"Init/MatchBundles/Match/MatchResult3D/Prefabs/Numbers/Num_R_4.prefab",
			"Init/MatchBundles/Match/MatchResult3D/Prefabs/Numbers/Num_R_5.prefab",
			"Init/MatchBundles/Match/MatchResult3D/Prefabs/Numbers/Num_R_6.prefab",
			"Init/MatchBundles/Match/MatchResult3D/Prefabs/Numbers/Num_R_7.prefab",
			"Init/MatchBundles/Match/MatchResult3D/Prefabs/Numbers/Num_R_8.prefab",
			"Init/MatchBundles/Match/MatchResult3D/Prefabs/Numbers/Num_R_9.prefab",
			"Init/MatchBundles/Match/MatchResult3D/Prefabs/Numbers/Num_R_hyphen.prefab",
		};

		/// <summary>
		/// Only the three base outcomes have materials, because LoadMaterial is given
		/// ToScoreResultType, which maps every penalty-kick outcome onto one of these keys.
		/// </summary>
		private readonly Dictionary<MatchResultScore.ScoreResultType, string> MaterialResourcePaths 
		= new Dictionary<MatchResultScore.ScoreResultType, string>() {
			{MatchResultScore.ScoreResultType.Win, "Init/MatchBundles/Match/ScoreMaterials/Materials/MR3D_WIN.mat"},
			{MatchResultScore.ScoreResultType.Draw, "Init/MatchBundles/Match/ScoreMaterials/Materials/MR3D_DRAW.mat"},
			{MatchResultScore.ScoreResultType.Lose, "Init/MatchBundles/Match/ScoreMaterials/Materials/MR3D_LOSE.mat"}
		};

		[SerializeField]
		private MatchResultScore m_ResultScore;

		[SerializeField]
		private Animator m_ModelAnimator;
		[SerializeField]
		private Animator m_LightAnimator;

		[SerializeField]
		private Transform m_MatchResult;
		[SerializeField]
		private Transform m_LightResultLocator;

		[SerializeField]
		private Transform m_WinGroup;
		[SerializeField]
		private Transform m_DrawGroup;
		[SerializeField]
		private Transform m_LoseGroup;

		[SerializeField]
		private Transform m_ScoreHomeLocator;
		[SerializeField]
		private Transform m_ScoreHyphenLocator;
		[SerializeField]
		private Transform m_ScoreAwayLocator;

		[SerializeField]
		private Transform m_PkGroup;
		[SerializeField]
		private Transform m_PkScoreHomeLocator;
		[SerializeField]
		private Transform m_PkScoreAwayLocator;

		[SerializeField]
		private MeshRenderer[] m_Renderers;

		/// <summary>
		/// m_WaitSeconds is the hold after the model clip ends; m_WaitingTimer accumulates unscaled
		/// time toward it.
		/// </summary>
		private float m_WaitSeconds;
		private float m_WaitingTimer;

		private Action m_Callback;

		private Step m_Step;
		/// <summary>
		/// Update must see this state finished before the hold starts.
		/// </summary>
		private string m_PlayingStateName;

		/// <summary>
		/// Per-instance copy of the template material, shared by the frame renderers and every
		/// spawned digit and hyphen, and destroyed in OnDestroy.
		/// </summary>
		private Material m_Material;

		public static MatchResultScoreAnimation Create(GameObject parent, MatchResultScore resultScore) {
			// The instance is parented under the given object with local position, rotation and
			// scale reset, so the prefab's own layout decides placement.
			GameObject prefab = BundleResource.Load<GameObject>("Init/MatchBundles/Match/MatchResult3D/Prefabs/MatchResultScore.prefab");
			GameObject instance = GameObject.Instantiate(prefab) as GameObject;
			instance.transform.SetParent(parent.transform);
			instance.transform.localPosition = Vector3.zero;
			instance.transform.localRotation = Quaternion.identity;
			instance.transform.localScale = Vector3.one;

			MatchResultScoreAnimation animation = instance.GetComponent<MatchResultScoreAnimation>();
			animation.Init(resultScore);

			return animation;
		}

		private void Init(MatchResultScore resultScore) {
			m_ResultScore = resultScore;

			// Clear hides every group and removes any models already under the locators, so the
			// display starts empty and hidden until ShowScore.
			Clear();

			MatchResultScore.ScoreResultType type = m_ResultScore.ToScoreResultType();

			// マテリアルの読み込み・フレーム設定
			m_Material = LoadMaterial(type);
			// sharedMaterial assigns the one copy instead of creating a separate material instance
			// per renderer.
			foreach (MeshRenderer renderer in m_Renderers) {
				renderer.sharedMaterial = m_Material;
			}

			InstantiateScoreNumber(m_ScoreHomeLocator, m_ResultScore.Home, type, ScoreWidth);
			InstantiateScoreHyphen(m_ScoreHyphenLocator, type);
			// Away gets a negative width, which flips both the digit order and the direction the
			// number grows from its locator.
			InstantiateScoreNumber(m_ScoreAwayLocator, m_ResultScore.Away, type, -ScoreWidth);

			if (m_ResultScore.HasPkScore) {
				// Both penalty-kick numbers get a positive width, so both are laid out the same
				// way as the home score.
				InstantiateScoreNumber(m_PkScoreHomeLocator, m_ResultScore.HomePkScore, type, ScoreWidth);
				InstantiateScoreNumber(m_PkScoreAwayLocator, m_ResultScore.AwayPkScore, type, ScoreWidth);
			}
		}

		private void Reset() {
		}

		private void Clear() {
			m_MatchResult.gameObject.SetActive(false);
			m_WinGroup.gameObject.SetActive(false);
			m_DrawGroup.gameObject.SetActive(false);
			m_LoseGroup.gameObject.SetActive(false);
			m_LightResultLocator.gameObject.SetActive(false);
			m_PkGroup.gameObject.SetActive(false);

			if (m_ScoreHomeLocator != null) {
				GameObjectHelper.DestroyAllChildren(m_ScoreHomeLocator);
			}

			if (m_ScoreHyphenLocator != null) {
				GameObjectHelper.DestroyAllChildren(m_ScoreHyphenLocator);
			}

			if (m_ScoreAwayLocator != null) {
				GameObjectHelper.DestroyAllChildren(m_ScoreAwayLocator);
			}

			if (m_PkScoreHomeLocator != null) {
				GameObjectHelper.DestroyAllChildren(m_PkScoreHomeLocator);
			}

			if (m_PkScoreAwayLocator != null) {
				GameObjectHelper.DestroyAllChildren(m_PkScoreAwayLocator);
			}
		}

		public void ShowScore(float waitSeconds, Action callback) {
			m_WaitSeconds = waitSeconds;
			m_Callback = callback;

			// Groups and animation states use the detailed outcome, while the material picked in
			// Init used the folded one.
			MatchResultScore.ScoreResultType type = m_ResultScore.ToScoreResultTypeWithPk();

			// PKの場合はGroupも
			ChangeActiveResultGroup(type);

			// アニメーション再生
			PlayModelNormalAnimation(type);

			// ライトアニメーション再生
			PlayLightNormalAnimation(type);
		}

		// リザルトグループを切り替え
		private void ChangeActiveResultGroup(MatchResultScore.ScoreResultType resultType) {
			switch (resultType) {
			case MatchResultScore.ScoreResultType.Win:
				m_WinGroup.gameObject.SetActive(true);
				break;

			case MatchResultScore.ScoreResultType.PkWin:
				m_WinGroup.gameObject.SetActive(true);
				m_PkGroup.gameObject.SetActive(true);
				break;

			case MatchResultScore.ScoreResultType.Draw:
				m_DrawGroup.gameObject.SetActive(true);
				break;

			case MatchResultScore.ScoreResultType.PkDraw:
				m_DrawGroup.gameObject.SetActive(true);
				m_PkGroup.gameObject.SetActive(true);
				break;

			case MatchResultScore.ScoreResultType.Lose:
				m_LoseGroup.gameObject.SetActive(true);
				break;

			case MatchResultScore.ScoreResultType.PkLose:
				m_LoseGroup.gameObject.SetActive(true);
				m_PkGroup.gameObject.SetActive(true);
				break;
			}
		}

		// マテリアルの読み込み
		private Material LoadMaterial(MatchResultScore.ScoreResultType resultType) {
			// Dictionary indexing throws when the key is absent; only Win, Draw and Lose are
			// present.
			string path = MaterialResourcePaths[resultType];
			Material template = BundleResource.Load<Material>(path);
			// A copy is made so OnDestroy can destroy this material without touching the bundle's
			// template.
			return new Material(template);
		}

		// スコアのモデルを読み込み
		private List<GameObject> LoadNumbers(int score, MatchResultScore.ScoreResultType resultType, bool isHome) {
			List<GameObject> resources = new List<GameObject>();
			// A do-while loop means a score of 0 still yields one "0" digit. Digits come off least
			// significant first, so for 12 the loop sees 2 and then 1. Home appends them, giving
			// [2, 1]; away inserts each at the front, giving [1, 2].
			do {
				int target = score % 10;
				
				GameObject number = BundleResource.Load<GameObject>(ModelResourcePaths[target]);
				if (isHome) {
					resources.Add(number);
				} else {
					resources.Insert(0, number);
				}

				score = score / 10;

			} while (score != 0);

			return resources;
		}

		// ハイフンを読みこみ
		private GameObject LoadHyphen(MatchResultScore.ScoreResultType type) {
			return BundleResource.Load<GameObject>(ModelResourcePaths[10]);
		}

		// 読み込んだスコアのモデルを生成し配置
		private void InstantiateScoreNumber(Transform parent, int score, MatchResultScore.ScoreResultType resultType, float mergin) {
			if (parent != null) {
				// A positive margin selects home ordering. For 12 with width 0.011, home places 2
				// at x 0 and 1 at x 0.011, while away places 1 at x 0 and 2 at x -0.011. Either
				// way the tens digit sits at the larger x, so both numbers read the same way while
				// growing in opposite directions from their locators.
				List<GameObject> list = LoadNumbers(score, resultType, 0 < mergin);
				for (int i = 0, max = list.Count; i < max; i++) {
					GameObject number = GameObject.Instantiate(list[i]) as GameObject;
					number.transform.SetParent(parent);
					number.transform.localPosition = new Vector3(mergin * i, 0, 0);
					number.transform.localRotation = Quaternion.identity;
					number.transform.localScale = Vector3.one;

					// マテリアルを割り当て
					Renderer numberRenderer = number.GetComponent<Renderer>();
					// Each digit shares the outcome material with the frame.
					numberRenderer.sharedMaterial = m_Material;
				}
			}
		}

		// ハイフンの生成
		private void InstantiateScoreHyphen(Transform parent, MatchResultScore.ScoreResultType resultType) {
			if (parent != null) {
				GameObject template = LoadHyphen(resultType);
				GameObject hyphen = GameObject.Instantiate(template) as GameObject;
				hyphen.transform.SetParent(parent);
				hyphen.transform.localPosition = Vector3.zero;
				hyphen.transform.localRotation = Quaternion.identity;
				hyphen.transform.localScale = Vector3.one;

				// マテリアルを割り当て
				Renderer hyphenRenderer = hyphen.GetComponent<Renderer>();
				hyphenRenderer.sharedMaterial = m_Material;
			}
		}

		// モデルアニメーションを再生
		private void PlayModelAnimation(string stateName) {
			m_MatchResult.gameObject.SetActive(true);
			// Plays on layer 0 from normalized time 0, so the state restarts even if it was
			// already playing.
			m_ModelAnimator.Play(stateName, 0, 0f);
		}

		// モデルアニメーションを再生
		private void PlayModelNormalAnimation(MatchResultScore.ScoreResultType resultType) {
			string stateName = null;

			// PkDraw has no model clip of its own, so it plays the draw clip.
			switch (resultType) {
			case MatchResultScore.ScoreResultType.Win:
				stateName = WinAnimation;
				break;
			case MatchResultScore.ScoreResultType.Draw:
				stateName = DrawAnimation;
				break;
			case MatchResultScore.ScoreResultType.Lose:
				stateName = LoseAnimation;
				break;
			case MatchResultScore.ScoreResultType.PkWin:
				stateName = PkWinAnimation;
				break;
			case MatchResultScore.ScoreResultType.PkDraw:
				stateName = DrawAnimation;
				break;
			case MatchResultScore.ScoreResultType.PkLose:
				stateName = PkLoseAnimation;
				break;
			}

			// The step is set before playing, so Update starts polling this state's end on the
			// next frame.
			m_Step = Step.Animation;
			m_PlayingStateName = stateName;

			PlayModelAnimation(stateName);
		}

		// スキップ
		private void PlayModelSkipAnimation(MatchResultScore.ScoreResultType resultType) {
			string stateName = null;

			switch (resultType) {
			case MatchResultScore.ScoreResultType.Win:
				stateName = WinSkipAnimation;
				break;
			case MatchResultScore.ScoreResultType.Draw:
				stateName = DrawSkipAnimation;
				break;
			case MatchResultScore.ScoreResultType.Lose:
				stateName = LoseSkipAnimation;
				break;

			case MatchResultScore.ScoreResultType.PkWin:
				stateName = PkWinSkipAnimation;
				break;
			case MatchResultScore.ScoreResultType.PkDraw:
				// PkDraw uses the draw skip state, matching its normal clip.
				stateName = DrawSkipAnimation;
				break;
			case MatchResultScore.ScoreResultType.PkLose:
				stateName = PkLoseSkipAnimation;
				break;
			}

			PlayModelAnimation(stateName);
		}

		private void PlayLightAnimation(string stateName) {
			m_LightResultLocator.gameObject.SetActive(true);
			m_LightAnimator.Play(stateName, 0, 0);
		}

		private void PlayLightNormalAnimation(MatchResultScore.ScoreResultType resultType) {
			string stateName = null;

			// Light states depend only on whether penalty kicks are shown, not on who won.
			switch (resultType) {
			case MatchResultScore.ScoreResultType.Win:
			case MatchResultScore.ScoreResultType.Draw:
			case MatchResultScore.ScoreResultType.Lose:
				stateName = LightAnimation;
				break;

			case MatchResultScore.ScoreResultType.PkWin:
			case MatchResultScore.ScoreResultType.PkDraw:
			case MatchResultScore.ScoreResultType.PkLose:
				stateName = LightPkAnimation;
				break;
			}

			PlayLightAnimation(stateName);
		}

		private void PlayLightSkipAnimation(MatchResultScore.ScoreResultType resultType) {
			string stateName = null;

			switch (resultType) {
			case MatchResultScore.ScoreResultType.Win:
			case MatchResultScore.ScoreResultType.Draw:
			case MatchResultScore.ScoreResultType.Lose:
				stateName = LightSkipAnimation;
				break;

			case MatchResultScore.ScoreResultType.PkWin:
			case MatchResultScore.ScoreResultType.PkDraw:
			case MatchResultScore.ScoreResultType.PkLose:
				stateName = LightPkSkipAnimation;
				break;
			}

			PlayLightAnimation(stateName);
		}

		void Update() {
			switch (m_Step) {
			case Step.Init:
				break;

			case Step.Animation:
				// Only the model animator is polled; the light animation's end is not waited for.
				if (IsFinishedAnimation(m_ModelAnimator, m_PlayingStateName)) {
					m_Step = Step.Wait;
				}
				break;

			case Step.Wait:
				// Unscaled time keeps the hold running even when Time.timeScale is 0. With
				// ShowScore(0.2f), the callback fires on the first frame where at least 0.2 s has
				// accumulated.
				m_WaitingTimer += Time.unscaledDeltaTime;
				if (m_WaitSeconds <= m_WaitingTimer) {
					OnFinishedAnimation();
					// Moving to Finish after the callback stops it from running again on later
					// frames.
					m_Step = Step.Finish;
				}
				break;

			case Step.Finish:
				break;
			}
		}

		private bool IsFinishedAnimation(Animator animator, string stateName) {
			// Reads layer 0, the layer PlayModelAnimation starts; normalizedTime reaches 1.0 once
			// the state has played through one full pass.
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
			// The name check stops a stale or transitioning state from counting as finished. A
			// state that never matches keeps the step in Animation.
			return (1.0f <= info.normalizedTime) && info.IsName(stateName);
		}

		private void OnFinishedAnimation() {
			if (m_Callback != null) {
				m_Callback();
			}
		}

		public void SkipAnimation() {
			// Clearing the callback means Update never calls it after a skip, so the caller must
			// handle completion itself, as MatchResultPhaseScore does.
			m_Callback = null;
			m_Step = Step.Finish;

			MatchResultScore.ScoreResultType type = m_ResultScore.ToScoreResultTypeWithPk();

			PlayModelSkipAnimation(type);
			PlayLightSkipAnimation(type);
		}

		void OnDestroy() {
			// Frees the material copy made in LoadMaterial.
			GameObjectHelper.SafeDestroy(m_Material);
		}
	}
}
