/*
 * Drives the score phase of the match result screen. Init turns the match report's user and
 * opponent scores, including penalty-kick scores, into a MatchResultScore, spawns the score effect
 * and the 3D score animation, and adds fireworks when the user scored more. Show enables the
 * component and starts both animations. The phase ends either when the score animation reports
 * completion after a 0.2 second hold, or when a click during playback skips both. Either route
 * ends by invoking the callback passed to Show.
 */
using UnityEngine;
using System;
using Torravan;
using FOX3api;

namespace MatchResult {
	/// <summary>
	/// ファイル名	MatchResultPhaseScore.cs
	/// </summary>

	public class MatchResultPhaseScore : MonoBehaviour {

		private enum Step { Init, Animation, Finish }

		private MatchResultScoreEffect m_ScoreEffect;
		private MatchResultScoreAnimation m_ScoreAnimation;

		private Action m_CompleteCallback;
		private bool m_IsSkipping;

		private Step m_Step;

		public void Init(EndComMatchOutDto dto) {
			var result = dto.matchReport;

			int homePkScore = result.userPK;
			int awayPkScore = result.opponentPK;

			InitScoreModel(this.gameObject, result.userScore, result.opponentScore, homePkScore, awayPkScore);

			m_Step = Step.Init;
			// Kept disabled until Show, so Update cannot read a click as a skip before anything
			// plays.
			this.enabled = false;
		}

		private void InitScoreModel(GameObject ui, int homeScore, int awayScore, int homePkScore, int awayPkScore) {

			GameObject parent = SceneManager.instance.GetNowSceneGameObject();

			MatchResultScore resultScore = new MatchResultScore(homeScore, awayScore, homePkScore, awayPkScore);
			m_ScoreEffect = MatchResultScoreEffect.Create(ui, resultScore.ToScoreResultTypeWithPk());
			m_ScoreAnimation = MatchResultScoreAnimation.Create(parent, resultScore);

			// Only a regulation win gets fireworks; a penalty-kick win has equal scores here and
			// gets none.
			if (homeScore > awayScore) { 
				CommonParticle.Create(ui, ConfigScreenEffectType.BROWN_FIREWORDS);
			}
		}

		public bool IsFinishedInit() {
			// Init loads and spawns everything synchronously, so there is nothing left to wait
			// for.
			return true;
		}

		public void Show(Action callback) {
			m_CompleteCallback = callback;
			this.enabled = true;
			PlayAnimations();
		}

		private void PlayAnimations() {
			m_Step = Step.Animation;
			// 動画から画像への切り替え
			m_ScoreEffect.PlayAnimation();
			// スコアモデルアニメーション
			m_ScoreAnimation.ShowScore(0.2f, () => {
				m_Step = Step.Finish;
				OnComplete();
			});
		}

		private void SkipAnimations() {
			m_Step = Step.Finish;
			// 動画から画像への切り替え
			m_ScoreEffect.SkipAnimation();
			// スコアモデルアニメーション
			m_ScoreAnimation.SkipAnimation();
			// The score animation's SkipAnimation clears its own callback, so the lambda in
			// PlayAnimations never runs afterwards and the Show callback fires once on this path.
			OnComplete();
		}

		private void OnComplete() {
			if (m_CompleteCallback != null) {
				m_CompleteCallback();
			}
		}

		public void Hide() {
			// Setting Finish also stops Update from treating later clicks as skips.
			m_Step = Step.Finish;
			m_ScoreEffect.gameObject.SetActive(false);
			m_ScoreAnimation.gameObject.SetActive(false);
		}

		void Update() {
			switch (m_Step) {
			case Step.Init:
				break;

			case Step.Animation:
				// m_IsSkipping stays set, so a repeated or second click cannot skip again.
				if (!m_IsSkipping && Input.GetMouseButtonDown(0)) {
					m_IsSkipping = true;
					SkipAnimations();
				}
				break;

			case Step.Finish:
				break;
			}
		}
	}
}
