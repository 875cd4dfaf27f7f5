/*
 * Builds and drives the PvP league top screen: InitScene sets up the header, background, info
 * button, footer and both match buttons, then either fills the screen at once through SetupVisual
 * or, when the previous scene was the ranking, refreshes status and ranking through PvpLeagueProxy
 * first. The base class waits on IsFinishInitScene, which reads bPrepEnd as set by those
 * asynchronous callbacks. After the fade-in, mode becomes Normal and UpdateScene polls
 * UpdateNextRemainTime every frame for the next-match countdown. Every button handler shares the
 * isFinish and bButtonPressed guards, and a handler leaves the screen by setting nextSceneName and
 * isFinish, which UpdateScene returns so that FinishScene changes scene. Once the unlock time
 * passes, bReservedGetStatus makes the next match press refresh the server status before it
 * proceeds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Torravan;
using Menu;
using FOX3api;

/// <summary>
/// シーン::PvPリーグ戦：リーグ戦トップ画面
/// </summary>
public class SceneLeagueRankMatchTop : SceneTop<SceneLeagueRankMatchTop> {
	/// <summary>
	/// 順位と「位」ラベルのマージン
	/// </summary>
	private const float RankNumUnitMargin = 5.0f;

    /// <summary>
    /// 状態
    /// </summary>
    enum Mode {
		/// <summary>
		/// なにもしない
		/// </summary>
		Nop		= 0,

		/// <summary>
		/// 初期化
		/// </summary>
		Init	= 1,

        /// <summary>
        /// 通常
        /// </summary>
        Normal	= 2,
	}

	/// <summary>
	/// 準備完了したか
	/// </summary>
	private bool	bPrepEnd	= false;

    /// <summary>
    /// 戻るボタンを押したか
    /// </summary>
    private bool    bButtonPressed;

	/// <summary>
	/// 状態
	/// </summary>
	private Mode	mode;

	/// <summary>
	/// UIのGameObject
	/// </summary>
	private GameObject		ui;

	/// <summary>
	/// パラメータ
	/// </summary>
	private ParamsLeagueRankMatchTop	paramsTop;

    /// <summary>
    /// インフォメーションボタン
    /// </summary>
    private SimpleButtonBase	buttonInformation = null;

    /// <summary>
    /// 通常マッチボタン
    /// </summary>
    private SimpleButtonBase	buttonMatch;

    /// <summary>
    /// かんたんマッチボタン
    /// </summary>
    private SimpleButtonBase    buttonSemiAutoMatch;

    /// <summary>
    /// かんたんマッチ確認ダイアログ
    /// </summary>
    private DialogBase autoDialog;

	/// <summary>
	/// シーズン開始時間
	/// </summary>
	private DateTime startTime;

	/// <summary>
	/// シーズン終了時間
	/// </summary>
	private DateTime endTime;

	/// <summary>
	/// UTCシーズン終了時間
	/// </summary>
	private DateTime utcEndTime;

    /// <summary>
    /// 開始時間 取得済み？
    /// </summary>
    bool bStartTime;

	/// <summary>
	/// UTC次回解放日時
	/// </summary>
	private DateTime utcNextTime;

	/// <summary>
	/// UTC次回解放日時 取得済み？
	/// </summary>
	bool bUtcNextTime;

	/// <summary>
	/// 残りマッチ回数
	/// </summary>
	private int remainMatch;

	/// <summary>
	/// 残りマッチ回数を取得するフラグ
	/// </summary>
	private bool bReservedGetStatus;

	/// <summary>
	/// ボタンの色をセット済みか
	/// </summary>
	private bool bSetButtonColor;

	/// <summary>
	/// ボタンのラベルの通常カラー
	/// </summary>
	private Color buttonOn1Color;
	/// <summary>
	/// Captured from the four match button labels the first time SetMatchButton disables the
	/// buttons, and written back when they are enabled again.
	/// </summary>
	private Color buttonOn2Color;
	private Color buttonOff1Color;
	private Color buttonOff2Color;

	/// <summary>
	/// リーグ戦かんたんマッチダイアログ
	/// </summary>
	private LeagueRankMatchAutoDialog	leagueRankMatchAutoDialog;

	/// <summary>
	/// かんたんマッチ タイムアウトダイアログ
	/// </summary>
	private DialogOk autoMatchTimeOutDialogOk;

	/// <summary>
	/// かんたんマッチ エラーダイアログ
	/// </summary>
	private DialogOk autoMatchErrorDialogOk;

	/// <summary>
	/// インフォメーションURL
	/// </summary>
	private string infoUrl;

	/// <summary>
	/// Webビューダイアログ
	/// </summary>
	private InfoWebViewDialog infoWebViewDialog;

	/// <summary>
	/// ディビジョンアイコン情報
	/// </summary>
	private class DivisionIconInfo {
		/// <summary>
		/// SetupVisual applies this color to the division name label and the rank back sprite, and
		/// plays animName on the division icon animator.
		/// </summary>
		public Color color;
		public string animName;
	}

    /// <summary>
    /// Set by SetupVisual when no matches remain. UpdateNextRemainTime does nothing while it is
    /// false, and clears it once the season is over.
    /// </summary>
    bool bUpdateNextReamainTime;

    /// <summary>
    /// Local time at which the next day unlocks. It is computed once per scene setup, guarded by
    /// bUtcNextTime.
    /// </summary>
    DateTime nextTime;


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SceneLeagueRankMatchTop()
		: base() {
	}

	/// <summary>
	/// シーン初期化
	/// </summary>
	override protected void InitScene() {
		var sceneManager = SceneManager.instance;

		// While mode is Init, UpdateScene skips the countdown. FinishedFadeInScene moves it to
		// Normal.
		mode = Mode.Init;

		ui = sceneManager.GetNowSceneUI();

		paramsTop = ui.GetComponent<ParamsLeagueRankMatchTop>();

		Header.MenuHeader.ShowInGameObject(ui, false);

		var menuBG = MenuBG.instance;
		menuBG.ShowBackground("Init/SingleFiles/BG/BG_PvpLeague.png");

        // 基幹データ
        bStartTime = false;
        // Cleared so the next unlock time is worked out again from the start time that SetupVisual
        // loads.
        bUtcNextTime = false;
        bReservedGetStatus = false;

        // インフォメーションボタン
        if (paramsTop.infoButtonObj != null) {
			HomeProxy.INFO_TYPE infoType = HomeProxy.INFO_TYPE.LEAGUE_RANK_MATCH_RULES;
            if (HomeProxy.instance.InfoURLExists(infoType)) {
				paramsTop.infoButtonObj.SetActive(true);

				// The button is built and the URL is read only on the first pass. If InitScene
				// runs again, only the object's active state is refreshed.
				if (buttonInformation == null) {
					infoUrl = HomeProxy.instance.GetInfoURL(infoType);
					buttonInformation = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(paramsTop.infoButtonObj, OnPressInformationButton);
				}

			} else {
				paramsTop.infoButtonObj.SetActive(false);
			}
        }

        // フッター
        var footerOption = new WidgetCommonFooter.Options();
		footerOption.backButtonPressed = OnBackButtonPressed;
		footerOption.middleButtonPressed = OnMiddleButtonPressed;
		footerOption.middleButtonLabel = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.Ranking");
		var footer = WidgetCommonFooter.Create(ui, footerOption);
		{
			// Every footer widget's depth is raised by the same 20, so the widgets keep their
			// order relative to each other.
			int depthOffset = 20;
			var widgets = footer.transform.GetComponentsInChildren<UIWidget>();
			foreach (var wid in widgets) {
				wid.depth += depthOffset;
			}
		}

		// 「かんたんマッチ」ボタン
		buttonSemiAutoMatch = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(paramsTop.semiAutoMatchButtoObj, OnClickSemiAutoMatch);

		// 「個人マッチ」ボタン
		buttonMatch = SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(paramsTop.matchButtonObj, OnClickMatch);

		// Coming back from the ranking scene triggers a server refresh, and the collision mask
		// blocks input until one of the callbacks turns it off.
		if (sceneManager.GetPrevSceneName() == SceneManager.SceneName.LeagueRankMatchRanking) {
			// ランキングから戻ってきた
			MenuCollisionMask.instance.On();

			// Read before GetStatus so this number can be stored as the previous season. A value
			// of 0 is not stored.
			int preSeasonNo = PvpLeagueProxy.instance.GetSeasonNumber();

			PvpLeagueProxy.instance.GetStatus(
				(PvpGetStatusOutDto statusDto) =>
				{
					PvpLeagueProxy.instance.SetPvpGetStatus(statusDto);

					PvpEntryState state = statusDto.userData.pvpState;

				// Only the unlocked and being-inspected states fetch the ranking. Any other state
				// is treated as paused, per the else comment.
				if (
						(state == PvpEntryState.PVP_STATE_UNLOCKED)
						|| 
						(state == PvpEntryState.PVP_STATE_BEING_INSPECTED)
					) {
						if (preSeasonNo != 0) {
							HomeProxy.instance.SetPvpPreviusSeason(preSeasonNo);
						}
						HomeProxy.instance.SetPvpCurrentSeason(statusDto.userData.seasonNumber);

						// The previous season and league held by HomeProxy become the ranking
						// scene's target ids.
						int seasonNo = HomeProxy.instance.GetPvpPreviusSeason();
						int leagueNo = HomeProxy.instance.GetPvpPreviusLeague();
						RankingType type = PvpLeagueProxy.instance.GetCurrentSelectedRankingType();

						PvpLeagueProxy.instance.RankingSeasonId	= seasonNo;
						PvpLeagueProxy.instance.RankingLeagueId	= leagueNo;

						// On failure, as for the status, preparation still completes.
						PvpLeagueProxy.instance.GetRanking(seasonNo, leagueNo, type,
							(PvpRankingOutDto rankingDto) =>
							{
								// On success the screen is marked ready and immediately set to
								// finish into the ranking scene, so SetupVisual does not run on
								// this path.
								bPrepEnd = true;

								MenuCollisionMask.instance.Off();

								nextSceneName = SceneManager.SceneName.LeagueRankMatchRanking;
								isFinish = true;
							},
							() =>
							{
								// On ranking failure the preparation still ends, but SetupVisual
								// is not called, so the labels keep whatever the prefab holds.
								bPrepEnd = true;
								MenuCollisionMask.instance.Off();
							}
						);

					} else {
						// リーグ戦一時休止中
						SetupVisual();
						bPrepEnd = true;

						MenuCollisionMask.instance.Off();
					}
				},
				() =>
				{
					// A status failure likewise ends preparation without calling SetupVisual.
					bPrepEnd = true;
					MenuCollisionMask.instance.Off();
				}
			);

		} else {
			// ランキング以外から戻ってきた
			SetupVisual();
			// Ready at once, because everything SetupVisual needs is read from the proxy without
			// waiting on a callback.
			bPrepEnd = true;
		}
	}

	/// <summary>
	/// マッチボタンの状態をセット
	/// </summary>
	void SetMatchButton(bool sw) {

		// ボタンのラベル元の色を保存
		if (! sw && ! bSetButtonColor) {
			// The colors are captured only when the first call disables the buttons. If the first
			// call enables them, bSetButtonColor stays false and the restore below is skipped.
			buttonOn1Color 		= paramsTop.matchButtonOn1Label.color;
			buttonOn2Color 		= paramsTop.matchButtonOn2Label.color;
			buttonOff1Color		= paramsTop.matchButtonOff1Label.color;
			buttonOff2Color 	= paramsTop.matchButtonOff2Label.color;
			bSetButtonColor = true;
		}

		// Both match buttons always share one enabled state.
		buttonMatch.SetEnable(sw, false, false);
		buttonSemiAutoMatch.SetEnable(sw, false, false);

		{
			if (sw) {
				// 有効
				if (bSetButtonColor) {
					// The label colors saved earlier are put back before the "on" labels are
					// shown.
					paramsTop.matchButtonOn1Label.color = buttonOn1Color;
					paramsTop.matchButtonOn2Label.color = buttonOn2Color;
					paramsTop.matchButtonOff1Label.color = buttonOff1Color;
					paramsTop.matchButtonOff2Label.color = buttonOff2Color;
				}
				paramsTop.matchButtonOn1Label.gameObject.SetActive(true);
				paramsTop.matchButtonOn2Label.gameObject.SetActive(true);
				paramsTop.matchButtonOff1Label.gameObject.SetActive(false);
				paramsTop.matchButtonOff2Label.gameObject.SetActive(false);
			
			} else {
				// 無効
				paramsTop.matchButtonOn1Label.gameObject.SetActive(false);
				paramsTop.matchButtonOn2Label.gameObject.SetActive(false);
				paramsTop.matchButtonOff1Label.gameObject.SetActive(true);
				paramsTop.matchButtonOff2Label.gameObject.SetActive(true);
			}
		}

		// 無効ラベルの色
		paramsTop.matchButtonOff1Label.color = paramsTop.matchButtonDisableTextColor;
		paramsTop.matchButtonOff2Label.color = paramsTop.matchButtonDisableTextColor;
	}

    /// <summary>
    /// シーン更新
    /// </summary>
    /// <returns></returns>
	override protected bool UpdateScene() {
        // The countdown is polled only in Normal mode. The return value tells the base class when
        // to call FinishScene.
        switch (mode) {
        case Mode.Nop:      break;
        case Mode.Init:     break;
        case Mode.Normal:
                UpdateNextRemainTime();
            break;
        }

        return isFinish;
    }

    /// <summary>
    /// シーン終了
    /// </summary>
    override protected void FinishScene() {
		var sceneManager = SceneManager.instance;
		sceneManager.ChangeScene(nextSceneName);
    }

    /// <summary>
    /// 準備完了したかどうか
    /// </summary>
    /// <returns></returns>
    override protected bool IsFinishInitScene() {
		// bPrepEnd is set either directly by InitScene or later by the status and ranking
		// callbacks.
		if (bPrepEnd) {
			return true;
		} else {
			return false;
		}
    }

    /// <summary>
    /// フェードが終了した
    /// </summary>
    override protected void FinishedFadeInScene() {
        // Starting the countdown only after the fade-in means it first updates on a fully shown
        // screen.
        mode = Mode.Normal;
    }
	
	/// <summary>
	/// 準備が失敗した
	/// </summary>
	public void	FailedCallbackForPrep(object param) {
		// The parameter must be an HttpResponseError, since the cast throws otherwise. Pressing OK
		// leaves for the event list.
		HttpResponseError errorParam = (HttpResponseError)param;

		var dialogParam = DialogOk.InitParam.Create(
			DialogBase.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("Common.ErrorTitle"),
			errorParam.message,
			(object _param) =>
			{
				nextSceneName = SceneManager.SceneName.EventList;
				isFinish = true;

				DialogBase.currentDialog.Close();
			}
		);
		DialogOk.Create(gameObject, dialogParam);
	}

	/// <summary>
	/// 戻るボタンが押された
	/// </summary>
	void OnBackButtonPressed(object param) {
		// Once a scene change or another button action is under way, further presses are ignored.
		if (isFinish) {
			return;
		}
		if (bButtonPressed) {
			return;
		}
		// The guard stays set because the scene is already finishing.
		bButtonPressed = true;

		nextSceneName = SceneManager.SceneName.Home;
		isFinish = true;
	}

	/// <summary>
	/// 中央ボタンが押された
	/// </summary>
	void OnMiddleButtonPressed(object param) {
		if (isFinish) {
			return;
		}

		if (bButtonPressed) {
			return;
		}
		bButtonPressed = true;

		// If GotoRanking fails, the guard is released so the player can try again.
		PvpLeagueProxy.instance.GotoRanking(
			() =>
			{
				nextSceneName = SceneManager.SceneName.LeagueRankMatchRanking;
				isFinish = true;
			},
			() =>
			{
				bButtonPressed = false;
			}
		);
	}

	/// <summary>
	/// かんたんマッチボタンが押された
	/// </summary>
	void OnClickSemiAutoMatch(object param) {
		if (isFinish) {
			return;
		}
		if (bButtonPressed) {
			return;
		}
		bButtonPressed = true;

		// 上限
		int numMatch = remainMatch;
		// This caps the count shown in the confirmation. For example, 5 remaining matches with a
		// limit of 3 shows 3, while a limit of 0 or less leaves 5.
		int limit = PvpLeagueProxy.instance.AutoMatchesLimit;
		if (limit > 0) {
			if (limit < numMatch) {
				numMatch = limit;
			}
		}
		
		// 確認ダイアログ
		var dialogParam = DialogYesNo.InitParam.Create(
								DialogBase.InitParam.defaultSize,
								LocalizationProxy.instance.GetKey("LeagueRankMatchTop.Dialog.AutoMatch.Title"),
								LocalizationProxy.instance.GetKey("LeagueRankMatchTop.Dialog.AutoMatch.Message", numMatch.ToString()),
								OnClickSemiAutoMatchDialog,
								OnClickSemiAutoMatchDialog
							);
		// Kept so OnClickSemiAutoMatchDialog, which handles both yes and no, can close this
		// dialog.
		autoDialog = DialogYesNo.Create(gameObject, dialogParam);
	}

	/// <summary>
	/// かんたんマッチボタンダイアログが押された
	/// </summary>
	void OnClickSemiAutoMatchDialog(object param) {
		// Right is the confirm button. Left and any other value cancel and release the guard.
		var buttonPosition = (DialogBase.ButtonPosition)param;
		switch (buttonPosition) {
		case DialogBase.ButtonPosition.Right:
			autoDialog.Close(	(object _param) =>
								{
									// If the unlock time has passed, status is fetched first. In
									// the unlocked or inspected states the ranking is loaded and
									// the scene moves to the ranking screen instead of
									// auto-matching. In other states the auto-match dialog opens.
									if (bReservedGetStatus) {
										// 開始日時を更新
										bReservedGetStatus = false;

										MenuCollisionMask.instance.On();

										int preSeasonNo = PvpLeagueProxy.instance.GetSeasonNumber();

										PvpLeagueProxy.instance.GetStatus(
											(PvpGetStatusOutDto statusDto) =>
											{
												PvpEntryState state = statusDto.userData.pvpState;
												if ( (state == PvpEntryState.PVP_STATE_UNLOCKED) || (state == PvpEntryState.PVP_STATE_BEING_INSPECTED) ) {
													if (preSeasonNo != 0) {
														HomeProxy.instance.SetPvpPreviusSeason(preSeasonNo);
													}
													HomeProxy.instance.SetPvpCurrentSeason(statusDto.userData.seasonNumber);

													int seasonNo = HomeProxy.instance.GetPvpPreviusSeason();
													int leagueNo = HomeProxy.instance.GetPvpPreviusLeague();
													RankingType type = PvpLeagueProxy.instance.GetCurrentSelectedRankingType();

													PvpLeagueProxy.instance.RankingSeasonId	= seasonNo;
													PvpLeagueProxy.instance.RankingLeagueId	= leagueNo;

													PvpLeagueProxy.instance.GetRanking(seasonNo, leagueNo, type,
														(PvpRankingOutDto rankingDto) =>
														{
															MenuCollisionMask.instance.Off();

															nextSceneName = SceneManager.SceneName.LeagueRankMatchRanking;
															isFinish = true;
														},
														() =>
														{
															MenuCollisionMask.instance.Off();
															bButtonPressed = false;
														}
													);
												} else {
													MenuCollisionMask.instance.Off();
													OpenLeagueRankMatchAutoDialog();
												}
											},
											() =>
											{
												MenuCollisionMask.instance.Off();

												bButtonPressed = false;
											}
										);
									} else {
										OpenLeagueRankMatchAutoDialog();
									}
								}
			);
			break;
		case DialogBase.ButtonPosition.Left:
		default:
			bButtonPressed = false;
			autoDialog.Close();
			break;
		}

		// The reference is cleared right after Close is called, which is safe because neither
		// close callback uses autoDialog.
		autoDialog = null;
	}

	/// <summary>
	/// リーグ戦かんたんマッチのダイアログを開く
	/// </summary>
	void OpenLeagueRankMatchAutoDialog() {
		// Starts the auto-match flow, and the dialog reports its outcome to AutoMatchEnd.
		var dialogParam = LeagueRankMatchAutoDialog.InitParam.Create(
								LeagueRankMatchAutoDialog.ExecMode.StartMatch,
								LocalizationProxy.instance.GetKey("LeagueRankMatchTop.Dialog.AutoMatchWait.Title"),
								LocalizationProxy.instance.GetKey("LeagueRankMatchTop.Dialog.AutoMatchWait.Message"),
								AutoMatchEnd
							);
		leagueRankMatchAutoDialog = LeagueRankMatchAutoDialog.Create(gameObject, dialogParam);
	}

	/// <summary>
	/// リーグ戦かんたんマッチのダイアログを閉じる
	/// </summary>
	void AutoMatchEnd(LeagueRankMatchAutoDialog.Result result) {
		// Success moves to the auto-match result scene and keeps the guard set. Fail, Error and
		// TimeOut release the guard, and Error and TimeOut also show a follow-up dialog once the
		// close has finished.
		switch(result) {
		case LeagueRankMatchAutoDialog.Result.Success:
			if (leagueRankMatchAutoDialog != null) {
				leagueRankMatchAutoDialog.Close(
					(object param2) =>
					{
						nextSceneName = SceneManager.SceneName.LeagueRankMatchAutoResult;
						isFinish = true;
					}
				);
			}
			break;
		case LeagueRankMatchAutoDialog.Result.Fail:
			if (leagueRankMatchAutoDialog != null) {
				leagueRankMatchAutoDialog.Close();
			}
			bButtonPressed = false;
			break;
		case LeagueRankMatchAutoDialog.Result.Error:
			if (leagueRankMatchAutoDialog != null) {
				leagueRankMatchAutoDialog.Close(
					(object param2) =>
					{
						CallAutoMatchErrorDialog();
					}
				);
			}
			bButtonPressed = false;
			break;
		case LeagueRankMatchAutoDialog.Result.TimeOut:
			if (leagueRankMatchAutoDialog != null) {
				leagueRankMatchAutoDialog.Close(
					(object param2) =>
					{
						CallAutoMatchTimeOutDialog();
					}
				);
			}
			bButtonPressed = false;
			break;
		}

		// The reference is cleared for every result, so a later Result cannot close this dialog
		// twice.
		leagueRankMatchAutoDialog = null;
	}

	/// <summary>
	/// タイムアウトダイアログを呼ぶ
	/// </summary>
	void CallAutoMatchTimeOutDialog() {
		var dialogParam = DialogOk.InitParam.Create(
			DialogBase.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("LeagueRankMatchTop.Dialog.AutoMatchTimeout.Title"),
			LocalizationProxy.instance.GetKey("LeagueRankMatchTop.Dialog.AutoMatchTimeout.Message"),
			(object param1) =>
			{
				// The OK button closes this dialog and clears the field only after the close
				// completes.
				autoMatchTimeOutDialogOk.Close(
					(object param2) =>
					{
						autoMatchTimeOutDialogOk = null;
					}
				);
			}
		);
		autoMatchTimeOutDialogOk = DialogOk.Create(gameObject, dialogParam);
	}

	/// <summary>
	/// エラーダイアログを呼ぶ
	/// </summary>
	void CallAutoMatchErrorDialog() {
		var dialogParam = DialogOk.InitParam.Create(
			DialogBase.InitParam.defaultSize,
			LocalizationProxy.instance.GetKey("LeagueRankMatchTop.Dialog.AutoMatchError.Title"),
			LocalizationProxy.instance.GetKey("LeagueRankMatchTop.Dialog.AutoMatchError.Message"),
			(object param1) =>
			{
				autoMatchErrorDialogOk.Close(
					(object param2) =>
					{
						autoMatchErrorDialogOk = null;
					}
				);
			}
		);
		autoMatchErrorDialogOk = DialogOk.Create(gameObject, dialogParam);
	}

	/// <summary>
	/// 通常ボタンが押された
	/// </summary>
	void OnClickMatch(object param) {
		if (isFinish) {
			return;
		}
		if (bButtonPressed) {
			return;
		}
		bButtonPressed = true;

		// This is the same deferred refresh as the auto-match path, and it runs only once because
		// the flag is cleared first.
		if (bReservedGetStatus) {
			// 開始日時を更新
			bReservedGetStatus = false;

			MenuCollisionMask.instance.On();

			int preSeasonNo = PvpLeagueProxy.instance.GetSeasonNumber();

			PvpLeagueProxy.instance.GetStatus(
				(PvpGetStatusOutDto statusDto) =>
				{
					PvpEntryState state = statusDto.userData.pvpState;

					// In the unlocked or inspected states the press leads to the ranking screen.
					// In any other state it goes to match selection.
					if ( (state == PvpEntryState.PVP_STATE_UNLOCKED) || (state == PvpEntryState.PVP_STATE_BEING_INSPECTED) ) {
						if (preSeasonNo != 0) {
							HomeProxy.instance.SetPvpPreviusSeason(preSeasonNo);
						}
						HomeProxy.instance.SetPvpCurrentSeason(statusDto.userData.seasonNumber);

						int seasonNo = HomeProxy.instance.GetPvpPreviusSeason();
						int leagueNo = HomeProxy.instance.GetPvpPreviusLeague();
						RankingType type = PvpLeagueProxy.instance.GetCurrentSelectedRankingType();

						PvpLeagueProxy.instance.RankingSeasonId	= seasonNo;
						PvpLeagueProxy.instance.RankingLeagueId	= leagueNo;

						// On failure, as for the status, the mask and the button guard are released.
						PvpLeagueProxy.instance.GetRanking(seasonNo, leagueNo, type,
							(PvpRankingOutDto rankingDto) =>
							{
								MenuCollisionMask.instance.Off();

								nextSceneName = SceneManager.SceneName.LeagueRankMatchRanking;
								isFinish = true;
							},
							() =>
							{
								MenuCollisionMask.instance.Off();
								bButtonPressed = false;
							}
						);
					} else {
						MenuCollisionMask.instance.Off();

						// リーグ戦マッチ選択へ
						nextSceneName = SceneManager.SceneName.LeagueRankMatchSelect;
						isFinish = true;
					}
				},
				() =>
				{
					MenuCollisionMask.instance.Off();

					bButtonPressed = false;
				}
			);
		} else {
			// Without a pending refresh, the press goes straight to match selection.
			nextSceneName = SceneManager.SceneName.LeagueRankMatchSelect;
			isFinish = true;
		}
	}

	/// <summary>
	/// インフォメーションボタンが押された
	/// </summary>
	void OnPressInformationButton(object param) {
        if (isFinish)
        {
            return;
        }
        if (bButtonPressed)
        {
            return;
        }
        // Without a URL from InitScene the press is ignored, and the guard stays free.
        if (string.IsNullOrEmpty(infoUrl))
        {
            return;
        }

        DebugUtils.Log("INFO:URL=" + infoUrl);

        // The guard is set only after the checks pass, and the dialog's close callback releases
        // it.
        bButtonPressed = true;

        var initParam = InfoWebViewDialog.InitParam.Create(
            InfoWebViewDialog.InitParam.defaultSize,
            LocalizationProxy.instance.GetKey("PvP.WebView.Explain.Title"),
            LocalizationProxy.instance.GetKey("Common.Close"),
            (object info_param1) =>
            {
                infoWebViewDialog.Close();
                infoWebViewDialog = null;
                bButtonPressed = false;
            },
            infoUrl
        );
        infoWebViewDialog = InfoWebViewDialog.Create(SceneManager.instance.GetNowSceneGameObject(), initParam, 0f);
	}

	/// <summary>
	/// ビジュアルのセットアップ
	/// </summary>
	void SetupVisual() {
		// 全国ランキング
		int globalRankingNum = PvpLeagueProxy.instance.GetGlobalRanking();
		// A ranking of zero or less shows "-" in place of a number.
		if (globalRankingNum > 0) {
			paramsTop.globalRankingLabel.text = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.GlobalRanking.Value", globalRankingNum.ToString());
		} else {
			paramsTop.globalRankingLabel.text = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.GlobalRanking.Value", "-");
		}

		// 順位
		{
			int divisionRanking = PvpLeagueProxy.instance.GetDivisionRanking();
			// A division rank of zero or less hides both the number and its unit label.
			if (divisionRanking > 0) {
				string rankingStr = divisionRanking.ToString();
				paramsTop.divisionRankLabel.text = rankingStr;
            } else {
                paramsTop.divisionRankLabel.gameObject.SetActive(false);
                paramsTop.divisionRankUnitLabel.gameObject.SetActive(false);
            }
		}
		// The unit label is placed half the printed width of the rank number plus the margin to
		// the right of the rank label's x. For example, x 100 with width 40 gives 100 + 20 + 5 =
		// 125. This runs even when both labels are hidden.
		Vector2 rankingLabelSize = paramsTop.divisionRankLabel.printedSize;
		Vector3 rankingLabelPos = paramsTop.divisionRankLabel.gameObject.transform.localPosition;
		Vector3 unitLabelPos = paramsTop.divisionRankUnitLabel.gameObject.transform.localPosition;
		unitLabelPos.x = rankingLabelPos.x + rankingLabelSize.x / 2.0f + RankNumUnitMargin;
		paramsTop.divisionRankUnitLabel.gameObject.transform.localPosition = unitLabelPos;

		// ポイント
		{
			paramsTop.divisionPointLabel.text = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.DivisionPoint.Value", PvpLeagueProxy.instance.GetGlobalPoint().ToString());
		}

		// ディビジョン名
		paramsTop.divisionNameLabel.text = PvpLeagueProxy.instance.GetCurrentDivisionName();

		// ディビジョン情報
		Dictionary<int, DivisionIconInfo> divisionIconInfos = new Dictionary<int, DivisionIconInfo>{
			{ 1,	new DivisionIconInfo{ color = paramsTop.divisionColorBronze,	animName = "MatchRankIconEffect" } },
			{ 2,	new DivisionIconInfo{ color = paramsTop.divisionColorBronze,	animName = "MatchRankIconEffect" } },
			{ 3,	new DivisionIconInfo{ color = paramsTop.divisionColorBronze,	animName = "MatchRankIconEffect" } },
			{ 4,	new DivisionIconInfo{ color = paramsTop.divisionColorSilver,	animName = "MatchRankIconEffect2" } },
			{ 5,	new DivisionIconInfo{ color = paramsTop.divisionColorSilver,	animName = "MatchRankIconEffect2" } },
			{ 6,	new DivisionIconInfo{ color = paramsTop.divisionColorSilver,	animName = "MatchRankIconEffect2" } },
			{ 7,	new DivisionIconInfo{ color = paramsTop.divisionColorGold,		animName = "MatchRankIconEffect3" } },
			{ 8,	new DivisionIconInfo{ color = paramsTop.divisionColorGold,		animName = "MatchRankIconEffect3" } },
			{ 9,	new DivisionIconInfo{ color = paramsTop.divisionColorGold,		animName = "MatchRankIconEffect3" } },
		};
		// Ids 1 to 3 use bronze, 4 to 6 silver and 7 to 9 gold. Any other id leaves the label
		// colors and animation unchanged.
		int divisionId = PvpLeagueProxy.instance.GetCurrentDivisionId();
		if (divisionIconInfos.ContainsKey(divisionId)) {
			paramsTop.divisionNameLabel.color = divisionIconInfos[divisionId].color;
			paramsTop.rankBackBaseSpr.color = divisionIconInfos[divisionId].color;
			paramsTop.divisionIconAnimator.Play(divisionIconInfos[divisionId].animName, 0, 0f);
		}

		// ディビジョンアイコン
		paramsTop.divisionIconTex.mainTexture = PvpLeagueProxy.instance.GetCurrentDivisionIcon();

		// シーズン期間
		var baseTime = startTime = PvpLeagueProxy.instance.GetSeasonStartDateUtc();
		// The UTC start is converted to local time for display, and bStartTime lets
		// UpdateNextRemainTime compute the next unlock.
		startTime = baseTime.ToLocalTime();
        bStartTime = true;

		int seasonLengthDay = PvpLeagueProxy.instance.GetSeasonLengthInDays();
		int dayLengthMin = PvpLeagueProxy.instance.GetDayLengthInMinutes();
		// For example, 7 days of 1440 minutes each gives 10080 minutes, so the season ends 7 days
		// after the start.
		int seasonLengthMin = seasonLengthDay * dayLengthMin;
		endTime = startTime.Add(new TimeSpan(0, 0, seasonLengthMin, 0));
		// The UTC copy is compared with the server time in UpdateNextRemainTime.
		utcEndTime = endTime.ToUniversalTime();
		// One minute is taken off so the shown end date is the last day inside the season. An end
		// at 00:00 on the 8th shows the 7th.
		DateTime baseEndTime = endTime - new TimeSpan(0,0,1,0);
		paramsTop.endDateLabel.text = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.Season.Length", startTime.Month.ToString(), startTime.Day.ToString(), baseEndTime.Month.ToString(), baseEndTime.Day.ToString());

		// マッチボタン
		remainMatch = PvpLeagueProxy.instance.GetNumRemainMatches();
		// With no matches left, the buttons are disabled and the countdown text is filled right
		// away instead of waiting for Normal mode.
		if (remainMatch <= 0) {
			// 残りなし
			SetMatchButton(false);

            bUpdateNextReamainTime = true;

            UpdateNextRemainTime();
        } else {
			// 残りあり
			SetMatchButton(true);
			// The second "on" label shows how many matches remain.
			paramsTop.matchButtonOn2Label.text = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.RemainMatch", remainMatch.ToString());
		}

		// グラフ
		var graphParams = new WidgetLeagueRankMatchGraph.Options();
		// The graph is set up with default options.
		paramsTop.widgetGraph.Setup(graphParams);

		CalcRankingArea();
	}

    /// <summary>
    /// This is polled every frame in Normal mode, and it acts only while bUpdateNextReamainTime is
    /// set.
    /// </summary>
    void UpdateNextRemainTime() {
        if (!bUpdateNextReamainTime) {
            return;
        }

        int seasonLengthDay = PvpLeagueProxy.instance.GetSeasonLengthInDays();
        int nowDay = PvpLeagueProxy.instance.GetNowDay();
        DateTime nowTime = GetNowLocalDateTime();

        // Play is still possible while the current day index is below the season length and the
        // server time is before the season end. Otherwise the season is treated as finished.
        if (seasonLengthDay > nowDay && utcEndTime > nowTime) {
            // プレイ可能

            // 次回解放日時
            if (bStartTime) {
                if (!bUtcNextTime) {
                    int dayLengthMin = PvpLeagueProxy.instance.GetDayLengthInMinutes();
                    // This works out to nowDay times the day length. For example, day 2 with
                    // 1440-minute days gives 2880 minutes, so the next unlock is two days after
                    // the start.
                    int nextDayMin = ((nowDay + 1) - 1) * dayLengthMin;
                    TimeSpan ts = new TimeSpan(0, nextDayMin, 0);
                    nextTime = startTime + ts;

                    // It is computed once and kept, because the start time and day do not change
                    // during the scene.
                    utcNextTime = nextTime.ToUniversalTime();
                    bUtcNextTime = true;
                }

                // 次回解放時間を表示
                if (bUtcNextTime) {
                    if (utcNextTime > nowTime) {
                        // Only hours and minutes are shown, so any whole days are dropped. Under a
                        // minute left is shown as 1 minute, so 30 seconds reads 00:01 rather than
                        // 00:00.
                        TimeSpan timeSpan = utcNextTime - nowTime;
                        int minute = timeSpan.Minutes;
                        if (timeSpan.Days == 0 && timeSpan.Hours == 0 && minute == 0 && timeSpan.Seconds > 0) {
                            minute = 1;
                        }
                        paramsTop.matchButtonOff2Label.text = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.NextMatchTime", timeSpan.Hours.ToString("00"), minute.ToString("00"));

                    } else if (buttonMatch.IsEnable() == false && bReservedGetStatus == false) {

                        bReservedGetStatus = true;

                        SetMatchButton(true);
                        remainMatch = PvpLeagueProxy.instance.GetNumberOfMatchesPerDay();
                        paramsTop.matchButtonOn2Label.text = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.RemainMatch", remainMatch.ToString());
                    }
                }
            }
        }
        else
        {
            // 終了
            SetMatchButton(false);
            // When the season is over, the finished text is shown, the second button base is
            // hidden and polling stops.
            paramsTop.matchButtonOff1Label.text = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.ButtonMatchFinished");
            paramsTop.matchButtonOff2Label.text = string.Empty;
            paramsTop.matchButton2BaseObj.SetActive(false);

            bUpdateNextReamainTime = false;
        }

    }

    DateTime GetNowLocalDateTime() {

        // The request layer's current time is tagged as UTC so that it compares correctly with
        // utcEndTime and utcNextTime.
        DateTime baseTime = HttpSendRequest.GetCurrentDateTime();
        var nowTime = DateTime.SpecifyKind(baseTime, DateTimeKind.Utc);

        return nowTime; // UTC
    }

    /// <summary>
    /// 背景のランキングエリアラベルを計算・セット
    /// </summary>
    void CalcRankingArea() {
		// These proxy values decide whether the background area label shows promotion, demotion or
		// staying.
		int promoteRank = PvpLeagueProxy.instance.GetPromoteRank();
		int demoteRank = PvpLeagueProxy.instance.GetDemoteRank();
		int divisionRank = PvpLeagueProxy.instance.GetDivisionRanking();
		int globalPoint = PvpLeagueProxy.instance.GetGlobalPoint();

		// A promote rank of 0 outside the top division is treated as a bad setting, and the label
		// is hidden.
		bool needHide = false;
		if (
			(promoteRank == 0) &&
			(! PvpLeagueProxy.instance.IsCurrentDivisionTop())
		) {
			// 悪い設定: 昇格ランク:0 ディビジョン最上位ではない
			needHide = true;
		}

		// The label is also hidden when the demote rank or the division rank is 0.
		if (needHide || (demoteRank == 0) || (divisionRank == 0)) {
			// 降格ランク:0 または ディビジョンランク:0 は表示しない
			paramsTop.rankAreaLabel.gameObject.SetActive(false);

		} else {
			// Zero points means no matches played. In that case only the bottom division shows
			// "stay", and any other division shows "demote". Otherwise the checks run in order:
			// with promote 3 and demote 20, rank 2 is promote unless this is the top division,
			// rank 25 is demote unless this is the bottom division, and rank 10 is stay.
			if (globalPoint == 0) {
				// マッチしていないので残留
				if (! PvpLeagueProxy.instance.IsCurrentDivisionBottom()) {
					// 一番下ではない → 降格圏
					paramsTop.rankAreaLabel.text = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.RankArea.Demote");
					paramsTop.rankAreaBaseSpr.spriteName = "LeagueRankMatch_TopDown";
				} else {
					// 一番下 → 残留
					paramsTop.rankAreaLabel.text = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.RankArea.Stay");
					paramsTop.rankAreaBaseSpr.spriteName = "LeagueRankMatch_TopStay";
				}

			} else if ( (! PvpLeagueProxy.instance.IsCurrentDivisionTop()) && (divisionRank <= promoteRank) ) {
				// 昇格圏
				paramsTop.rankAreaLabel.text = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.RankArea.Promote");
				// The base sprite name matches the text chosen for each area.
				paramsTop.rankAreaBaseSpr.spriteName = "LeagueRankMatch_TopUp";

			} else if ( (! PvpLeagueProxy.instance.IsCurrentDivisionBottom()) && (divisionRank > demoteRank) ) {
				// 降格圏
				paramsTop.rankAreaLabel.text = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.RankArea.Demote");
				paramsTop.rankAreaBaseSpr.spriteName = "LeagueRankMatch_TopDown";

			} else {
				// 残留
				paramsTop.rankAreaLabel.text = LocalizationProxy.instance.GetKey("LeagueRankMatchTop.RankArea.Stay");
				paramsTop.rankAreaBaseSpr.spriteName = "LeagueRankMatch_TopStay";
			}
		}
	}
}
