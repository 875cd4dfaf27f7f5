/*
 * Runs the match result scene. InitScene reads the match outcome DTO and initializes four phase
 * components found on the scene UI. Once all four report ready and the fade-in ends, the score,
 * rewards and league rank point phases play in sequence, each started by the previous one's
 * completion callback. Special rewards follow only when present. A present box warning dialog may
 * then appear before Finish picks the next scene and raises isFinish, which UpdateScene returns
 * and after which FinishScene changes scene.
 */
using UnityEngine;

using Torravan;
using Menu;
using FOX3api;
using MatchResult;

/// <summary>
/// ファイル名	SceneMatchResult.cs
/// </summary>

public class SceneMatchResult : SceneTop<SceneMatchResult> {

	private MatchResultPhaseScore m_PhaseScore;
	private MatchResultRewardsPhase m_PhaseRewards;
	private MatchResultLeagueRankPointPhase m_PhaseLeagueRankPoint;
	private MatchResultSpecialRewards m_PhaseSpecialRewards;

	override protected void InitScene() {
		GameObject ui = SceneManager.instance.GetNowSceneUI();

		SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Common03.png", true);
		SingletonMono<TutorialHelper>.instance.ProgressTutorialIfTutorialMode();

		EndComMatchOutDto dto = SingletonMono<MatchProxy>.instance.GetEndComMatchOutDto();

		m_PhaseScore = ui.GetComponent<MatchResultPhaseScore>();
		m_PhaseScore.Init(dto);

		m_PhaseRewards = ui.GetComponent<MatchResultRewardsPhase>();
		m_PhaseRewards.Init(dto);

		m_PhaseLeagueRankPoint = ui.GetComponent<MatchResultLeagueRankPointPhase>();
		m_PhaseLeagueRankPoint.Init(dto);

		m_PhaseSpecialRewards = ui.GetComponent<MatchResultSpecialRewards>();
		m_PhaseSpecialRewards.Init(dto);

		MatchProxy.MatchTypes type = SingletonMono<MatchProxy>.instance.matchType;
		// Only quest league and adventure matches start downloading the next opponents here, while
		// the result screens play.
		if (type == MatchProxy.MatchTypes.QuestLeague || type == MatchProxy.MatchTypes.Adventure) {
			SingletonMono<MatchProxy>.instance.DownloadNextMatchPlayers();
		}
	}

	override protected bool IsFinishInitScene() {
		// Polled until every phase reports ready; && stops at the first one that is not.
		return m_PhaseScore.IsFinishedInit()
			&& m_PhaseRewards.IsFinishedInit()
			&& m_PhaseLeagueRankPoint.IsFinishedInit() 
			&& m_PhaseSpecialRewards.IsFinishedInit();
	}

	override protected void FinishedFadeInScene() {
		// The nested callbacks fix the order: each Show receives the start of the next phase as
		// its completion.
		m_PhaseScore.Show(() => {
			m_PhaseRewards.Show(() => {
				m_PhaseLeagueRankPoint.Show(() => {
					OnComplete();
				});
			});
		});
	}

	void OnComplete() {
		if (m_PhaseSpecialRewards.HasRewards()) {
			m_PhaseSpecialRewards.Show(() => {
				CheckPresentBoxLimit();
			});
		} else {
			CheckPresentBoxLimit();
		}
	}

	void CheckPresentBoxLimit() {
		EndComMatchOutDto dto = SingletonMono<MatchProxy>.instance.GetEndComMatchOutDto();
		// A missing DTO, missing size map or missing notice entry all go straight to Finish with
		// no dialog.
		if (dto == null
			|| dto.presentSize == null
			|| !dto.presentSize.ContainsKey(PresentType.NOTICE_PRESENT)) {

			// プレゼントボックスサイズが存在しない
			Finish();
			return;
		}

		// サーバから取得したプレゼントボックスサイズ
		int presentBoxSize = dto.presentSize[PresentType.NOTICE_PRESENT];

		int maxSize = SingletonMono<PresentProxy>.instance.GetMaxPresentBoxSize();
		int warningSize = SingletonMono<PresentProxy>.instance.GetWarningAlertPresentBoxSize();

		// 警告サイズ以上、かつ最大サイズ未満の場合、プレゼントボックスのへの警告を表示
		if (presentBoxSize >= warningSize && presentBoxSize != maxSize && warningSize > 0) {
			GameObject ui = SceneManager.instance.GetNowSceneUI();
			NormalDialog.InitParam param = NormalDialog.InitParam.Create(
				DialogBase.ButtonType.One,
				DialogBase.InitParam.defaultSize,
				SingletonMono<LocalizationProxy>.instance.GetKey("MatchResult.PresentBoxLimit.Title"),
				SingletonMono<LocalizationProxy>.instance.GetKey("MatchResult.PresentBoxLimit.Message",
				presentBoxSize.ToString(),
				maxSize.ToString()
				),
				string.Empty,
				SingletonMono<LocalizationProxy>.instance.GetKey("Common.Ok"),
				string.Empty,
				OnDialogButtonPressed
			);
			NormalDialog.Create(ui, param);
		} else {
			Finish();
		}
	}

	void OnDialogButtonPressed(object param) {
		// Finish runs only from the dialog's close callback.
		DialogBase.currentDialog.Close((_param) => {
			Finish();
		});
	}

	private enum Step { Init, Score, Rewards, LeagueRankPoints, SpecialRewards, Finish }

	private Step m_Step;

	void Finish() {
		// m_Step starts as Init and becomes Finish only here, so any repeated call returns without
		// hiding again or choosing another scene.
		if (m_Step == Step.Finish) {
			return;
		}
		m_Step = Step.Finish;

		m_PhaseScore.Hide();

		if (SingletonMono<TutorialProxy>.instance.IsInTutorial) {
			// Inside the tutorial, the HOME_TRAINING_1 step goes to the home scene's player page
			// and other steps return to the match top scene; outside it, the formation result
			// scene follows.
			if (SingletonMono<TutorialProxy>.instance.CurrentStep == TutorialProxy.TUTORIAL_STEP.HOME_TRAINING_1) {
				SceneHome.nowPage = GameHome.Page.Player;
				nextSceneName = SceneManager.SceneName.Home;
			} else {
				nextSceneName = SingletonMono<MatchProxy>.instance.GetMatchTopSceneName();
			}
		} else {
			nextSceneName = SceneManager.SceneName.MatchResultFormation;
		}

		isFinish = true;
		SingletonMono<TransitionManager>.instance.ChangeToDefaultTransition();
	}

	override protected bool UpdateScene() {
		switch (m_Step) {
		case Step.Init:
		case Step.Score:
		case Step.Rewards:
		case Step.LeagueRankPoints:
		case Step.SpecialRewards:
		case Step.Finish:
		default:
			break;
		}

		// No per-step work is done; the return value reports whether Finish has run.
		return isFinish;
	}

	override protected void FinishScene() {
		SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName, true);
	}
}
