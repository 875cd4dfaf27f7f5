/*
 * Runs the result screen for one training turn of a challenge. InitScene reads the current status
 * report, wires the tap button and requests a fresh challenge status. When that request completes,
 * EndPrepEnd reads the training results, builds the header gauge and the effect panels, and starts
 * the 3D training scene. A trigger from that scene calls StartEffects, and UpdateScene then steps
 * through Mode: success level, xp points, gauge slide, optional ball and ticket windows, tap,
 * resume of the 3D scene, and fade out; a failed training goes through the accident panel instead.
 * A second switch in UpdateScene advances the xp slider every frame while KadaiSlideMode is
 * Animation, and once the fade is full NextProc picks the scene that FinishScene changes to.
 */
using JuegoMatch;
using FOX3api;
using Torravan;
using UnityEngine;

public class SceneChallengeTraining : SceneTop<SceneChallengeTraining> {
	private const float FADE_SPEED = 1.0f;							// フェードのスピード
	private const float ACCIDENT_ALPHA_TIME = 1.5f;					// アクシデント演出でアルファ値が変わるまでの時間
	private const float XP_SLIDER_SEC = 0.6f;						// 経験値スライダー自体のアニメーション時間
	/// <summary>
	/// Per-second step passed to xpcalc.UpdateXp: 1 / 0.6 ≈ 1.667, so at 60 fps each frame adds
	/// about 0.0278, and the steps sum to 1 after 0.6 s of frames.
	/// </summary>
	private const float XP_SLIDER_RATE = (1f / XP_SLIDER_SEC);		// 経験値スライダーのアニメーション速度

	/// <summary>
	/// Only the explicit assignments in the code move between these states; declaration order is
	/// not used to advance them.
	/// </summary>
	public enum Mode {
		None,
		Wait,
		JuegoWait,
		PlayEffectsSuccessLevel,		// 演目演出
		PlayEffectsXpPoint,			// 練習ポイント演出
		BallAnim,						// ボールゲットアニメ
		TicketAnim,						// チケットゲットアニメ
		LastPlaying,					// 終了演出
		WaitTap,						// タップされるのを待つ
		PlayAccident,					// アクシデント演出
		WaitTapAccident,				// アクシデント演出のタップ待ち
		FadeOut,						// フェードアウト中
		End,
	};

	// かだいスライダー
	enum KadaiSlideMode {
		None,							// なし
		Animation,						// アニメーション中
		End,							// 終了
	}

	/// <summary>
	/// The same pause type is used both to pause the 3D scene and to release it, on tap and in
	/// OnDestroy, so the two calls match.
	/// </summary>
	JuegoMatch.JuegoSceneManager.PauseType pauseType = JuegoMatch.JuegoSceneManager.PauseType.JuegoAnimation;

	private GameObject ui = null;      //  ローカルUI

	/// <summary>
	/// Read in InitScene before the status request is sent; the header starts from its balls and
	/// tickets, and NextProc checks it for the last turn.
	/// </summary>
	private ChallengeStatusReport repo;
	/// <summary>
	/// Read in EndPrepEnd after the request completes; supplies the current power and the ball and
	/// ticket counts shown once their windows finish.
	/// </summary>
	private ChallengeStatusReport newRepo;
	private bool bPush;
	/// <summary>
	/// Returned by IsFinishInitScene; only EndPrepEnd sets it true, so scene init waits for the
	/// challenge_status response.
	/// </summary>
	private bool bPrepEnd;

	private ChallengeHeaderGauge headerGauge;

	public Mode mode;
	/// <summary>
	/// Set once by OnPressTap and never cleared here, so one tap serves whichever of WaitTap or
	/// WaitTapAccident the run reaches.
	/// </summary>
	private bool isTap;

	private GameObject buttonObj;
	private GameObject fadeObj = null;
	private UIWidget fadeWidget = null;

	// 今回取得した練習内容
	private KadaiProxy.PlayerKadai playerKadai;
	private ChallengeProxy.XpCalc xpcalc;
	private EndTrainingReport trainingRepo;
	private Transform topTrans;
	private ConfigPlayer myConfigPlayer;

	/** アクシデント演出 */
	private GameObject accidentObj;
	private UILabel uiLabelAccidentMessage;
	private UIAnimChallengeAccident uiAnimChallengeAccident;
	
	/** 練習内容演出 */
	private GameObject mainEffectsObj;
	private UIAnimChallengePlaySequence successLevelAnimCtrl;
	private UIAnimChallengePlaySequence pointAnimCtrl;
	private UIAnimChallengePlaySequence gaugeAnimCtrl;
	private KadaiItem kadaiItem;
	private bool isKadaiIconAnimAchieved;

	/*
	 * かだいスライダー
	 * ※ 経験値粒子演出中に経験値を加算することで表示を再現する
	 */
	private bool isWaitingNaviIfTutorial;
	private bool isNaviEndOnTutorial;
	/// <summary>
	/// Makes sure gaugeAnimCtrl.PlayAnim3 is started at most once while in PlayEffectsXpPoint.
	/// </summary>
	private bool bGaugeAnimPlay;
	private KadaiSlideMode kadaiSlideMode;

	/// <summary>
	/// True when the training report has at least one ball; selects the ball window after the gauge
	/// animation.
	/// </summary>
	private bool bGetBall;
	private UIAnimChallengeItemGetWindow ballAnimCtrl;
	private GameObject ballObj;
	private bool bGetTicket;
	private UIAnimChallengeItemGetWindow ticketAnimCtrl;
	private GameObject ticketObj;

	private WidgetTutorialOverlay widgetTutorialOverlay;

	protected override void InitScene() {
		bPrepEnd = false;
		CommonUtils.LockFrameRate(false);

		////////////////////////

		ui = SceneManager.instance.GetNowSceneUI();
		// Every later lookup of panels, buttons and windows is made under this Top transform.
		topTrans = ui.transform.FindChild("Top");

		// フェードオブジェクト取得
		fadeObj = ui.transform.FindChild("Panel/Fade").gameObject;

		// フェードウィジット取得
		fadeWidget = fadeObj.GetComponent<UIWidget>();

		// 透明
		fadeWidget.alpha = 0.0f;
		fadeObj.SetActive(false);

		// 戻ってきた値でステータス返却値を上書きする
		repo = SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto.report;

		// 練習ポイントゲージの初期化
		kadaiSlideMode = KadaiSlideMode.None;

		// アクシデント演出オブジェクト
		Transform accidentTrans = topTrans.FindChild("ChallengeAccidentPanel");
		accidentObj = accidentTrans.gameObject;
		uiAnimChallengeAccident = accidentObj.GetComponent<UIAnimChallengeAccident>();
		accidentObj.SetActive(false);
		uiLabelAccidentMessage = accidentTrans.FindChild("LabelMessage").GetComponent<UILabel>();

		isTap = false;
		bPush = false;
		mode = Mode.Wait;

		buttonObj = topTrans.FindChild("Button").gameObject;
		SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(buttonObj, (object param)=> {
			OnPressTap(param);
		}, null);
		buttonObj.SetActive(false);

		// checkの終了を受け取るように
		SingletonMono<ChallengeProxy>.instance.SetCompleteCallback(RequestCompletedForChallengeStatusByTraining);
		// The completion callback is registered on the line above before this request is sent, so
		// the challenge_status response reaches EndPrepEnd.
		SingletonMono<ChallengeProxy>.instance.RequestChallengeStatus();
		bPrepEnd = false;

		JuegoAssetBundlePreloader.Preload();

		ProfilerUtility.BeginSample("SceneChallengeTraining::InitSceneCoroutine(). WarmupAllShaders");
        // Compiles all shaders during init, before the 3D scene and effects start.
        Shader.WarmupAllShaders();
        ProfilerUtility.EndSample();
	}

	// フェードインも終わった
	protected override void FinishedFadeInScene() {
		SingletonMono<Menu.MenuBG>.instance.Hide(false);
	}

	// 初期化完了を通知
	protected override bool IsFinishInitScene() {
		if(bPrepEnd) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs from the challenge_status completion; xpcalc, playerKadai, trainingRepo and
	/// myConfigPlayer must be set before MakeKadai and Play3DMotion, which read them.
	/// </summary>
	private void EndPrepEnd() {
		bPrepEnd = true;

		// チャレンジ情報を取得
		xpcalc = SingletonMono<ChallengeProxy>.instance.xpCalc;
		playerKadai = SingletonMono<ChallengeProxy>.instance.TrainingChallengeKadai.playerKadai;

		// 実績の取得
		newRepo = SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto.report;

		// 練習結果の取得
		KadaiTrainingOutDto kadaiTrainingOutDto = SingletonMono<ChallengeProxy>.instance.kadaiTrainingOutDto;
		trainingRepo = kadaiTrainingOutDto.endTrainingReport;		

		// ヘッダーゲージの生成
		headerGauge = topTrans.FindChild("ChallengeHeaderGauge").GetComponent<ChallengeHeaderGauge>();
		// Only the first selected challenge item is used for the header; an empty list would throw
		// here.
		var selectedChallengeKadai = SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList[0];
		var initParam = new ChallengeHeaderGauge.InitParam();
		initParam.accidentRatio = repo.accidentRatio;
		initParam.nowPower = newRepo.currentPower;
		// Power is shown against a fixed maximum of 100.
		initParam.maxPower = 100;
		initParam.ballNum = repo.balls;
		initParam.ticketNum = repo.tickets;
		initParam.player = selectedChallengeKadai.playerKadai.player;
		// Both xp values are truncated to int for the header; the fractional dispXp is kept in
		// xpcalc for the slider.
		initParam.limitXp = (int)xpcalc.xpToActivate;
		initParam.xp = (int)xpcalc.dispXp;
		initParam.playerKadai = selectedChallengeKadai.playerKadai;
		initParam.dispMode = ChallengeHeaderGauge.DispMode.In3DScene;
		headerGauge.Setup(initParam);

		// The short player name goes into the accident message, and the config player also feeds
		// the goalkeeper and unique flags in Play3DMotion.
		myConfigPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(playerKadai.player.id);
		uiLabelAccidentMessage.text = SingletonMono<LocalizationProxy>.instance.GetKey(
			"Match.Challenge.Training.AccidentMessage",
			new string[] { myConfigPlayer.nameShort });	// ●●●のねんれんに　しっぱいした

		// 練習項目
		MakeKadai();

		// ボール取得演出
		MakeBall();

		// チケット取得演出
		MakeTicket();

		// 3Dモーション再生
		Play3DMotion();

		// UpdateScene does nothing in JuegoWait; StartEffects is the step that leaves this state.
		mode = Mode.JuegoWait;
	}

	/**
	 * @see 練習シーンの演出のコールバック
	 */
	private void TrainingJuegoTriggerCallback(EventJson.TriggerParam param, EventJson eventJson) {
		Debug.Log("TrainingJuegoTriggerCallback:param=" + param);
		switch (param) {
		case EventJson.TriggerParam.TrainingStartUI:
			// The 3D scene signals the point where the UI result effects begin.
			StartEffects();
			break;
		case EventJson.TriggerParam.TrainingSceneStop:
			// Holds the 3D scene until the tap in WaitTap releases it, or OnDestroy does.
			SingletonMono<TrainingJuegoSceneManager>.instance.SetPause(true, pauseType);
			break;
		case EventJson.TriggerParam.EffectLight00:
			// Uses the first player id listed in the event.
			SingletonMono<FrameEventManager>.instance.SetEffectLightEnable(true, eventJson.phase, eventJson.juegoPlayerId[0]);
			break;
		}
	}
	
	/**
	 * @see 練習シーンの演出のコールバック
	 * 特殊な演出発動に置き換えた
	 */
	private void TrainingJuegoCallback(EventJson.EventType eventType) {
		DebugUtils.Log("TrainingJuegoCallback:" + eventType, DebugUtils.Hockey.SEND_NEVER);
		switch (eventType) {
		case EventJson.EventType.EffectFirst:	// 一枚目
			break;
		case EventJson.EventType.EffectSecond:	// 二枚目
			// Of the event types, only EffectSecond starts the UI effects.
			StartEffects();
			break;
		case EventJson.EventType.Sound:		// サウンド
			break;
		case EventJson.EventType.GoalScore:	// カットイン
			break;
		case EventJson.EventType.SpecialEffect:// 特殊演出
			break;
		}
	}

	/**
	 * @brief  アニメーション再生
	 */
	void Play3DMotion() {
		// The trigger callback is registered before PlayJuegoScene, so triggers raised from the
		// start of playback are received.
		SingletonMono<TrainingJuegoSceneManager>.instance.SetCallbakTrigger(TrainingJuegoTriggerCallback);

		//////////
		// 演出パラメータ構築
		var effectSetting = new ChallengeEffect.EffectSetting() {
			playerEffectType = (xpcalc.bNewAchieved ? ChallengeEffect.PlayerEffectType.TrainingOpen : ChallengeEffect.PlayerEffectType.TrainingClose),
			triggerAction = playerKadai.configKadaiItem.triggerAction,
			category = playerKadai.configKadaiItem.category,
			stopTime = xpcalc.bNewAchieved ? 1f : 0f,	// 練習の更新演出に沿わないので、待ち時間はopen/closeでの速さで調整。
			rarity = playerKadai.configKadaiItem.rarity,
		};

		bool bIsGoalkeeper = SingletonMono<PlayerProxy>.instance.IsGoalKeeperByConfigPlayer(myConfigPlayer);
		// Same test as the accident branch in StartEffects, so the 3D scene plays its worst
		// variant exactly when the accident panel will be shown.
		bool bWorst = (trainingRepo.successLevel == SuccessType.NONE);

		// 再生
		SingletonMono<TrainingJuegoSceneManager>.instance.PlayJuegoScene(effectSetting, playerKadai.player.inventoryId, myConfigPlayer.isUnique, bIsGoalkeeper, bWorst);
	}

	/**
	 * @brief	練習の終了を通知
	 */
	public void RequestCompletedForChallengeStatusByTraining(HttpCommand command, object result) {
		// Other HTTP commands reported through this callback are ignored.
		if (command == HttpCommand.challenge_status) {
			EndPrepEnd();
		}
	}

	private void NextProc() {
		// Setting isFinish makes UpdateScene return true on this frame, which ends the scene and
		// leads to FinishScene.
		isFinish = true;
		// チャレンジが最終ターンを終了してる？
		if (ChallengeUtil.IsNextLastTurn(repo) || xpcalc.bNewAchieved) {
			// 終了ソンを開く
			nextSceneName = SceneManager.SceneName.ChallengeTrainingFinish;
		} else {
			nextSceneName = SceneManager.SceneName.ChallengeTrainingSelect;
		}
	}

	private void OnClickButton(object param) {
		if (bPush) {
			return;
		}

		bPush = true;
		StartFadeOut();
	}
	
	protected override bool UpdateScene () {
		switch(mode) {
		case Mode.None:
			break;
		case Mode.Wait:
			break;
		case Mode.JuegoWait:
			break;
		case Mode.PlayEffectsSuccessLevel:
			// The success-level animation raises this flag when the points animation should begin.
			if (successLevelAnimCtrl.IsXpPointAnimationStart) {
				// 経験値ポイント獲得演出を開始
				pointAnimCtrl.PlayAnim2();
				mode = Mode.PlayEffectsXpPoint;
			}

			break;
		case Mode.PlayEffectsXpPoint:
			// 練習経験値ゲージスライダー
			if(bGaugeAnimPlay == false) {
				// The points animation reports when the gauge should appear; PlayAnim3 gets
				// whether an item was newly achieved.
				if (pointAnimCtrl.IsGaugeAnimationPlay == true) {
					gaugeAnimCtrl.PlayAnim3(xpcalc.bNewAchieved);
					bGaugeAnimPlay = true;
				}
			}

			// スライダーアニメ開始
			if (kadaiSlideMode == KadaiSlideMode.None) {
				// The slider starts only when the gauge animation reports its start; the per-frame
				// slide runs in the switch below.
				if (gaugeAnimCtrl.IsGaugeAnimationStart == true) {
					kadaiSlideMode = KadaiSlideMode.Animation;
				}
			}

			// Releases the gauge animation that was stopped for the tutorial navi;
			// CallNaviOnTutorial sets the second flag, so this runs on the following frame.
			if (isWaitingNaviIfTutorial && isNaviEndOnTutorial) {
				isNaviEndOnTutorial = false;
				isWaitingNaviIfTutorial = false;
				gaugeAnimCtrl.animationController.speed = 1.0f;
			}
			
			if(kadaiItem != null && !isKadaiIconAnimAchieved) {
				// Marks the item icon as achieved once, at the point the gauge animation signals
				// it.
				if(gaugeAnimCtrl.IsAchievedKadai == true) {
					kadaiItem.AchievedIcon();
					isKadaiIconAnimAchieved = true;
					
					if (!SingletonMono<TutorialProxy>.instance.IsTutorialFinished) {
						isWaitingNaviIfTutorial = true;
						CallNaviOnTutorial();
						// Stops the gauge animation at the achieved moment while the tutorial is
						// unfinished.
						gaugeAnimCtrl.animationController.speed = 0f;
					}
				}
			}

			// 次の演出で終了できるかどうか
			if(gaugeAnimCtrl.IsAnimationKadaiEnd == true) {
				// ボール演出へ
				if(bGetBall == true) {
					StartGetBall();
				} else if(bGetTicket == true) {
					StartGetTicket();
				} else {
					EndAnimation();
				}
			}
			break;
		case Mode.BallAnim:
			if(ballAnimCtrl.IsAnimationEnd == true) {
				// The header switches from the old ball count to the new one only after the window
				// finishes.
				headerGauge.SetBallNum(newRepo.balls);
				if(bGetTicket == true) {
					StartGetTicket();
				} else {
					EndAnimation();
				}
			}
			break;
		case Mode.TicketAnim:
			if(ticketAnimCtrl.IsAnimationEnd == true) {
				headerGauge.SetTicketNum(newRepo.tickets);
				EndAnimation();
			}
			break;
		case Mode.WaitTap:
			// The tap closes the gauge, lets the paused 3D scene resume and then waits for it to
			// finish.
			if(isTap == true) {
				// ゲージを閉じる
				gaugeAnimCtrl.PlayAnimClose(xpcalc.bNewAchieved);
				// 演台シーンを再開
				SingletonMono<TrainingJuegoSceneManager>.instance.SetPause(false, pauseType);
				// 演台への移行待ち
				mode = Mode.LastPlaying;
			}
			break;
		case Mode.LastPlaying:
			// Fade out starts once the 3D scene allows a transition or has finished.
			if (SingletonMono<TrainingJuegoSceneManager>.instance.IsTransisionOK() || SingletonMono<TrainingJuegoSceneManager>.instance.IsSceneFinish()) {
				// フェードアウト開始
				StartFadeOut();
			}
			break;

			////////////////////////// アクシデント系

		case Mode.PlayAccident:
			// 終了できるかどうか
			if (uiAnimChallengeAccident.IsAnimationEnd == true) {
				// The accident path reuses the same tap button as the normal path.
				buttonObj.SetActive(true);
				mode = Mode.WaitTapAccident;
			}
			break;
			
		case Mode.WaitTapAccident:
			if (isTap == true) {
				// The close animation and the fade start on the same frame.
				uiAnimChallengeAccident.PlayClose();
				StartFadeOut();
			}
			break;

		case Mode.FadeOut:
			// With FADE_SPEED 1 the alpha rises by deltaTime each frame, about 0.0167 at 60 fps,
			// so the fade takes roughly one second.
			fadeWidget.alpha += Time.deltaTime * FADE_SPEED;
			if(fadeWidget.alpha >= 1.0f) {
				SingletonMono<Menu.MenuCollisionMask>.instance.Off();
				SingletonMono<TrainingJuegoSceneManager>.instance.SetAllCameraEnable(false);					

				// Clamps any overshoot, e.g. 1.01 after the last step, back to 1.
				fadeWidget.alpha = 1.0f;

				// 次の画面へ
				NextProc();
				Torravan.SingletonMono<Menu.MenuBG>.instance.ShowBackground("Init/SingleFiles/BG/BG_Black.png", false);
				// End does nothing further; isFinish set in NextProc ends the scene.
				mode = Mode.End;
			}
			break;
		case Mode.End:
			break;
		}

		////////////////////

		// 練習経験値ゲージのスライド
		switch (kadaiSlideMode) {
		case KadaiSlideMode.None:
			break;
		case KadaiSlideMode.Animation:
			// Steps the displayed xp toward its target; the slide stops once xpRate reaches 1.
			xpcalc.UpdateXp(Time.deltaTime * XP_SLIDER_RATE);
			// 経験値の割合が上限に達したら、スライダーのアニメーションを終了する
			if(xpcalc.xpRate >= 1f) {
				// 経験値スライダー、アニメーション終了
				kadaiSlideMode = KadaiSlideMode.End;
			}
			
			// Slider fill and label follow the stepped value, e.g. dispXp 30 of xpToActivate 120
			// gives 0.25 and the text "30 / 120", with both numbers truncated to int.
			gaugeAnimCtrl.uiSliderKadaiGauge.value = xpcalc.dispXp / xpcalc.xpToActivate;
			gaugeAnimCtrl.uiLabelKadaiXp.text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.Training.GaugePoints", 
				new string[] { ((int)xpcalc.dispXp).ToString(), ((int)xpcalc.xpToActivate).ToString() });	// xxx / yyy
			headerGauge.SetExp((int)xpcalc.dispXp, (int)xpcalc.xpToActivate);
			break;
		case KadaiSlideMode.End:
			break;
		}
		
		return isFinish;
	}
	
	/// <summary>
	/// Turns on the menu collision mask and starts the fade from alpha 0; bPush is also set so
	/// OnClickButton returns early.
	/// </summary>
	private void StartFadeOut() {
		SingletonMono<Menu.MenuCollisionMask>.instance.On();
		
		fadeWidget.alpha = 0f;
		fadeObj.SetActive(true);
		
		bPush = true;
		mode = Mode.FadeOut;
	}

	protected override void FinishScene() {
		CommonUtils.LockFrameRate(true);

		// 演出の廃棄
		SingletonMono<ChallengeEffectManager>.instance.DestroyAllEffect();

		// The menu background stays enabled except when returning to the training selection scene.
		bool bMenuBgEnabled = (nextSceneName != SceneManager.SceneName.ChallengeTrainingSelect);

		SceneManager.instance.ChangeScene(nextSceneName, bMenuBgEnabled);
	}

	/**
	 * @brief	練習のかだいを作る
	 */
	private void MakeKadai() {
		Transform mainEffectsTrans = topTrans.FindChild("MainEffects");
		mainEffectsObj = mainEffectsTrans.gameObject;
		// Three sequences play in turn: success level, points, then the gauge with item icon and
		// slider.
		successLevelAnimCtrl = mainEffectsTrans.FindChild("ChallengePlaySequence1").GetComponent<UIAnimChallengePlaySequence>();
		pointAnimCtrl = mainEffectsTrans.FindChild("ChallengePlaySequence2").GetComponent<UIAnimChallengePlaySequence>();
		gaugeAnimCtrl = mainEffectsTrans.FindChild("ChallengePlaySequence3").GetComponent<UIAnimChallengePlaySequence>();
		// Init
		successLevelAnimCtrl.Init();
		pointAnimCtrl.Init();
		gaugeAnimCtrl.Init();
		
		// 成功のタイプでアニメーションを変化させる
		successLevelAnimCtrl.levelUpLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.Training.LevelUp",
				new string[] { SingletonMono<ChallengeProxy>.instance.selectedTrainingOption.title });	// xxx レベルUP
		// 獲得 ○○ ポイント
		pointAnimCtrl.uiLabelXp.text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.Training.GetPoints", new string[]{
			trainingRepo.trainingPts.ToString() });

		// 練習のあいこん
		kadaiItem = KadaiItem.Create(gaugeAnimCtrl.kadaiIconObj, playerKadai, true, false);
		// Gives the created item icon the depth of its holder widget so it draws at the holder's
		// depth.
		UIWidget kadaiItemWidget = gaugeAnimCtrl.kadaiIconObj.GetComponent<UIWidget>();
		if(kadaiItemWidget != null) {
			kadaiItem.AdjustDepth( kadaiItemWidget.depth );
		}

		// スライダー用のアビリティアイコン
		UISprite sliderAbilityIconSpr = gaugeAnimCtrl.abilityIconSpr;
		if(sliderAbilityIconSpr != null) {
			sliderAbilityIconSpr.spriteName = AbilityTypeSprite.ToSpriteName(playerKadai.configKadaiItem.category);
		}
		
		isKadaiIconAnimAchieved = false;
		isWaitingNaviIfTutorial = false;

		gaugeAnimCtrl.uiLabelKadaiName.text = playerKadai.configKadaiItem.name;

		FOX3api.Player player = playerKadai.player;
		PlayerItem item = PlayerItem.Create(gaugeAnimCtrl.playerIconObj, player, null);
		// The created player icon is reset to local zero inside its holder.
		item.transform.localPosition = (new Vector3(0, 0, 0)); // ずれるので補正

		// タップさせない
		item.SetTapMode(PlayerListWindow.TapMode.NONE);

		// 進路の詳細にもALL表示する
		item.Position = 0;

		// Turns off every box collider under the player icon so it takes no touches.
		var colliders = gaugeAnimCtrl.playerIconObj.transform.GetComponentsInChildren<BoxCollider>();
		foreach(var collider in colliders) {
			collider.enabled = false;
		}

		gaugeAnimCtrl.uiLabelKadaiDiscription.text = playerKadai.configKadaiItem.description;
		// Shows the starting xp before the slide; the same formula runs each frame during the
		// slide.
		gaugeAnimCtrl.uiSliderKadaiGauge.value = xpcalc.dispXp / xpcalc.xpToActivate;
		gaugeAnimCtrl.uiLabelKadaiXp.text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.Training.GaugePoints", 
			new string[] { ((int)xpcalc.dispXp).ToString(), ((int)xpcalc.xpToActivate).ToString() });	// xxx / yyy
		
		mainEffectsObj.SetActive(true);
	}

	/**
	 * @brief	ボール取得演出を作る
	 */
	private void MakeBall() {
		ballObj = topTrans.FindChild("Ball/ItemGetWindow").gameObject;
		ballAnimCtrl = ballObj.GetComponent<UIAnimChallengeItemGetWindow>();
		ballAnimCtrl.uiLabelGetMessage.text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.BallGet", new string[]{
		});
		ballObj.SetActive(false);

		// Zero or fewer balls in the report skips the ball window.
		if(trainingRepo.balls > 0) {
			bGetBall = true;
		} else {
			bGetBall = false;
		}
	}

	/**
	 * @brief	チケット取得演出を作る
	 */
	private void MakeTicket() {
		ticketObj = topTrans.FindChild("Ticket/ItemGetWindow").gameObject;
		ticketAnimCtrl = ticketObj.GetComponent<UIAnimChallengeItemGetWindow>();
		ticketAnimCtrl.uiLabelGetMessage.text = SingletonMono<LocalizationProxy>.instance.GetKey("Match.Challenge.TicketGet", new string[]{
		});
		ticketObj.SetActive(false);

		// Zero or fewer tickets in the report skips the ticket window.
		if(trainingRepo.tickets > 0) {
			bGetTicket = true;
		} else {
			bGetTicket = false;
		}
	}
	
	
	/**
	 * @brief	成功種別を演出に変化させる
	 */
	UIAnimChallengePlaySequence.PlayResult ConvSuccessLevelToPlayResult(FOX3api.SuccessType successLevel) {
		// GOOD, GREAT and EXCELLENT map one to one; any other value falls back to Nice. NONE takes
		// the accident path in StartEffects and does not come here.
		switch (successLevel) {
		case SuccessType.GOOD:						// そこそこ  UIAnimChallengePlaySequence.PlayResult.Nice
			return UIAnimChallengePlaySequence.PlayResult.Nice;
		case SuccessType.GREAT:						// 上出来  UIAnimChallengePlaySequence.PlayResult.Great
			return UIAnimChallengePlaySequence.PlayResult.Great;
		case SuccessType.EXCELLENT:					// 最高記録  UIAnimChallengePlaySequence.PlayResult.Excellent
			return UIAnimChallengePlaySequence.PlayResult.Excellent;
		}
		return UIAnimChallengePlaySequence.PlayResult.Nice;
	}

	/** 
	 * @brief	演出を開始する
	 */
	void StartEffects() {
		// しっぱい
		if (trainingRepo.successLevel == FOX3api.SuccessType.NONE) {
			// A NONE success level shows the accident panel instead of the result sequences.
			accidentObj.SetActive(true);
			uiAnimChallengeAccident.PlayOpen();
			mode = Mode.PlayAccident;
		} else {
			// The success level selects which result animation the first sequence plays.
			successLevelAnimCtrl.PlayAnim1(ConvSuccessLevelToPlayResult(trainingRepo.successLevel));
			mode = Mode.PlayEffectsSuccessLevel;
		}
	}

	/**
	 * @brief	ボール取得演出開始
	 */
	void StartGetBall() {
		ballObj.SetActive(true);
		ballAnimCtrl.PlayBall();
		mode = Mode.BallAnim;
	}

	/**
	 * @brief	チケット取得演出開始
	 */
	void StartGetTicket() {
		ticketObj.SetActive(true);
		ticketAnimCtrl.PlayTicket();
		mode = Mode.TicketAnim;
	}

	/**
	 * @brief	基本アニメーション終了
	 */
	void EndAnimation() {
		// Shows the tap button; the tap is handled in WaitTap.
		buttonObj.SetActive(true);
		mode = Mode.WaitTap;
	}

	void OnDestroy() {
		// When this scene is destroyed, the 3D scene is unpaused with the same pause type and its
		// effects continue, so it is not left stopped.
		if (SingletonMono<TrainingJuegoSceneManager>.instance != null) {
			SingletonMono<TrainingJuegoSceneManager>.instance.SetPause(false, pauseType);
			SingletonMono<TrainingJuegoSceneManager>.instance.ContinueEffect();
		}
	}
	
	/**
	 * @brief	タップされた
	 */
	void OnPressTap(object param) {
		// Only the first tap counts; the button is hidden at once.
		if(isTap == false) {
			buttonObj.SetActive(false);
			isTap = true;
		}
	}

	/**
	 * @brief	ナビを呼び出した際に、とまらないように待つ対象を教える
	 */
	private void CallNaviOnTutorial() {
		// Sets the flag that UpdateScene checks to restart the gauge animation.
		isNaviEndOnTutorial = true;
	}
}
