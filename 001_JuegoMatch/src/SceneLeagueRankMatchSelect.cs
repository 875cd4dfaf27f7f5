/*
 * Opponent selection screen for league matches. When entered from MatchSetting or
 * LeagueRankMatchRanking, InitScene first refreshes the league status. In the completed or
 * preSeasonCompleted state it loads the previous season's ranking and leaves straight for the
 * ranking scene. Otherwise SetupVisual shows the player's deck, ranking and win streak, and fills
 * the slots with opponents sorted by rating. A tap on an opponent may first show a head-coach
 * dialog; GotoFormation then fetches the opponent and moves on to MatchSetting. isFinish and
 * bButtonPressed ensure that only one tap acts.
 */
using UnityEngine;

using Torravan;

using System;
using System.Collections.Generic;

public class SceneLeagueRankMatchSelect : SceneTop<SceneLeagueRankMatchSelect>
{
	private enum Mode
	{
		Nop,
		Init,
		Normal,
	}
	
	/// <summary>
	/// Set either synchronously in InitScene or from a network callback; IsFinishInitScene holds
	/// the scene in initialisation until it is true.
	/// </summary>
	private bool bPrepEnd;
	/// <summary>
	/// Set by the first tap that acts. The failure callbacks of GotoRanking and GetOpponent clear
	/// it so the user can try again.
	/// </summary>
	private bool bButtonPressed;
	
	private Mode mode;
	private GameObject ui;
	private ParamsLeagueRankMatchSelect paramsTop = null;
	
	private SimpleButtonBase buttonInformation;
	
	/// <summary>
	/// Kept in sorted order after SetupVisual, because each widget's options.index is later used to
	/// pick its entry here.
	/// </summary>
	private List<FOX3api.LightUser> enemyList;
	
	public SceneLeagueRankMatchSelect()
	{
	}

	protected override void InitScene()
	{
		mode = Mode.Init;
		ui = SceneManager.instance.GetNowSceneUI();
		
		paramsTop = ui.GetComponent<ParamsLeagueRankMatchSelect>();
		
		Header.MenuHeader.ShowInGameObject(ui,false);
		Menu.MenuBG.instance.ShowBackground("Init/SingleFiles/BG/BG_PvpLeague.png", true);

		// Footer.
		WidgetCommonFooter.Options buttonOptions = new WidgetCommonFooter.Options();
		buttonOptions.backButtonPressed = new WidgetCommonFooter.ButtonPressed(OnBackButtonPressed);
		buttonOptions.middleButtonPressed = new WidgetCommonFooter.ButtonPressed(OnMiddleButtonPressed);
		buttonOptions.middleButtonLabel = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.Ranking");
		WidgetCommonFooter.Create(ui,buttonOptions);

		// マッチ設定からの遷移だったら店舗ランキング情報を取得する
		// またはリーグ戦のトップからもこの画面を経由するため、店舗ランキングへの遷移は取得してからにする
		if( SceneManager.instance.GetPrevSceneName() == SceneManager.SceneName.MatchSetting ||
			SceneManager.instance.GetPrevSceneName()== SceneManager.SceneName.LeagueRankMatchRanking )
		{
			// The collision mask blocks input while requests are outstanding. Every success and
			// failure path below turns it off again, except the ranking success path, which leaves
			// the scene.
			Menu.MenuCollisionMask.instance.On();
			// Captured before the status request; a value of 0 leaves HomeProxy's stored previous
			// season untouched.
			int preSeasonNo = PvpLeagueProxy.instance.GetSeasonNumber();
			PvpLeagueProxy.instance.GetStatus(
				(FOX3api.PvpGetStatusOutDto statusDto)=>{
					// Status を保存しておく
					PvpLeagueProxy.instance.SetPvpGetStatus(statusDto);

					// 前シーズンの成績報酬獲得を取得していないユーザーだった場合
					FOX3api.PvpEntryState pvpState = statusDto.userData.pvpState; 
					// In these two states no opponents are shown. The previous season's ranking is
					// fetched, and the scene finishes towards the ranking screen.
					if( pvpState == FOX3api.PvpEntryState.completed || 
						pvpState == FOX3api.PvpEntryState.preSeasonCompleted ) 
					{
						// 前回のシーズン番号を取得できるか？
						if(preSeasonNo != 0){
							HomeProxy.instance.SetPvpPreviusSeason(preSeasonNo);
						}

						HomeProxy.instance.SetPvpCurrentSeason(statusDto.userData.seasonNumber);
						int seasonNo = HomeProxy.instance.GetPvpPreviusSeason();
						int divNo = HomeProxy.instance.GetPvpPreviusLeague();

						// ランキング上部のタブはデフォルトで前回のシーズンを表示
						var tabType = PvpLeagueProxy.instance.GetCurrentSelectedRankingType();
						// Records on the proxy the same season and division that are passed to
						// GetRanking below.
						PvpLeagueProxy.instance.RankingSeasonId = seasonNo;
						PvpLeagueProxy.instance.RankingLeagueId = divNo;

						// 前シーズンの店舗ランキングを表示する
						PvpLeagueProxy.instance.GetRanking(
							seasonNo,
							divNo,
							tabType,
							(FOX3api.PvpRankingOutDto rankingDto)=>{
								// bPrepEnd is set only once the ranking arrives; until then the
								// scene does not finish initialising. The failure callback below
								// also ends initialisation.
								paramsTop.myStatusObj.SetActive(false);
								paramsTop.streakOfWinsObj.SetActive(false);
								bPrepEnd = true;
								Menu.MenuCollisionMask.instance.Off();

								// シーン遷移
								nextSceneName = SceneManager.SceneName.LeagueRankMatchRanking;
								isFinish = true;
							},
							()=>{
								// On ranking failure initialisation still completes, but
								// SetupVisual never runs, so the screen keeps its prefab content.
								bPrepEnd = true;
								Menu.MenuCollisionMask.instance.Off();
							});
					}
					else {
						// Any other state shows the opponent list as usual once the fresh status
						// is stored.
						SetupVisual();
						bPrepEnd = true;

						Menu.MenuCollisionMask.instance.Off();
					}
				},
				()=>{
					// A status failure also ends initialisation without SetupVisual.
					bPrepEnd = true;
					Menu.MenuCollisionMask.instance.Off();
				});
		}
		else {
			// From any other previous scene, the data already held by the proxies is shown with no
			// request.
			SetupVisual();
			bPrepEnd = true;
		}
	}
	
	protected override bool UpdateScene()
	{
		switch(mode)
		{
			case Mode.Init :
				break;
				
			case Mode.Normal :
				break;
		}
		// Neither mode does per-frame work. The return value alone triggers the transition once a
		// handler sets isFinish.
		return isFinish;
	}
	
	protected override void FinishScene()
	{
		SceneManager.instance.ChangeScene(nextSceneName);
	}

	protected override bool IsFinishInitScene()
	{
		if(bPrepEnd) return true;
		return false;
	}
	
	protected override void FinishedFadeInScene()
	{
		mode = Mode.Normal;
	}
	
	public void FailedCallbackForPrep(object param)
	{
		HttpResponseError error = (HttpResponseError)param;
		DialogOk.InitParam option = DialogOk.InitParam.Create(
			DialogBase.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("Common.ErrorTitle"),
			error.message,
			(object _param2)=>{
				nextSceneName = SceneManager.SceneName.EventList;
				isFinish = true;
				DialogBase.currentDialog.Close();
			});
		DialogOk.Create(gameObject,option);
	}

	private void OnBackButtonPressed(object param)
	{
		if(isFinish) return;
		if(bButtonPressed) return;
		bButtonPressed = true;

		// Back always goes to the league top scene, unlike the record screen.
		nextSceneName = SceneManager.SceneName.LeagueRankMatchTop;
		isFinish = true;
	}

	private void OnMiddleButtonPressed(object param)
	{
		if(isFinish) return;
		if(bButtonPressed) return;
		bButtonPressed = true;

		// Success leaves bButtonPressed set until the scene changes, while failure clears it so
		// the ranking button works again.
		PvpLeagueProxy.instance.GotoRanking( 
			(() => {
				nextSceneName = SceneManager.SceneName.LeagueRankMatchRanking;
				isFinish = true;
			}),
			(() => {
				bButtonPressed = false;
			})
		);
	}

	/// <summary>
	/// 一時的な表示切り替え処理
	/// </summary>
	private void SetupVisual()
	{
		// Stays 0 when there is no local deck. It is still passed to every opponent widget as
		// myTeamRating.
		int teamRating = 0;

		// チームのステータス表示
		{
			// 自分の編成情報一覧
			FOX3api.Deck localDeck = DeckProxy.instance.GetLocalDeck(MatchProxy.instance.ChosenDeckId);
			// Without a deck the tactic icon, rating and deck name are hidden, and no captain icon
			// is created.
			if(localDeck != null)
			{
				paramsTop.tacticIcon.Setup(localDeck.tactic);

				// 総合力取得
				teamRating = DeckProxy.instance.GetDeckPotentialRating(localDeck);
				// 表示更新
				paramsTop.teamRatingLabel.text = teamRating.ToString();
							
				// 表示しているキャラの編成名
				paramsTop.deckNameLabel.text = DeckProxy.instance.GetDeckName(localDeck);
	
				// プレイヤーの情報
				FOX3api.Player myCaptain = PlayerProxy.instance.GetLocalPlayer(localDeck.captainInvId);
				PlayerItem captainPlayerItem = PlayerItem.Create(paramsTop.captainIconObj, myCaptain);
				// The captain item sits at the holder's origin and cannot be tapped.
				captainPlayerItem.transform.localPosition = new Vector3(0, 0, 0);
				captainPlayerItem.SetTapMode(PlayerListWindow.TapMode.NONE);
				captainPlayerItem.Position = 0;
			}
			else {
				paramsTop.tacticIcon.gameObject.SetActive(false);
				paramsTop.teamRatingLabel.gameObject.SetActive(false);
				paramsTop.deckNameLabel.gameObject.SetActive(false);
			}
		}
		
		// 自分の現在のポイントランキングの表示
		int myRanking = PvpLeagueProxy.instance.GetDivisionRanking();
		// A ranking of 0 or below means no rank yet and is shown as "-".
		if( 0 < myRanking ) 
		{
			paramsTop.rankingLabel.text = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.DivisionRanking.Value", myRanking.ToString() );
		}
		else {
			paramsTop.rankingLabel.text = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.DivisionRanking.Value", "-");
		}

		// 連勝回数の取得
		int streakOfWins = PvpLeagueProxy.instance.GetNumStreakOfWins();
		// Shown after a streak win or a win in the previous match. Example: streakOfWins 2 gives
		// winCount 3; the rate is looked up for 3, and the message receives 4 and the rate with
		// one decimal.
		if( 0 < streakOfWins || PvpLeagueProxy.instance.IsWinAtPreviousMatch() ) 
		{
			int winCount = streakOfWins + 1;
			float rate = PvpLeagueProxy.instance.GetRateStreakOfWins(winCount);
			paramsTop.streakOfWinsMessageLabel.text = LocalizationProxy.instance.GetKey("LeagueRankMatchSelect.Message.StreakOfWins", (winCount + 1).ToString(), rate.ToString("0.0") );
		}
		else {
			paramsTop.streakOfWinsObj.SetActive(false);
		}

		// 対戦相手の情報を取得したか？
		enemyList = PvpLeagueProxy.instance.GetCurrentSelectionList();
		// A null list leaves every selection slot as it is in the prefab.
		if( null != enemyList ) 
		{
			// 対戦リストの並びを再設定する
			enemyList.Sort( (FOX3api.LightUser a, FOX3api.LightUser b) => 
			{
				// Higher teamRating sorts first: for a at 900 and b at 1200, ret is 300, placing b
				// ahead. Equal ratings fall back to string.Compare on clientId, giving a fixed
				// order.
				int ret = (b.teamRating - a.teamRating);
				if( 0 == ret ) ret = string.Compare(a.clientId, b.clientId);

				return ret;
			} );
			
			// One prefab per opponent level, each loaded once and then instantiated for every slot
			// that needs it.
			GameObject enemyWeakHolder = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneLeagueRankMatchSelect/WidgetLeagueRankMatchSelectWeak.prefab");
			GameObject enemyNormalHolder = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneLeagueRankMatchSelect/WidgetLeagueRankMatchSelectNormal.prefab");
			GameObject enemyStrongHolder = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneLeagueRankMatchSelect/WidgetLeagueRankMatchSelectStrong.prefab");
			
			var max = paramsTop.selectObjs.Length;
			for( int i = 0; i < max; ++i )
			{
				// Slots beyond the opponent count are deactivated. Opponents beyond the slot count
				// are not shown.
				if( i < enemyList.Count ) 
				{
					// ウィジェットのオプション
					WidgetLeagueRankMatchSelect.Options options = new WidgetLeagueRankMatchSelect.Options();
					options.index = i;
					options.name = enemyList[i].name;
					options.opponentLevel = PvpLeagueProxy.instance.GetOpponentLevelByClientId( enemyList[i].clientId );
					options.captain = enemyList[i].captain;
					options.tactic = enemyList[i].teamTactic;
					options.teamRating = enemyList[i].teamRating;
					options.myTeamRating = teamRating;

					// 用途に合わせたウィジェットの作成
					GameObject enemyHolder = null;
					switch(options.opponentLevel.levelType) {
						// Unknown level types fall through to the weak prefab, like EASY. Only
						// HARD opponents are checked for giant killing.
						default:
						case FOX3api.ConfigPvpOpponentLevelType.EASY:
							options.isGiantKilling = false;
							enemyHolder = enemyWeakHolder;
							break;
						case FOX3api.ConfigPvpOpponentLevelType.NORMAL:
							options.isGiantKilling = false;
							enemyHolder = enemyNormalHolder;
							break;
						case FOX3api.ConfigPvpOpponentLevelType.HARD:
							// ジャイアントキリングをしているかどうか
							options.isGiantKilling = PvpLeagueProxy.instance.IsGiantKillingByClientId( enemyList[i].clientId );
							enemyHolder = enemyStrongHolder;
							break;
					}

					GameObject g = NGUITools.AddChild( paramsTop.selectObjs[i], enemyHolder );
					WidgetLeagueRankMatchSelect w = g.GetComponent<WidgetLeagueRankMatchSelect>();
					
					w.Setup( options );
					// The widget itself is the callback parameter, so OnPressWidget receives it
					// and can read its options.
					SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(w.buttonObj, new SimpleButtonBase.buttonCallBack(OnPressWidget), w );
					// Runs after the button exists, so hover and pressed colours match its default
					// colour.
					w.ResetupHoverAndPressedColors();
				}
				else {
					paramsTop.selectObjs[i].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// リーグ戦　ウィジェットをタップした
	/// </summary>
	/// <param name="param">Parameter.</param>
	private void OnPressWidget(object param)
	{
		// bButtonPressed is set before any dialog or request, so a second tap is ignored while
		// either is pending.
		if(isFinish) return;
		if(bButtonPressed) return;
		bButtonPressed = true;

		WidgetLeagueRankMatchSelect w = (WidgetLeagueRankMatchSelect)param;

		// The head-coach dialog appears only when CheckRemainKadai allows it; otherwise the tap
		// goes straight to GotoFormation.
		if(CheckRemainKadai())
		{
			MakeDialogNoKadaiHeadCoachChange(w);
		}
		else
		{
			GotoFormation(w);
		}
	}

	private void GotoFormation(WidgetLeagueRankMatchSelect widget)
	{
		// 現在、選択している相手を伝える
		PvpLeagueProxy.instance.CurrentOpponentId = enemyList[widget.options.index].clientId;
		Menu.MenuCollisionMask.instance.On();
		// Success sets the match type to Pvp and heads to MatchSetting. Failure lifts the mask and
		// clears bButtonPressed for another try.
		PvpLeagueProxy.instance.GetOpponent(PvpLeagueProxy.instance.CurrentLeagueId, PvpLeagueProxy.instance.CurrentOpponentId,
		(FOX3api.PvpOpponentOutputDto publiProfileDto) =>
		{
			Menu.MenuCollisionMask.instance.Off();
			MatchProxy.instance.matchType = MatchProxy.MatchTypes.Pvp;
			nextSceneName = SceneManager.SceneName.MatchSetting;	// 次フローは『マッチ設定』に…
			isFinish = true;
		},
		() =>
		{
			bButtonPressed = false;
			Menu.MenuCollisionMask.instance.Off();
		});
	}

	private bool CheckRemainKadai()
	{
		// True only when nothing remains for the current manager, the dialog has not been shown
		// yet, and more than one manager is available. A null list counts as none.
		int remainKadaiNum = KadaiProxy.instance.GetRemainKadaiNumFromCurrentKadaiManager();

		if(remainKadaiNum == 0 &&
			!MatchProxy.instance.ShowedNoKadaiHeadCoachChangeDialog)
		{
			List<FOX3api.ConfigKadaiManager> available = KadaiProxy.instance.GetAvailableKadaiManagers(true); 
			if(available != null && available.Count > 1)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The first button closes the dialog and leaves for KadaiHeadCoach; the second closes it and
	/// continues to GotoFormation with the same widget. The flag is set right after creation, so
	/// later taps skip the dialog.
	/// </summary>
	private void MakeDialogNoKadaiHeadCoachChange(WidgetLeagueRankMatchSelect widget)
	{
		NoKadaiHeadCoachChangeDialog.InitParam param = NoKadaiHeadCoachChangeDialog.InitParam.Create(
			LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NoKadaiHeadCoachChangeTitle"),
			LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NoKadaiHeadCoachChangeMessage"),
			(object _param1)=>{
				DialogBase.currentDialog.Close((object __param1) =>{
					nextSceneName = SceneManager.SceneName.KadaiHeadCoach;
					isFinish = true;
				});
			},
			(object _param2)=>{
				DialogBase.currentDialog.Close((object __param2) =>{
					GotoFormation(widget);
				});
			},
			LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NoKadaiHeadCoachChangeOK"),
			LocalizationProxy.instance.GetKey("Match.Quest.League.Dialog.NoKadaiHeadCoachChangeMatch"));
		
		NoKadaiHeadCoachChangeDialog.Create(this.gameObject, param);
		MatchProxy.instance.ShowedNoKadaiHeadCoachChangeDialog = true;
	}
}
