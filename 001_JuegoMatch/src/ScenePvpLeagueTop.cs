/*
 * Runs the PvP league top screen. InitScene builds the UI from PvpLeagueProxy's cached status:
 * background, header and title bar, a web view help button, the current season day, the global
 * rank, the division ladder with friends sorted into the upper, current and lower divisions, and a
 * footer with back, ranking and next buttons. IsFinishInitScene reports that initialization is
 * complete only once the ladder's widgets have loaded. Each button handler sets nextSceneName and
 * isFinish, in some cases only after a server callback. UpdateScene returns isFinish, and
 * FinishScene then switches to the chosen scene.
 */
using UnityEngine;
using Torravan;
using System.Collections.Generic;
using FOX3api;

public class ScenePvpLeagueTop : SceneTop<ScenePvpLeagueTop>
{
	private InfoWebViewDialog m_InfoWebViewDialog;

	// 順位情報.
	private PvpLeague.PvpLeagueTopOrderController m_TopOrderController;

	protected override void InitScene()
	{
		GameObject ui = SingletonMono<SceneManager>.instance.GetNowSceneUI();
		SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_PvpLeague.png", false);
		Header.MenuHeader.ShowInGameObject(ui, false);
		{
			WidgetCommonTitleBar.Create(ui, "Icons_PVP", LocalizationProxy.instance.GetKey("PvP.Match"));
		}
		{
			Transform webButton = ui.transform.FindChild("WebviewButton");
			// The dialog is kept in m_InfoWebViewDialog so that OnInfoWebViewButton, passed in as
			// the dialog's callback, can close it.
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(webButton.gameObject, delegate (object param)
			{
				InfoWebViewDialog.InitParam cb = InfoWebViewDialog.InitParam.Create
				(
					InfoWebViewDialog.InitParam.defaultSize,
					LocalizationProxy.instance.GetKey("PvP.WebView.Explain.Title"),
					LocalizationProxy.instance.GetKey("Common.Close"),
					OnInfoWebViewButton,
					PvpLeagueProxy.instance.GetWebViewUrl(PvpWebViewType.tournament),
					true,
					"Normal"
				);
				m_InfoWebViewDialog = InfoWebViewDialog.Create(SceneManager.instance.GetNowSceneGameObject(), cb);
			});
		}
		// The current league id selects both the season league definition, which gives the
		// division bounds, and the player's entry in leaguesData.
		int leagueId = PvpLeagueProxy.instance.CurrentLeagueId;
		FOX3api.PvpLeague league = PvpLeagueProxy.instance.GetSeasonPvpLeague(leagueId);
		PvpGetStatusOutDto statusDto = PvpLeagueProxy.instance.StatusDto;
		// 日時.
		{
			int dayOfSeason = statusDto.userData.dayOfSeason;
			PvpLeague.PvpLeagueTopDaysController topDays = ui.transform.FindChild("Days/WidgetPvpLeagueTopDays").GetComponent<PvpLeague.PvpLeagueTopDaysController>();
			topDays.SetCurrentDay(dayOfSeason);
		}
		// 順位.
		{
			var globalRanking = ui.transform.FindChild("GlobalRanking").GetComponent<PvpLeague.PvpLeagueTopGlobalRanking>();
			int rank = statusDto.userData.globalRankingPosition;
			int users = statusDto.userData.globalRankingSize;
			globalRanking.SetRank(rank, users);
		}
		{
			// リーグ設定.
			int min = league.minDivision;
			int max = league.maxDivision;
			int divisionId = statusDto.userData.leaguesData[leagueId].division;
			// Only friends in the same division or exactly one division above or below are kept.
			// Example: division 4 keeps friends in divisions 5, 4 and 3, and friends in 6 or 2 are
			// dropped. With no entry for leagueId, all three lists stay empty.
			int upperLeagueDivisionId = divisionId + 1;
			int lowerLeagueDivisionId = divisionId - 1;
			// ユーザリスト.
			List<DetailedRankingData> upperLeagueUsers = new List<DetailedRankingData>();
			List<DetailedRankingData> currentLeagueUsers = new List<DetailedRankingData>();
			List<DetailedRankingData> lowerLeagueUsers = new List<DetailedRankingData>();
			// ユーザリストを取得する.
			Dictionary<int, List<DetailedRankingData>> friendsRankingPerLeague = PvpLeagueProxy.instance.StatusDto.friendsRankingPerLeague;
			if (friendsRankingPerLeague.ContainsKey(leagueId))
			{
				foreach (DetailedRankingData data in friendsRankingPerLeague[leagueId])
				{
					if (data.pvpDivisionId == upperLeagueDivisionId)
					{
						upperLeagueUsers.Add(data);
					}
					else if (data.pvpDivisionId == divisionId)
					{
						currentLeagueUsers.Add(data);
					}
					else if (data.pvpDivisionId == lowerLeagueDivisionId)
					{
						lowerLeagueUsers.Add(data);
					}
				}
			}
			// ダミーの結果情報.
			SeasonResult dummySeasonResult = (SeasonResult)Random.Range(0, 3);
			
			// 結果情報を作成.
			m_TopOrderController = ui.transform.FindChild("Order").GetComponent<PvpLeague.PvpLeagueTopOrderController>();
			// SetDivisionConfig must come first, because the three league setters read the stored
			// division and bounds.
			m_TopOrderController.SetDivisionConfig(divisionId, min, max);
			m_TopOrderController.SetUpperLeague(upperLeagueUsers);
			m_TopOrderController.SetCurrentLeague(dummySeasonResult, currentLeagueUsers);
			m_TopOrderController.SetLowerLeague(lowerLeagueUsers);
		}
		
		WidgetCommonFooter.Options pvpLeagueOption = new WidgetCommonFooter.Options()
		{
			backButtonPressed = this.OnBackButtonPressed,
			
			middleButtonPressed = this.OnMiddleButtonPressed,
			middleButtonLabel = LocalizationProxy.instance.GetKey("PvP.Ranking"),
			
			nextButtonPressed = this.OnNextButtonPressed,
			nextButtonLabel = LocalizationProxy.instance.GetKey("Common.Next")
		};
		WidgetCommonFooter.Create(ui, pvpLeagueOption);
	}

	protected override bool IsFinishInitScene()
	{
		// Initialization counts as done only once the order controller exists and all its widgets
		// report loaded.
		return (m_TopOrderController != null && m_TopOrderController.IsLoaded);
	}

	protected override void FinishedFadeInScene()
	{
	}

	private void OnInfoWebViewButton(object param)
	{
		if(m_InfoWebViewDialog != null)
		{
			m_InfoWebViewDialog.Close();
		}
	}

	private void OnBackButtonPressed(object param)
	{
		nextSceneName = SceneManager.SceneName.Home;
		isFinish = true;
	}

	/// <summary>
	/// Points the proxy at the current season and league, then changes scene only after GetRanking
	/// returns its data.
	/// </summary>
	private void OnMiddleButtonPressed(System.Object param)
	{
		var proxy = PvpLeagueProxy.instance;
		proxy.RankingSeasonId = proxy.CurrentSeasonId;
		proxy.RankingLeagueId = proxy.CurrentLeagueId;

		proxy.GetRanking(proxy.RankingSeasonId, proxy.RankingLeagueId, RankingType.global,
		(PvpRankingOutDto dto) => 
		{
			isFinish = true;
			nextSceneName = SceneManager.SceneName.PvpLeagueRanking;
		});
	}

	private void OnNextButtonPressed(object param)
	{
		// If the current head coach has expired, the player must pick one before going on;
		// otherwise the tournament is loaded directly.
		if (KadaiProxy.instance.IsExpireCurrentHeadCoach())
		{
			ShowHeadCoachChangeDialog();
		}
		else
		{
			GoToPvpTournamentScreen();
		}
	}

	private void ShowHeadCoachChangeDialog()
	{
		var param = new GameHome.HeadCoachChange.InitParam
		{
			callback = (resultType) =>
			{
				// Choosing the default coach continues to the tournament; any other result,
				// including GotoSelectHeadCoach, goes to the head coach list.
				switch (resultType)
				{
					case GameHome.HeadCoachChange.ResultType.SelectedDefaultHeadCoach:
						GoToPvpTournamentScreen();
						break;
					case GameHome.HeadCoachChange.ResultType.GotoSelectHeadCoach:
					default:
						GotoChangeManager();
						break;
				}
			}
		};
		
		GameHome.HeadCoachChange.Create(gameObject, param);
	}
	
	private void GotoChangeManager()
	{
		nextSceneName = SceneManager.SceneName.HeadCoachList;
		isFinish = true;
	}

	private void GoToPvpTournamentScreen()
	{
		int leagueId = PvpLeagueProxy.instance.CurrentLeagueId;
		// The scene changes only after the tournament data arrives in this callback.
		PvpLeagueProxy.instance.GetTournament(leagueId, delegate(PvpGetTournamentOutDto dto)
		{
			nextSceneName = SceneManager.SceneName.PvpLeagueTournament;
			isFinish = true;
		});
	}

	protected override bool UpdateScene()
	{
		return isFinish;
	}

	protected override void FinishScene()
	{
		// Changes to whichever scene the last handler chose.
		SingletonMono<SceneManager>.instance.ChangeScene(nextSceneName, true);
	}
}
