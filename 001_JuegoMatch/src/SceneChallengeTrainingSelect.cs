/*
 * Runs the challenge training-select screen. It waits for a challenge status report and a ready
 * TrainingJuegoSceneManager, then builds one of two layouts from that report: a match panel, or up
 * to three training plates. Either layout also gets a ten-tile turn road, a header gauge and up to
 * three special buttons. After the fade-in, UpdateScene steps a Mode state machine through the
 * intro (plate slide-in wait, road slide, today animation) and then idles in MatchSelect or Normal
 * until a button press starts a server request. Each request installs its complete and failed
 * callbacks on ChallengeProxy just before sending. UpdateScene then polls the flag those callbacks
 * set, animates the result and chooses nextSceneName. Menu.MenuCollisionMask is switched on while
 * a request or animation is in progress and off when it settles.
 */
using UnityEngine;
using System.Collections.Generic;
using FOX3api;

/// <summary>
/// The overrides below are the hooks this scene takes from Torravan.SceneTop. isFinish and
/// nextSceneName are assigned here and read by UpdateScene's return value and by FinishScene.
/// </summary>
public class SceneChallengeTrainingSelect : Torravan.SceneTop<SceneChallengeTrainingSelect> {
	// ROAD_ADD
	const int					DISP_KADAI_WIDGET_MAX = 5;

	/// <summary>
	/// Road tile colours used by SetLoad: red for match days and white for ordinary training days.
	/// Days past nowStory.trainingTurns get the yellowish roadAddCol on the sprite and
	/// roadTextAddCol on the label.
	/// </summary>
	Color						roadMatchCol = new Color( 1f, 0f, 0f, 1f );
	Color						roadTrainingCol = new Color( 1f, 1f, 1f, 1f );
	Color						roadAddCol = new Color( 1f, 1f, 0.34509805f, 1f );
	Color						roadTextAddCol = new Color( 1f, 1f, 1f, 1f );

	// TURN_INFO
	const int					TRAINING_NUM = 3;

	/// <summary>
	/// Stagger between the plates' slide animations. Plate i slides in after 0.125 * i seconds (0,
	/// 0.125, 0.25 for three plates). On shuffle it slides out after 0.125 * i + SHUFFLE_DELAY
	/// (0.15, 0.275, 0.4).
	/// </summary>
	const float					DELAY_SLIDE_OUT = 0.125f;

	const float					SHUFFLE_DELAY = 0.15f;
	/// <summary>
	/// Per-frame time cap of 1/30 s for the tweened animations, so one long frame slows the tween
	/// instead of making it jump. At 60 fps (delta about 0.0167) the cap has no effect.
	/// </summary>
	const float					LIMIT_DELTA = 0.033333335f;



	// ROAD_ANIM
	const float					roadAnimSpeed = 2;				// 2倍速

	// TURN_INFO
	const int					DISP_DAY = 10;

	const float					SPECIALICON_REST_SEC = 1f;		// 1秒
	const float					SPECIALICON_REST_SPEED = 1f;	// 1秒間に何倍値に進むか
	const float					SPECIALICON_MOVE_DELAY = 0.1f;
	const float					SPECIALICON_MOVE_SEC = 0.8f;	// 移動スピード
	/// <summary>
	/// The icon flight rate grows by delta * 1.25, so each special icon reaches its target after
	/// about 0.8 s once its delay has run out.
	/// </summary>
	const float					specialIconSpeed = 1.25f;

	const float					ROAD_ADD_SEC = 0.2f;
	/// <summary>
	/// The fade-in rate of newly added road tiles grows by delta * 5, so alpha goes from 0 to 1 in
	/// about 0.2 s, or at least six frames under the 1/30 s cap.
	/// </summary>
	const float					addRoadSpeed = 5f;				// 1秒間に何倍値に進むか

	const float					STAMINA_ANIME_SEC = 1f;			// 1秒
	/// <summary>
	/// The power gauge drop after a training press runs from staminaRate 0 to 1 at this speed,
	/// which takes one second.
	/// </summary>
	const float					STAMINA_ANIME_SPEED = 1f;		// 1秒間に何倍値に進むか

	/// <summary>
	/// Holds the scene's UI references, taken from the current scene UI root in InitScene. Every
	/// layout step reads its objects from here.
	/// </summary>
	ParamsChallengeTrainingSelect	topParam;
	GameObject						ui;
	/// <summary>
	/// True from a training press until that request fails or a dialog closes. While set, it blocks
	/// the quit button and a second training press. StaminaAnimation also leaves the collision mask
	/// on while it is true.
	/// </summary>
	bool							onTraining;
	bool							bRestCompleted;
	bool							bShuffleCompleted;
	/// <summary>
	/// bShuffleRquest stops a second shuffle request while one is pending. bShuffleCompleted is set
	/// by the shuffle completion callback and polled in WaitShuffle.
	/// </summary>
	bool							bShuffleRquest;
	/// <summary>
	/// bSpecialRquest makes OnPressSpecial ignore presses until the special request finishes or
	/// fails. bSpecialCompleted is its completion flag, polled in WaitSpecialRequestCompleted.
	/// </summary>
	bool							bSpecialRquest;
	bool							bSpecialCompleted;

	/// <summary>
	/// Stays -1 until a plate is pressed. It then indexes both repo.trainingMenu and
	/// trainingPlatewidgetTbl, and is read again by WaitRestCompleted and by the training
	/// completion callback.
	/// </summary>
	int								selectedTrainingIndex = -1;

	ChallengeHeaderGauge			headerGauge;
	FOX3api.ConfigChallengeStory	nowStory;

	/// <summary>
	/// Objects of the three special buttons, found by name under SP_BtnObj in UpdateStatus.
	/// ResetupSpecialButtons only refreshes the ones left active.
	/// </summary>
	GameObject[]					specialButtonObjs;
	ChallengeSpecialButton[]		challengeSpecialButtonList;
	/// <summary>
	/// Reaction of the pressed special button, computed from its info. It decides which animation
	/// branch WaitSpecialRequestCompleted takes.
	/// </summary>
	ChallengeProxy.SpecialIconReaction	iconReaction;
	ChallengeSpecialButton			selectedSpecialButton;

	/// <summary>
	/// Null or empty when no icon is flying. The Setup*MoveSpecialIcon methods fill it,
	/// UpdateMoveSpecialInfo advances it, and AllDeleteMoveSpecial destroys its objects and resets
	/// it to null.
	/// </summary>
	List<MoveSpecialIconInfo>		moveSpecialIconList;

	/// <summary>
	/// Filled only on training turns, with one slot per plate widget whether or not that widget is
	/// shown. The shuffle, rest and icon-flight paths index it.
	/// </summary>
	ChallengeTrainingSelectPlateWidget[] trainingPlatewidgetTbl = null;

	/// <summary>
	/// Latest challenge report. It is null until the challenge_status response arrives, and
	/// IsFinishInitScene waits for it. The special-button paths replace it with the report from
	/// their own response.
	/// </summary>
	FOX3api.ChallengeStatusReport	repo;

	/// <summary>
	/// Seconds Intro1 waits for the plate slide-ins. InitVisual sets it to the last sliding plate's
	/// delay plus 0.25 s.
	/// </summary>
	float							waitPlateWidgetAnimTime;

	/// <summary>
	/// Set by FinishedFadeInScene. Mode.Wait stays put until it is true.
	/// </summary>
	bool							bFadeInEnd;

	/// <summary>
	/// Set once TrainingJuegoSteup has run. IsFinishInitScene checks it before it queries the
	/// manager's readiness.
	/// </summary>
	bool							bCreateTrainingJuego;

	/// <summary>
	/// Records whether InitScene showed the CommMarkPanel spinner, so that InitVisual hides it
	/// exactly once.
	/// </summary>
	bool							bSpinner;

	// ロード完了シーケンスの流れ
	Mode							mode = Mode.Wait;
	/// <summary>
	/// Idle mode chosen by InitVisual: MatchSelect on a match turn, Normal otherwise. Intro2
	/// switches to it when the road animation ends.
	/// </summary>
	Mode							mainMode = Mode.Wait;

	/// <summary>
	/// Steps of the scene. Wait, Intro1 and Intro2 form the intro. MatchSelect and Normal are idle.
	/// The Wait* values each poll one request or animation. End stays put once isFinish is set.
	/// </summary>
	enum Mode {
		None = 0,
		Wait,
		Intro1,
		Intro2,
		MatchSelect,
		Normal,
		StaminaAnimation,
		WaitKadaiTraining,
		WaitRestCompleted,
		WaitShuffle,
		WaitShuffleSlide,
		WaitSpecialRequest,
		WaitSpecialRequestCompleted,
		WaitSpecialIconMove,
		WaitSpecialIconRest,
		WaitSpecialIconDay,
		WaitSpecialIconDayAddRoad,
		End,
	};


	// ROAD_ANIM
	RoadAnimMode				roadAnimMode;
	/// <summary>
	/// State of the road slide: a 0..1 rate plus start, end and delta positions of roadTopObj. Only
	/// the x coordinate differs between start and end.
	/// </summary>
	float						roadAnimRate;
	Vector3						roadAnimStartPos;
	Vector3						roadAnimEndPos;
	Vector3						roadAnimDeltaPos;

	/// <summary>
	/// Advances Move, then Today, then End. Today lasts a single frame, in which the today
	/// animation is started.
	/// </summary>
	enum RoadAnimMode {
		None = 0,
		Move,
		Today,
		End,
	};

	// TURN_INFO
	bool						bInitVisual;

	// インフォメーション
	int							startRestSpacialPower;
	/// <summary>
	/// Start and span of the power gauge for the Rest special animation, plus the starting accident
	/// ratio. rateRestSpacialPower runs from 0 to 1 across them.
	/// </summary>
	int							deltaRestSpacialPower;
	int							startRestSpecialAccidentRatio;
	float						rateRestSpacialPower;

	// １日足す
	List<GameObject>			addRoadList;
	float						addRoadRate;

	// スタミナ・インジケータ
	float						staminaDelta;
	/// <summary>
	/// staminaDelta is zero or negative: minus the power the chosen training uses, limited to the
	/// current power. staminaRate runs from 0 to 1 over the gauge animation.
	/// </summary>
	float						staminaRate;

	/// <summary>
	/// Set by the kadai_training completion callback. WaitKadaiTraining polls it before moving to
	/// the training scene.
	/// </summary>
	bool						bCompletedForKadaiTraining;

	/// <summary>
	/// Power shown when the gauge animation started. The frame-by-frame value is preStamina +
	/// staminaDelta * staminaRate.
	/// </summary>
	int							preStamina;

	// SPECIAL_ICON
	enum MoveSpecialIconMode {
		/// <summary>
		/// Each flying icon advances Wait, then Move, then End. It sits in Wait until its delay
		/// runs out.
		/// </summary>
		Wait = 0,
		Move,
		End,
	};
	/// <summary>
	/// One flying special icon. It holds the copied icon object, the slot it lands on (plateIndex
	/// -1 means the match display), and start, end and delta values for position and scale, plus
	/// its tween rate and start delay.
	/// </summary>
	class MoveSpecialIconInfo {
		public MoveSpecialIconMode mode;
		public GameObject obj;
		public GameObject targetObj;
		public int plateIndex;
		public int iconIndex;
		public Vector3 srcPos;
		public Vector3 dstPos;
		public Vector3 deltaPos;
		public Vector3 srcScl;
		public Vector3 dstScl;
		public Vector3 deltaScl;
		public float rate;
		public float delay;
	};

	/// <summary>
	/// Registers the status callback and requests the challenge status. It then prepares the
	/// TrainingJuego manager, either at once or after a short delay behind a spinner. The visual
	/// setup waits for IsFinishInitScene.
	/// </summary>
	protected override void InitScene() {
		ui = Torravan.SingletonMono<Torravan.SceneManager>.instance.GetNowSceneUI();
		topParam = ui.GetComponent<ParamsChallengeTrainingSelect>();

		bInitVisual = false;

		bCreateTrainingJuego = false;

		// The completion handler is installed before the request is sent, so it is in place when
		// the challenge_status response arrives and fills repo.
		Torravan.SingletonMono<ChallengeProxy>.instance.SetCompleteCallback( RequestCompletedForChallengeStatus );
		Torravan.SingletonMono<ChallengeProxy>.instance.RequestChallengeStatus();
		// TrainingJuego の準備
		if (Torravan.SingletonMono<TrainingJuegoSceneManager>.instance != null && Torravan.SingletonMono<TrainingJuegoSceneManager>.instance.IsReady()) {
			bSpinner = false;
			TrainingJuegoSteup();
		} else {
			bSpinner = true;
			Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp( true );
			// Unity's Invoke looks the method up by this string name, so renaming
			// TrainingJuegoSteup without updating the string stops the delayed setup from running.
			Invoke( "TrainingJuegoSteup", 0.02f );
		}

		mode = Mode.Wait;
	}

	/// <summary>
	/// Asks ChallengeProxy to prepare TrainingJuego and sets the flag IsFinishInitScene checks
	/// first.
	/// </summary>
	void TrainingJuegoSteup()
	{
		Torravan.SingletonMono<ChallengeProxy>.instance.TrainingJuegoSteup();
		bCreateTrainingJuego = true;
	}

	/// <summary>
	/// Polled until it returns true. It needs the setup call to have run, the manager to be ready
	/// and the status report to have arrived, and then it builds the UI once through InitVisual.
	/// </summary>
	protected override bool IsFinishInitScene() {
		// The flag is tested first, so the manager instance is only queried after
		// TrainingJuegoSteup has run.
		if (bCreateTrainingJuego && Torravan.SingletonMono<TrainingJuegoSceneManager>.instance.IsReady() && repo != null) {
			InitVisual();
			// 初期化終了
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds the screen from repo, including the background, footer, shuffle button, header and
	/// road (through UpdateStatus), and either the match panel or the training plates. It picks
	/// mainMode and then leaves the scene in Mode.Wait for the fade-in.
	/// </summary>
	void InitVisual() {
		// InitVisual can be reached from every IsFinishInitScene poll, so this guard keeps the UI
		// from being built twice.
		if (bInitVisual) {
			return;
		}
		bInitVisual = true;
		Torravan.SingletonMono<Menu.MenuBG>.instance.ShowBackground( "Init/SingleFiles/BG/BG_ChallengeMain.png", true );

		nowStory = Torravan.SingletonMono<MatchProxy>.instance.selectedChallengeStory;

		// これ以上、練習の週がなければ、エラー
		if( repo.matchTurns == null && repo.trainingMenu == null ) {
			DialogOk.InitParam	errorInitParam;

			errorInitParam = DialogOk.InitParam.Create(
				DialogBase.InitParam.defaultSize,
				Torravan.SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.TrainingSelect.Dialog.ErrorTitle" ),		// タイトル
				Torravan.SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.TrainingSelect.Dialog.ErrorMessage" ),		// メッセージ
				OnClickErrorDialogButton,			// コールバック
				null,
				"Normal"
				);
			Transform topTransform;
			// The main UI under "Top" is hidden so that only the error dialog is visible.
			topTransform = ui.transform.FindChild( "Top" );
			if( topTransform != null ) {
				topTransform.gameObject.SetActive( false );
			}

			DialogOk.Create( gameObject, errorInitParam );

			// Returns without turning the collision mask on or choosing mainMode, so the scene
			// stays in Mode.Wait until the dialog ends it.
			return;
		}

		// Input is blocked from here until Intro2 sees the road animation end.
		Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.On();

		bShuffleRquest = false;

		// WidgetCommonFooterを取得し、初期化
		WidgetCommonFooter.Options options = new WidgetCommonFooter.Options();
		options.backButtonLabel = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.ButtonQuit" );
		options.backButtonPressed = OnPressQuitButton;
		options.backType = WidgetCommonFooter.BackType.Normal;
		WidgetCommonFooter.Create( ui, options );

		// シャッフルボタン
		if( !IsMatchOfTurn( repo.turnSchedule.currentTurn )) {
			topParam.ShuffleButtonObj.SetActive( true );
			Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>( topParam.ShuffleButtonObj, OnPressShuffleButton );
		} else {
			topParam.ShuffleButtonObj.SetActive( false );
		}

		// UpdateStatus(true, ...) does the one-time header, road and special-button setup. Later
		// calls with false only move the power gauge.
		ChallengeUtil.AllUpdateSelectedChallengeLadaiList();
		UpdateStatus( true, repo.currentPower );

		// ステージの初期化
		Transform matchTransform = topParam.MatchObj.transform;
		Transform trainingTransform = topParam.TrainingObj.transform;

		// Special Icon
		List<int> matchSpecialIcon = new List<int>();

		// インフォメーション
		List<int> specialTbl = ChallengeUtil.CsvToInt( nowStory.specialPatternCSV );
		if( specialTbl != null ) {
			for( int i = 0; i < specialTbl.Count; i++ ) {
				if( repo.challengeSpecialStatuses != null && i < repo.challengeSpecialStatuses.Count ) {
					// Only specials whose status is FireNext are collected. Their ids go to the
					// match icon slots or to each plate's InitParam.specialTbl.
					switch( repo.challengeSpecialStatuses[i].status ) {
					case BoostActiveType.IconOff:
					case BoostActiveType.Unused:
					case BoostActiveType.Used:
					case BoostActiveType.Fire:
					case BoostActiveType.Finished:
					default:
						break;
					case BoostActiveType.FireNext:
						matchSpecialIcon.Add( specialTbl[i] );
						break;
					}
				}
			}
		}

		// Match turn: only the match panel is shown, with its button, opponent coach and the
		// pending special icons.
		if( ChallengeUtil.IsNowTurnMatch( repo ) ) {
			// 試合があるとき
			matchTransform.gameObject.SetActive( true );
			trainingTransform.gameObject.SetActive( false );

			// 試合ボタン
			Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>( matchTransform.FindChild( "MatchButton" ).gameObject, OnPressMatch );

			// 対戦相手
			ChallengeMatchHeadCoach matchHeadCoach = matchTransform.FindChild( "ChallengeMatchHeadCoach" ).GetComponent<ChallengeMatchHeadCoach>();
			ChallengeMatchHeadCoach.InitParam matchHeadCoachInitParam = new ChallengeMatchHeadCoach.InitParam();
			// This branch relies on repo.matchTurns having at least one entry; OnPressMatch reads
			// the same first entry.
			matchHeadCoachInitParam.opponent = repo.matchTurns[0].opponent;
			matchHeadCoach.Setup( matchHeadCoachInitParam );

			// 必殺技
			for( int i = 0; i < topParam.specialIconMatchDispObjs.Length; i++ ) {
				if( matchSpecialIcon != null && i < matchSpecialIcon.Count ) {
					topParam.specialIconMatchDispObjs[i].SetActive( true );

					WidgetChallengeSpecialIcon.Options options2 = new WidgetChallengeSpecialIcon.Options();
					options2.id = matchSpecialIcon[i];
					WidgetChallengeSpecialIcon.Create( topParam.specialIconMatchDispObjs[i], options2 );

				} else {
					topParam.specialIconMatchDispObjs[i].SetActive( false );
				}
			}


			mainMode = Mode.MatchSelect;
		} else {
			// 練習メニューのとき
			matchTransform.gameObject.SetActive( false );
			trainingTransform.gameObject.SetActive( true );

			// テーピング時は練習ボタンを押せないようにする
			bool taping = ( repo.kadaiSelectedForTraining.recoveryCount > 0 );

			// プレートの表示
			waitPlateWidgetAnimTime = 0f;
			onTraining = false;
			trainingPlatewidgetTbl = new ChallengeTrainingSelectPlateWidget[TRAINING_NUM];

			// 1～3の値をループ
			for( int i = 0; i < TRAINING_NUM; i++ ) {
				// Plate widgets are looked up by name with a 1-based suffix:
				// ChallengeTrainingSelectPlateWidget1 to ChallengeTrainingSelectPlateWidget3.
				GameObject widget = trainingTransform.FindChild( "ChallengeTrainingSelectPlateWidget" + (i + 1) ).gameObject;

				ChallengeTrainingSelectPlateWidget platewidget = widget.GetComponent<ChallengeTrainingSelectPlateWidget>();
				trainingPlatewidgetTbl[i] = platewidget;

				// When the menu has fewer than three options, the extra widgets are hidden but
				// still stored in trainingPlatewidgetTbl.
				if( i < repo.trainingMenu.Count ) {
					// もし選択できる練習があったら

					// Plateの初期化
					int trainingSettingsId = repo.trainingMenu[i].id;
					ChallengeTrainingSelectPlateWidget.InitParam platewidgetInitParam = new ChallengeTrainingSelectPlateWidget.InitParam();
					platewidgetInitParam.trainingOption = repo.trainingMenu[i];
					platewidgetInitParam.trainingSettings = Torravan.SingletonMono<ChallengeProxy>.instance.GetConfigTrainingSettings( trainingSettingsId );
					platewidgetInitParam.challengeSpecialStatuses = repo.challengeSpecialStatuses;
					platewidgetInitParam.bAccident = taping;
					platewidgetInitParam.recoveryCount = repo.kadaiSelectedForTraining.recoveryCount;

					platewidgetInitParam.level = repo.trainingMenu[i].trainingLevel;
					platewidgetInitParam.specialTbl = matchSpecialIcon;

					// SLIDE_AFTER_IN
					if( Torravan.SingletonMono<ChallengeProxy>.instance.ChallengeChangeTraining == ChallengeProxy.ChangeTraining.All ) {
						platewidgetInitParam.delaySlideIn = DELAY_SLIDE_OUT * i;
						// Overwritten on each sliding plate, so the last one wins. Three staggered
						// plates give 0.25 + 0.25 = 0.5 s. A single changed plate gives 0.25 s,
						// and no slide leaves it at 0, so Intro1 ends on its next frame.
						waitPlateWidgetAnimTime = platewidgetInitParam.delaySlideIn + 0.25f;
						platewidgetInitParam.slideIn = true;
					} else if( IsChallengeChangeTraining( i ) ) {
						platewidgetInitParam.delaySlideIn = 0f;
						waitPlateWidgetAnimTime = platewidgetInitParam.delaySlideIn + 0.25f;
						platewidgetInitParam.slideIn = true;
					} else {
						platewidgetInitParam.slideIn = false;
					}

					platewidget.Setup( platewidgetInitParam, false );
					widget.SetActive( true );

					// ボタンのファンクション割り当て
					if( ChallengeUtil.IsTrainingTypeRest( platewidgetInitParam.trainingOption.trainingType ) ) {
						Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>( platewidget.buttonTopObj, OnPressRest, i );
					} else {
						if( taping ) {
							// テーピングしているときは、押せないようにする
						} else {
							Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>( platewidget.buttonTopObj, OnPressTraining, i );
						}
					}

				} else {
					// 選択できる練習がなかったら
					widget.SetActive( false );
				}
			}
			// Reset after use so that a later load of this screen does not repeat the slide-in.
			Torravan.SingletonMono<ChallengeProxy>.instance.ChallengeChangeTraining = ChallengeProxy.ChangeTraining.None;

			mainMode = Mode.Normal;
		}

		// Hides the spinner only if InitScene showed it.
		if( bSpinner ) {
			bSpinner = false;
			Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp( false );
		}
		mode = Mode.Wait;
	}

	// チュートリアルが可能な状態かどうかを返す
	bool IsTutorial()
	{
		// Compares the steps as integers, so the check relies on the enum's numeric order. It is
		// true for any step from CHALLENGE_CHALLENGE_TRAINING_SELECT_START to
		// CHALLENGE_CHALLENGE_TRAINING_SELECT_5, both included.
		return (
			(int)( TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_START ) <= (int)Torravan.SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep &&
			(int)( Torravan.SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep ) <= (int)( TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_5 )
		);
	}

	// チュートリアルのカウントをシーン演出のタイミングに合わせて増やす
	void LoadTutorial()
	{
		// Continues only inside the select-tutorial range or at
		// CHALLENGE_CHALLENGE_TRAINING_RESULT_1; any other step returns here.
		if(
			!IsTutorial() &&
			Torravan.SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep != TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_RESULT_1
		) {
			return;
		}
		Torravan.SingletonMono<TutorialProxy>.instance.InitChallengeNaviCount();
		Torravan.SingletonMono<TutorialProxy>.instance.IncrementChallengeNaviCount();
		bool isSelectStart = ( Torravan.SingletonMono<TutorialProxy>.instance.CurrentMatchLeagueStep == TutorialProxy.TUTORIAL_STEP_MATCH_LEAGUE.CHALLENGE_CHALLENGE_TRAINING_SELECT_START_REQUESTED );
		// This reads repo.trainingMenu[0], so it needs a non-empty training menu. A rest first
		// option points the tutorial at tutorialSelectPlate2 instead of tutorialSelectPlate1.
		bool bRest = ChallengeUtil.IsTrainingTypeRest( repo.trainingMenu[0].trainingType );

		// UIWidget の指定
		UIWidget tempWidget         = ( !bRest ? topParam.tutorialSelectPlate1 : topParam.tutorialSelectPlate2 );
		// Box area 1 is used only at the SELECT_START_REQUESTED step; every other step uses box
		// area 2.
		UIWidget tempBoxAreaWidget = ( isSelectStart ? topParam.tutorialBoxArea1 : topParam.tutorialBoxArea2 );

		Torravan.SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorial( tempWidget, null, tempBoxAreaWidget );

	}

	/// <summary>
	/// Maps ChallengeChangeTraining Index0, Index1 and Index2 to 0, 1 and 2. Every other value,
	/// including None and All, gives -1.
	/// </summary>
	int GetChallengeChangeTrainigIndex() {
		switch( Torravan.SingletonMono<ChallengeProxy>.instance.ChallengeChangeTraining ) {
		case ChallengeProxy.ChangeTraining.Index0:
			return 0;
		case ChallengeProxy.ChangeTraining.Index1:
			return 1;
		case ChallengeProxy.ChangeTraining.Index2:
			return 2;
		}
		return -1;
	}
	/// <summary>
	/// Inverse of the mapping above. Indexes outside 0..2 leave ChallengeChangeTraining unchanged.
	/// </summary>
	void SetChallengeChangeTrainingIndex( int index ) {
		switch( index ) {
		case 0:
			Torravan.SingletonMono<ChallengeProxy>.instance.ChallengeChangeTraining = ChallengeProxy.ChangeTraining.Index0;
			break;
		case 1:
			Torravan.SingletonMono<ChallengeProxy>.instance.ChallengeChangeTraining = ChallengeProxy.ChangeTraining.Index1;
			break;
		case 2:
			Torravan.SingletonMono<ChallengeProxy>.instance.ChallengeChangeTraining = ChallengeProxy.ChangeTraining.Index2;
			break;
		}
	}

	/// <summary>
	/// True only when ChallengeChangeTraining names exactly this plate index. All and None both
	/// give false here; InitVisual handles All separately.
	/// </summary>
	bool IsChallengeChangeTraining( int index ) {
		switch( Torravan.SingletonMono<ChallengeProxy>.instance.ChallengeChangeTraining ) {
		case ChallengeProxy.ChangeTraining.Index0:
			if( index == 0 ) {
				return true;
			}
			break;
		case ChallengeProxy.ChangeTraining.Index1:
			if( index == 1 ) {
				return true;
			}
			break;
		case ChallengeProxy.ChangeTraining.Index2:
			if( index == 2 ) {
				return true;
			}
			break;
		}
		return false;
	}

	bool IsMatchOfTurn( int turnNo ) {
		return ChallengeUtil.IsMatchOfTurn( repo, turnNo );
	}

	/// <summary>
	/// Shows one road tile for a day and styles its label, colour, flag and cone. It returns true
	/// only when the tile went from hidden to shown; days out of range are hidden and give false,
	/// and an already-active tile gives false without being restyled.
	/// </summary>
	bool SetLoad( GameObject go, int day, bool forAddedDay = false ) {
		// ROAD_ADD
		if( day < 1 ) {
			go.SetActive( false );
			return false;
		}
		// Days before day 1 or after totalTurns are hidden. For example, with 12 total turns, day
		// 13 disappears.
		if( day > repo.turnSchedule.totalTurns ) {
			go.SetActive( false );
			return false;
		}

		// This early return lets ResetupTurnSchedule collect only the tiles that a schedule change
		// newly revealed.
		if( go.activeSelf ) {
			return false;
		}

		bool	dayAdded = false;
		// Days past the story's base trainingTurns count as added days and get the add colours.
		// With trainingTurns 10, day 11 is an added day.
		if( day > nowStory.trainingTurns ) {
			dayAdded = true;
		}

		go.SetActive( true );

		UISprite uiSprite = go.GetComponent<UISprite>();

		Transform textTransform = go.transform.FindChild( "Text" );
		if( textTransform != null ) {
			UILabel uiLabel = textTransform.GetComponent<UILabel>();
			if( uiLabel != null ) {
				uiLabel.text = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.TrainingSelect.TurnValue", day.ToString() );
				if( dayAdded ) {
					uiLabel.color = roadTextAddCol;
				}
			}
		}

		GameObject flagObj = null;
		Transform flagTransform = go.transform.FindChild( "Flag" );
		if( flagTransform != null ) {
			flagObj = flagTransform.gameObject;
		}
		GameObject coneObj = null;
		Transform coneTransform = go.transform.FindChild( "Cone" );
		if( coneTransform != null ) {
			coneObj = coneTransform.gameObject;
		}

		// Match days get the red colour and the flag. Non-match days hide the flag, show the cone,
		// and use the add colour instead of white when the day is an added one.
		if( IsMatchOfTurn( day )) {
			if( uiSprite != null ) {
				uiSprite.color = roadMatchCol;
			}
			if( flagObj != null ) {
				flagObj.SetActive( true );
			}
		} else {
			if( uiSprite != null ) {
				uiSprite.color = roadTrainingCol;
				if( dayAdded ) {
					uiSprite.color = roadAddCol;
				}
			}
			if( flagObj != null ) {
				flagObj.SetActive( false );
			}
			if( coneObj != null ) {
				coneObj.SetActive( true );
			}
		}
		// Newly revealed tiles start transparent so that UpdateDayAddRoad can fade them in.
		if( forAddedDay ) {
			uiSprite.alpha = 0f;
		}
		return true;
	}

	/// <summary>
	/// On the first call it builds the whole header area: road, today label, road slide, day info,
	/// gauge and special buttons. Later calls only set the gauge's power, which the stamina
	/// animation does each frame.
	/// </summary>
	void UpdateStatus( bool isFirst, int power ) {
		if( isFirst ) {
			Torravan.DebugUtils.Log( "===== CHALLENGE SELECT KADAI : " + Torravan.SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList[0].playerKadai.kadaiId + " =====", Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "===== CHALLENGE SELECT PlayerInvId : " + Torravan.SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList[0].playerKadai.player.inventoryId + " =====", Torravan.DebugUtils.Hockey.SEND_NEVER );

			// ステージの初期化
			Transform topTransform = topParam.ScheduleObj.transform;

			// インフォメーション
			Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>( topTransform.FindChild( "IButton" ).gameObject, OnPressSpecialInfoButton );

			// ロード
			int nextMatchDay = repo.turnSchedule.currentTurn;

			// The window starts two turns before the current one. With currentTurn 5 the ten tiles
			// show turns 3 to 12; with currentTurn 1 the first two tiles stay hidden and the rest
			// show turns 1 to 8.
			int turn = nextMatchDay - 2;	// 今日の前から
			GameObject[] roadObjs = topParam.roadObjs;
			for( int i = 0; i < DISP_DAY; i++, turn++ ) {
				roadObjs[i].SetActive( false );
				if( turn <= 0 ) {
					continue;
				}
				SetLoad( roadObjs[i], turn );
			}

			// TODAY
			topParam.animCtrlToday.uiLabel.text = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.TrainingSelect.TodayTitle", nextMatchDay.ToString() );

			// ロード位置の設定
			if( nextMatchDay == 1 ) {
				topParam.roadTopObj.transform.localPosition = new Vector3( 0, topParam.roadTopObj.transform.localPosition.y, topParam.roadTopObj.transform.localPosition.z );
				roadAnimMode = RoadAnimMode.Today;
			} else {

				// ロードアニメ開始
				roadAnimRate = 0f;

				roadAnimStartPos = new Vector3( topParam.roadOneWidth, topParam.roadTopObj.transform.localPosition.y, topParam.roadTopObj.transform.localPosition.z );
				roadAnimEndPos = new Vector3( 0, topParam.roadTopObj.transform.localPosition.y, topParam.roadTopObj.transform.localPosition.z );
				roadAnimMode = RoadAnimMode.Move;

				roadAnimDeltaPos = roadAnimEndPos - roadAnimStartPos;

				topParam.roadTopObj.transform.localPosition = roadAnimStartPos;
			}

			// インフォメーション
			SetupDaySpecialInfo();

			// ヘッダーゲージ
			headerGauge = topParam.headerGauge;
			ChallengeProxy.ChallengeKadai kadai = Torravan.SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList[0];

			ChallengeHeaderGauge.InitParam headerGaugeInitParam = new ChallengeHeaderGauge.InitParam();
			headerGaugeInitParam.accidentRatio = repo.accidentRatio;
			headerGaugeInitParam.nowPower = repo.currentPower;
			headerGaugeInitParam.maxPower = Torravan.SingletonMono<KadaiProxy>.instance.GetChallengeFullPower();
			headerGaugeInitParam.ballNum = repo.balls;
			headerGaugeInitParam.ticketNum = repo.tickets;

			headerGaugeInitParam.player = kadai.playerKadai.player;
			headerGaugeInitParam.limitXp = kadai.playerKadai.configKadaiItemRarity.xpToActivate;
			headerGaugeInitParam.xp = ChallengeProxy.GetKadaiXpWithPsuedo( kadai.playerKadai );
			headerGaugeInitParam.playerKadai = kadai.playerKadai;

			headerGauge.Setup( headerGaugeInitParam );

			// インフォメーション
			specialButtonObjs = new GameObject[3];
			challengeSpecialButtonList = new ChallengeSpecialButton[3];
			// This list lives on ChallengeProxy, so it survives reloads of this scene. Each
			// button's Setup receives the status stored by the previous load, and the current
			// status is then stored for the next one.
			if( Torravan.SingletonMono<ChallengeProxy>.instance.prevSpecialButtonBoostActiveTypeList == null ) {
				Torravan.SingletonMono<ChallengeProxy>.instance.prevSpecialButtonBoostActiveTypeList = new BoostActiveType[specialButtonObjs.Length];
			}

			Transform specialTransform = topParam.SP_BtnObj.transform;
			for( int i = 0; i < specialButtonObjs.Length; i++ ) {
				specialButtonObjs[i] = specialTransform.FindChild( "ChallengeSpecialButton" + ( i + 1 ) ).gameObject;
			}

			// With no special pattern every button is hidden and recorded as IconOff, so the next
			// load compares against IconOff.
			if( string.IsNullOrEmpty( nowStory.specialPatternCSV ) ) {
				for( int i = 0; i < specialButtonObjs.Length; i++ ) {
					specialButtonObjs[i].SetActive( false );
					Torravan.SingletonMono<ChallengeProxy>.instance.prevSpecialButtonBoostActiveTypeList[i] = BoostActiveType.IconOff;
				}
			} else {
				List<int> specialTbl = ChallengeUtil.CsvToInt( nowStory.specialPatternCSV );
				if( specialTbl != null ) {
					for( int i = 0; i < specialButtonObjs.Length; i++ ) {
						if( i < specialTbl.Count ) {
							specialButtonObjs[i].SetActive( true );

							challengeSpecialButtonList[i] = specialButtonObjs[i].GetComponent<ChallengeSpecialButton>();

							Torravan.SimpleButtonUtility.GetOrCreate<Torravan.SimpleSpriteButton>( challengeSpecialButtonList[i].buttonTopObj, OnPressSpecial, challengeSpecialButtonList[i] );

							ChallengeSpecialButton.InitParam specialInitParam = new ChallengeSpecialButton.InitParam();

							specialInitParam.info = Torravan.SingletonMono<ChallengeProxy>.instance.GetChallengeSpecialInfo( specialTbl[i] );
							// The boost is assigned only when the report has a status at this
							// index. Otherwise it keeps its InitParam default.
							if( repo.challengeSpecialStatuses != null && i < repo.challengeSpecialStatuses.Count ) {
								specialInitParam.boost = repo.challengeSpecialStatuses[i];
							}
							specialInitParam.prevStatus = Torravan.SingletonMono<ChallengeProxy>.instance.prevSpecialButtonBoostActiveTypeList[i];
							challengeSpecialButtonList[i].Setup( specialInitParam );

							Torravan.SingletonMono<ChallengeProxy>.instance.prevSpecialButtonBoostActiveTypeList[i] = specialInitParam.boost.status;
						} else {
							specialButtonObjs[i].SetActive( false );
							Torravan.SingletonMono<ChallengeProxy>.instance.prevSpecialButtonBoostActiveTypeList[i] = BoostActiveType.IconOff;
						}
					}
				}
			}

		} else {
			headerGauge.SetPower( power );
		}
	}

	/// <summary>
	/// Writes the schedule title. For example, with totalTurns 12 and trainingTurns 10, restTurns
	/// is 2 and the TurnMaxValue2 text gets "10" and "2". With no extra turns, TurnMaxValue gets
	/// the total alone.
	/// </summary>
	void SetupDaySpecialInfo() {
		// ステージの初期化
		Transform topTransform = topParam.ScheduleObj.transform;

		// インフォメーション
		int restTurns = repo.turnSchedule.totalTurns - nowStory.trainingTurns;
		if( restTurns > 0 ) {
			topTransform.FindChild( "BaseTitle" ).GetComponent<UILabel>().text = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.TrainingSelect.TurnMaxValue2", nowStory.trainingTurns.ToString(), restTurns.ToString() );
		} else {
			topTransform.FindChild( "BaseTitle" ).GetComponent<UILabel>().text = Torravan.SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.TrainingSelect.TurnMaxValue", repo.turnSchedule.totalTurns.ToString());
		}
	}

	/// <summary>
	/// Has no animation and returns true, so WaitSpecialIconDay goes on in the same frame it is
	/// entered.
	/// </summary>
	bool UpdateDaySpecialInfo() {
		return true;
	}

	/// <summary>
	/// Records where the Rest special animation starts: the current power, how far it is from full
	/// power, and the accident ratio it will fall from.
	/// </summary>
	void SetupRestSpecialInfo() {
		startRestSpacialPower = repo.currentPower;
		deltaRestSpacialPower = Torravan.SingletonMono<KadaiProxy>.instance.GetChallengeFullPower() - startRestSpacialPower;
		startRestSpecialAccidentRatio = repo.accidentRatio;
		rateRestSpacialPower = 0f;
	}

	/// <summary>
	/// Advances the Rest special animation over about one second. Power rises toward full and the
	/// accident ratio falls toward 0. It returns true on the frame it snaps both to their final
	/// values.
	/// </summary>
	bool UpdateRestSpecialInfo() {
		float delta = Time.deltaTime;
		if( delta > LIMIT_DELTA ) {
			delta = LIMIT_DELTA;
		}
		rateRestSpacialPower += delta * SPECIALICON_REST_SPEED;
		// アニメ、終了判定
		if( rateRestSpacialPower >= 1f ) {
			rateRestSpacialPower = 1f;

			// パワーをマックスに
			headerGauge.SetPower( Torravan.SingletonMono<KadaiProxy>.instance.GetChallengeFullPower() );
			// 事故注意を０に
			headerGauge.SetAccident( 0 );

			return true;
		}

		// パワーゲージを徐々に増やす
		int nowPower = startRestSpacialPower + (int)(deltaRestSpacialPower * rateRestSpacialPower);
		headerGauge.SetPower( nowPower );

		// 事故注意を徐々に減らす
		int nowRestSpecialAccidentRatio = (int)( startRestSpecialAccidentRatio * (1f - rateRestSpacialPower ));
		headerGauge.SetAccident( nowRestSpecialAccidentRatio );

		return false;
	}

	/// <summary>
	/// Steps every flying icon one frame and returns true once all have ended. A null or empty list
	/// counts as already finished, so a match turn with no free slot goes straight on.
	/// </summary>
	bool UpdateMoveSpecialInfo() {
		if( moveSpecialIconList == null ) {
			return true;
		}
		if( moveSpecialIconList.Count <= 0 ) {
			return true;
		}

		// 終了判定用カウンタ
		int	 endCnt = 0;

		float	delta = Time.deltaTime;
		if( delta > LIMIT_DELTA ) {
			delta = LIMIT_DELTA;
		}

		for( int i = 0; i < moveSpecialIconList.Count; i++ ) {
			MoveSpecialIconInfo	info = moveSpecialIconList[i];
			switch( info.mode ) {
			case MoveSpecialIconMode.Wait:

				info.delay -= delta;
				// A delay of 0 still costs one frame here. On that frame the icon is placed at its
				// start position and scale.
				if( info.delay <= 0f ) {
					info.delay = 0f;

					info.mode = MoveSpecialIconMode.Move;
					info.obj.transform.localPosition = info.srcPos;
					info.obj.transform.localScale = info.srcScl;
				}
				break;

			case MoveSpecialIconMode.Move:

				// アニメ用カウンタを増やす
				info.rate += delta * specialIconSpeed;
				// On arrival the icon is snapped exactly to its target, because the easing value
				// at rate 1 is about 0.999 and never quite reaches it.
				if( info.rate > 1f ) {
					info.rate = 1f;

					info.mode = MoveSpecialIconMode.End;
					info.obj.transform.localPosition = info.dstPos;
					info.obj.transform.localScale = info.dstScl;

					// plateIndex -1 means the match display: that slot is activated and gets its
					// own copy of the icon, at scale (1, 1, 0). Otherwise the plate widget
					// receives the flying object itself through SetSpecialIcon.
					if( info.plateIndex < 0 ) {
						// 試合表示への登録
						topParam.specialIconMatchDispObjs[info.iconIndex].SetActive( true );
						GameObject	objMoving = NGUITools.AddChild( topParam.specialIconMatchDispObjs[info.iconIndex], info.obj );
						objMoving.transform.localScale = new Vector3( 1f, 1f, 0f );
					} else {
						// プレートＷＧへの登録
						trainingPlatewidgetTbl[info.plateIndex].SetSpecialIcon( info.iconIndex, info.obj );
					}
					// The flying object is hidden after handing over. AllDeleteMoveSpecial
					// destroys it when every icon has ended.
					info.obj.SetActive( false );
					break;
				}

				// Position and scale follow the same eased curve. At rate 0.5 an icon has covered
				// about 97% of its path.
				float	rateX = easeOutExpo( 0, 1f, info.rate );
				info.obj.transform.localPosition = info.srcPos + info.deltaPos * rateX;
				info.obj.transform.localScale = info.srcScl + info.deltaScl * rateX;
				break;

			case MoveSpecialIconMode.End:
				endCnt++;
				break;
			}

		}

		// 終了チェック
		if( endCnt == moveSpecialIconList.Count ) {
			AllDeleteMoveSpecial();
			return true;
		}

		return false;
	}

	/// <summary>
	/// Destroys every flying icon object and resets the list to null, so later checks treat the
	/// flight as finished.
	/// </summary>
	void AllDeleteMoveSpecial() {
		if( moveSpecialIconList == null ) {
			return;
		}
		if( moveSpecialIconList.Count <= 0 ) {
			return;
		}
		for( int i = 0; i < moveSpecialIconList.Count; i++ ) {
			Destroy( moveSpecialIconList[i].obj );
		}
		moveSpecialIconList = null;
	}

	/// <summary>
	/// Ignored while a special request is pending, and for buttons whose reaction is None.
	/// Otherwise it blocks input, marks the button used and leaves the request itself to the next
	/// UpdateScene frame.
	/// </summary>
	void OnPressSpecial( object param ) {
		if( bSpecialRquest ) {
			return;
		}
		selectedSpecialButton = (ChallengeSpecialButton)param;
		iconReaction = ChallengeProxy.GetSpecialIconReaction( selectedSpecialButton.initParam.info );
		if( iconReaction == ChallengeProxy.SpecialIconReaction.None ) {
			return;
		}

		// 通信開始
		bSpecialRquest = true;
		Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.On();

		// ボタンの点灯を解除
		selectedSpecialButton.UseSpecial();

		// 通信開始ウェイト
		mode = Mode.WaitSpecialRequest;
	}

	/// <summary>
	/// Sends the pressed button's condition id as the only activated special, after installing this
	/// request's callbacks. The completion callback checks for the challenge_status command.
	/// </summary>
	void RequestSpecailButton() {

		ChallengeStatusInDto inDto = new ChallengeStatusInDto();
		inDto.activatedSpecials = new List<int>();
		inDto.activatedSpecials.Add( selectedSpecialButton.initParam.boost.conditionId );

		bSpecialCompleted = false;
		Torravan.SingletonMono<ChallengeProxy>.instance.SetFailedCallback( FailedCallbackForSpecial );
		Torravan.SingletonMono<ChallengeProxy>.instance.SetCompleteCallback( RequestCompletedForSpecial );

		Torravan.SingletonMono<ChallengeProxy>.instance.RequestChallengeSpecial( inDto );

		// 完了待ち設定
		mode = Mode.WaitSpecialRequestCompleted;
	}

	/// <summary>
	/// Builds a one-entry flight from the pressed button to the first free match icon slot. When
	/// every slot is already shown, the list stays empty and the flight finishes at once.
	/// </summary>
	void SetupMatchMoveSpecialIcon( ChallengeSpecialButton button ) {
		moveSpecialIconList = new List<MoveSpecialIconInfo>();
		MoveSpecialIconInfo	info = new MoveSpecialIconInfo();
		int iconIndex = GetFreeSpeicalIconInMatch();
		if( iconIndex < 0 ) {
			return;
		}

		GameObject targetObj = topParam.specialIconMatchMoveObjs[iconIndex];
		GameObject iconObj = NGUITools.AddChild( button.IconTopObj, button.IconWidgetObj );
		// Unity keeps the world position when the parent changes. srcPos, read after the
		// reparenting, is therefore in topObj's local space.
		iconObj.transform.parent = topParam.topObj.transform;

		info.mode = MoveSpecialIconMode.Wait;
		info.delay = 0f;
		info.obj = iconObj;
		info.targetObj = targetObj;
		info.plateIndex = -1;
		info.iconIndex = iconIndex;
		info.srcPos = iconObj.transform.localPosition;
		info.dstPos = targetObj.transform.localPosition;
		info.deltaPos = info.dstPos - info.srcPos;
		info.srcScl = iconObj.transform.localScale;
		info.dstScl = targetObj.transform.localScale;
		info.deltaScl = info.dstScl - info.srcScl;
		info.rate = 0f;

		moveSpecialIconList.Add( info );
	}

	/// <summary>
	/// Returns the first match icon slot that is not active, or -1 when all are shown.
	/// </summary>
	int GetFreeSpeicalIconInMatch() {
		for( int i = 0; i < topParam.specialIconMatchDispObjs.Length; i++ ) {
			if( !topParam.specialIconMatchDispObjs[i].activeSelf ) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Builds one flight per plate that reports a free icon index, aimed at that plate's icon
	/// object. Delays grow by 0.1 s only for plates that got a flight, so with three plates they
	/// start at 0, 0.1 and 0.2 s.
	/// </summary>
	void SetupMoveSpecialIcon( ChallengeSpecialButton button ) {

		moveSpecialIconList = new List<MoveSpecialIconInfo>();
		float	delay = 0f;
		float	delayInterval = SPECIALICON_MOVE_DELAY;

		for( int i = 0; i < trainingPlatewidgetTbl.Length; i++ ) {
			MoveSpecialIconInfo	info = new MoveSpecialIconInfo();
			int iconIndex = trainingPlatewidgetTbl[i].GetSpecialIconIndex();
			if( iconIndex < 0 ) {
				continue;
			}

			GameObject targetObj = null;
			// Each plate has its own target array in topParam. An index outside 0..2, or a null
			// target, skips the plate.
			switch( i ) {
			case 0:
				targetObj = topParam.specialIcon1Objs[iconIndex];
				break;
			case 1:
				targetObj = topParam.specialIcon2Objs[iconIndex];
				break;
			case 2:
				targetObj = topParam.specialIcon3Objs[iconIndex];
				break;
			}
			if( targetObj == null ) {
				continue;
			}

			GameObject iconObj = NGUITools.AddChild( button.IconTopObj, button.IconWidgetObj );
			iconObj.transform.parent = topParam.topObj.transform;

			info.mode = MoveSpecialIconMode.Wait;
			info.delay = delay;
			info.obj = iconObj;
			info.targetObj = targetObj;
			info.plateIndex = i;
			info.iconIndex = iconIndex;
			info.srcPos = iconObj.transform.localPosition;
			info.dstPos = targetObj.transform.localPosition;
			info.deltaPos = info.dstPos - info.srcPos;
			info.srcScl = iconObj.transform.localScale;
			info.dstScl = targetObj.transform.localScale;
			info.deltaScl = info.dstScl - info.srcScl;
			info.rate = 0f;

			moveSpecialIconList.Add( info );

			delay += delayInterval;
		}
	}

	/// <summary>
	/// Exponential ease-out from start to end: end' * (1 - 2^(-10 * value)) + start, where end' =
	/// end - start. With start 0 and end 1, a value of 0.5 gives 0.96875 and a value of 1 gives
	/// about 0.99902.
	/// </summary>
	float easeOutExpo(float start, float end, float value) {
		end -= start;
		return end * ( -Mathf.Pow( 2, -10 * value ) + 1) + start;
	}

	/// <summary>
	/// Called each frame from Intro2. It slides the road with the eased curve, snaps it to x = 0 at
	/// the end, starts the today animation once, and then rests in End.
	/// </summary>
	void UpdateRoadAnim() {
		switch( roadAnimMode ) {
		case RoadAnimMode.None:
			break;

		case RoadAnimMode.Move:
			float delta = Time.deltaTime;
			if( delta > LIMIT_DELTA ) {
				delta = LIMIT_DELTA;
			}
			// カウンタを増やす
			roadAnimRate += delta * roadAnimSpeed;
			// The rate passes 1 after about 0.5 s. The position is then set exactly to the end,
			// because the eased value alone stops just short of it.
			if( roadAnimRate > 1f ) {
				roadAnimRate = 1f;

				roadAnimMode = RoadAnimMode.Today;
				topParam.roadTopObj.transform.localPosition = roadAnimEndPos;
				break;
			}

			float rateX = easeOutExpo( 0, 1f, roadAnimRate );
			topParam.roadTopObj.transform.localPosition = roadAnimStartPos + roadAnimDeltaPos * rateX;

			break;

		case RoadAnimMode.Today:
			topParam.animCtrlToday.Play();
			roadAnimMode = RoadAnimMode.End;
			break;

		case RoadAnimMode.End:
			break;
		}
	}

	// Update
	protected override bool UpdateScene() {
		switch( mode ) {
		case Mode.None:
			break;

		case Mode.Wait:
			// After the fade-in, every created special button gets SetNowShow before the intro
			// continues.
			if( bFadeInEnd ) {
				if( challengeSpecialButtonList != null ) {
					for( int i = 0; i < challengeSpecialButtonList.Length; i++ ) {
						if( challengeSpecialButtonList[i] != null ) {
							challengeSpecialButtonList[i].SetNowShow();
						}
					}
				}
				mode = Mode.Intro1;
			}
			break;
		// Waits for the plate slide-ins, with the frame time capped at 1/30 s.
		case Mode.Intro1:
			float delta = Time.deltaTime;
			if( delta > LIMIT_DELTA ) {
				delta = LIMIT_DELTA;
			}
			waitPlateWidgetAnimTime -= delta;
			if( waitPlateWidgetAnimTime <= 0 ) {
				mode = Mode.Intro2;
			}
			break;
		// Input stays blocked until the road and today animations have finished.
		case Mode.Intro2:
			UpdateRoadAnim();
			if( roadAnimMode == RoadAnimMode.End ) {
				Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.Off();
				mode = mainMode;
			}

			break;
		case Mode.MatchSelect:
			break;

		case Mode.Normal:
			break;

		// The gauge drops from preStamina by |staminaDelta| over one second. With power 80 and a
		// cost of 20 it shows 80, then 70 at half time, then 60. This counter advances by
		// Time.deltaTime with no cap.
		case Mode.StaminaAnimation:
			// カウンタを増やす
			staminaRate += Time.deltaTime * STAMINA_ANIME_SPEED;
			if( staminaRate >= 1f ) {
				// 終了
				mode = Mode.WaitKadaiTraining;
				staminaRate = 1f;
				// onTraining is normally still true here, so the mask stays on until the training
				// response arrives. A failed request clears onTraining, and then the mask is
				// removed here.
				if( !onTraining ) {
					Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.Off();
				}
			}
			// ゲージ更新
			float power = ( preStamina + staminaDelta * staminaRate );
			UpdateStatus( false, (int)power );
			break;

		// Moves to the training scene once the kadai_training response has been processed.
		case Mode.WaitKadaiTraining:
			if( bCompletedForKadaiTraining ) {
				Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.Off();
				mode = Mode.End;
				isFinish = true;
				onTraining = false;
				nextSceneName = Torravan.SceneManager.SceneName.ChallengeTraining;
			}
			break;

		// Changes to the rest scene only when the rest response has arrived and the chosen plate
		// has finished sliding out.
		case Mode.WaitRestCompleted:
			if( bRestCompleted ) {
				bool bSlideEnd = true;
				if( !trainingPlatewidgetTbl[selectedTrainingIndex].IsSlideEnd() ) {
					bSlideEnd = false;
				}
				if( bSlideEnd ) {
					Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.Off();
					mode = Mode.End;
					isFinish = true;
					nextSceneName = Torravan.SceneManager.SceneName.ChallengeRest;
				}
			}

			break;

		// After a successful shuffle, marks every plate to slide in on the next load. It then
		// slides all three plates out, with the stagger plus SHUFFLE_DELAY.
		case Mode.WaitShuffle:
			if( bShuffleCompleted ) {
				Torravan.SingletonMono<ChallengeProxy>.instance.ChallengeChangeTraining = ChallengeProxy.ChangeTraining.All;
				for( int i = 0; i < TRAINING_NUM; i++ ) {
					trainingPlatewidgetTbl[i].SlideOut( DELAY_SLIDE_OUT * i + SHUFFLE_DELAY );
				}
				mode = Mode.WaitShuffleSlide;
			}
			break;

		// Ends the scene once every plate reports its slide ended. The next scene is the training
		// finish scene if the next turn is the last, and otherwise this scene again.
		case Mode.WaitShuffleSlide: {
				bool bSlideEnd = true;
				for( int i = 0; i < TRAINING_NUM; i++ ) {
					if( !trainingPlatewidgetTbl[i].IsSlideEnd() ) {
						bSlideEnd = false;
						break;
					}
				}
				if( bSlideEnd ) {
					Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.Off();
					bShuffleRquest = false;
					mode = Mode.End;
					isFinish = true;
					if( ChallengeUtil.IsNextLastTurn( repo ) ) {
						nextSceneName = Torravan.SceneManager.SceneName.ChallengeTrainingFinish;
					} else {
						nextSceneName = Torravan.SceneManager.SceneName.ChallengeTrainingSelect;
					}
				}
				break;
			}

		// Sends the special request one frame after the press.
		case Mode.WaitSpecialRequest:
			// リクエスト
			RequestSpecailButton();

			// リクエスト待ち
			mode = Mode.WaitSpecialRequestCompleted;
			break;

		// After the special response, the reaction chooses the animation. Training flies icons (to
		// the match slots on a match turn, to the plates otherwise), Rest fills the gauge, and Day
		// refreshes the schedule.
		case Mode.WaitSpecialRequestCompleted:
			if( bSpecialCompleted ) {
				bSpecialRquest = false;

				switch( iconReaction ) {
				case ChallengeProxy.SpecialIconReaction.None:
					mode = Mode.Normal;
					break;

				case ChallengeProxy.SpecialIconReaction.Training:
					if( ChallengeUtil.IsNowTurnMatch( repo ) ) {
						SetupMatchMoveSpecialIcon( selectedSpecialButton );
					} else {
						SetupMoveSpecialIcon( selectedSpecialButton );
					}
					mode = Mode.WaitSpecialIconMove;
					break;

				case ChallengeProxy.SpecialIconReaction.Rest:
					// インフォメーション
					SetupRestSpecialInfo();
					mode = Mode.WaitSpecialIconRest;
					break;

				case ChallengeProxy.SpecialIconReaction.Day:
					// インフォメーション
					mode = Mode.WaitSpecialIconDay;
					break;
				}
			}
			break;

		// When the icons land, repo is replaced with the special response's report and the buttons
		// and header are rebuilt. Plates are rebuilt only on training turns, since match turns
		// have none.
		case Mode.WaitSpecialIconMove:
			if( UpdateMoveSpecialInfo() ) {
				// インフォメーション
				repo = Torravan.SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto.report;
				ResetupSpecialButtons();
				ResetupHeader();
				if( !ChallengeUtil.IsNowTurnMatch( repo ) ) {
					ResetupChallengeTrainingSelectPlateWidget();
				}

				// 通信終了
				Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.Off();
				mode = Mode.Normal;
			}
			break;

		// When the gauge animation ends, the new report replaces repo and the header is rebuilt to
		// match it.
		case Mode.WaitSpecialIconRest:
			if( UpdateRestSpecialInfo() ) {
				// インフォメーション
				repo = Torravan.SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto.report;
				ResetupSpecialButtons();
				ResetupHeader();

				// 通信終了
				Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.Off();
				mode = Mode.Normal;
			}
			break;

		// Refreshes the day title and buttons from the new report. If the schedule change revealed
		// new road tiles, they are faded in first; otherwise input is restored at once.
		case Mode.WaitSpecialIconDay:
			if( UpdateDaySpecialInfo() ) {
				repo = Torravan.SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto.report;
				// インフォメーション
				SetupDaySpecialInfo();
				ResetupSpecialButtons();
				if( ResetupTurnSchedule() ) {
					addRoadRate = 0.0f;
					mode = Mode.WaitSpecialIconDayAddRoad;
				} else {
					Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.Off();
					mode = Mode.Normal;
				}
			}
			break;

		// Input is restored only after the new tiles have fully faded in.
		case Mode.WaitSpecialIconDayAddRoad:
			if( UpdateDayAddRoad() ) {
				// 通信終了
				Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.Off();
				mode = Mode.Normal;
			}
			break;

		case Mode.End:
			break;
		}

		return isFinish;
	}

	/// <summary>
	/// Raises the alpha of every tile in addRoadList by delta * 5 per frame. At 60 fps that is
	/// about 0.083 per frame, so all tiles reach alpha 1 after 12 frames; it returns true on the
	/// frame they are set to 1.
	/// </summary>
	bool UpdateDayAddRoad() {
		bool bComp = false;
		float delta = Time.deltaTime;
		if( delta > LIMIT_DELTA ) {
			delta = LIMIT_DELTA;
		}
		// アニメ用カウンタを増やす
		addRoadRate += delta * addRoadSpeed;
		if( addRoadRate >= 1f ) {
			for( int i = 0; i < addRoadList.Count; i++ ) {
				UIWidget widget = addRoadList[i].GetComponent<UIWidget>();
				widget.alpha = 1f;
			}
			addRoadRate = 1f;
			bComp = true;
		} else {
			// アニメ用
			for( int i = 0; i < addRoadList.Count; i++ ) {
				UIWidget widget = addRoadList[i].GetComponent<UIWidget>();
				widget.alpha = addRoadRate;
			}
		}
		return bComp;
	}

	/// <summary>
	/// Walks the same ten-turn window as UpdateStatus against the updated report. Only tiles that
	/// SetLoad newly shows are collected, at alpha 0. It returns true when any tile was collected.
	/// </summary>
	bool ResetupTurnSchedule() {
		// ステージの初期化
		int nextMatchDay = repo.turnSchedule.currentTurn;

		int turn = nextMatchDay - 2;	// 今日の前から
		GameObject[] roadObjs = topParam.roadObjs;
		for( int i = 0; i < DISP_DAY; i++, turn++ ) {
			if( turn <= 0 ) {
				continue;
			}
			// ROAD_ADD
			if( SetLoad( roadObjs[i], turn, true ) ) {
				if( addRoadList == null ) {
					addRoadList = new List<GameObject>();
				}
				addRoadList.Add( roadObjs[i] );
			}
		}

		if( addRoadList != null && addRoadList.Count > 0 ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Rebuilds the header gauge from the current repo and the first selected challenge kadai, with
	/// the same values as the first UpdateStatus call, through Resetup.
	/// </summary>
	void ResetupHeader() {
		ChallengeProxy.ChallengeKadai kadai = Torravan.SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList[0];

		ChallengeHeaderGauge.InitParam headerGaugeInitParam = new ChallengeHeaderGauge.InitParam();
		headerGaugeInitParam.accidentRatio = repo.accidentRatio;
		headerGaugeInitParam.nowPower = repo.currentPower;
		headerGaugeInitParam.maxPower = Torravan.SingletonMono<KadaiProxy>.instance.GetChallengeFullPower();
		headerGaugeInitParam.ballNum = repo.balls;
		headerGaugeInitParam.ticketNum = repo.tickets;

		headerGaugeInitParam.player = kadai.playerKadai.player;
		headerGaugeInitParam.limitXp = kadai.playerKadai.configKadaiItemRarity.xpToActivate;
		headerGaugeInitParam.xp = ChallengeProxy.GetKadaiXpWithPsuedo( kadai.playerKadai );
		headerGaugeInitParam.playerKadai = kadai.playerKadai;

		headerGauge.Resetup( headerGaugeInitParam );
	}

	/// <summary>
	/// Re-runs each plate's Setup with the new report, the new FireNext specials and the new taping
	/// state, with no slide. Button handlers are left as InitVisual assigned them.
	/// </summary>
	void ResetupChallengeTrainingSelectPlateWidget() {

		// Special Icon
		List<int> matchSpecialIcon = new List<int>();

		// インフォメーション
		List<int> specialTbl = ChallengeUtil.CsvToInt( nowStory.specialPatternCSV );
		if( specialTbl != null ) {
			for( int i = 0; i < specialTbl.Count; i++ ) {
				if( repo.challengeSpecialStatuses != null && i < repo.challengeSpecialStatuses.Count ) {
					switch( repo.challengeSpecialStatuses[i].status ) {
					case BoostActiveType.IconOff:
					case BoostActiveType.Unused:
					case BoostActiveType.Used:
					case BoostActiveType.Fire:
					case BoostActiveType.Finished:
					default:
						break;
					case BoostActiveType.FireNext:
						matchSpecialIcon.Add( specialTbl[i] );
						break;
					}
				}
			}
		}

		// テーピング時は練習ボタンを押せないようにする
		bool taping = ( repo.kadaiSelectedForTraining.recoveryCount > 0 );

		// 1～3の値をループ
		for( int i = 0; i < TRAINING_NUM; i++ ) {
			if( i < repo.trainingMenu.Count ) {
				int trainingSettingsId = repo.trainingMenu[i].id;
				ChallengeTrainingSelectPlateWidget.InitParam platewidgetInitParam = new ChallengeTrainingSelectPlateWidget.InitParam();
				platewidgetInitParam.trainingOption = repo.trainingMenu[i];
				platewidgetInitParam.trainingSettings = Torravan.SingletonMono<ChallengeProxy>.instance.GetConfigTrainingSettings( trainingSettingsId );
				platewidgetInitParam.challengeSpecialStatuses = repo.challengeSpecialStatuses;
				platewidgetInitParam.bAccident = taping;
				platewidgetInitParam.recoveryCount = repo.kadaiSelectedForTraining.recoveryCount;

				platewidgetInitParam.level = repo.trainingMenu[i].trainingLevel;
				platewidgetInitParam.specialTbl = matchSpecialIcon;

				platewidgetInitParam.slideIn = false;
				trainingPlatewidgetTbl[i].Setup( platewidgetInitParam, true );
			}
		}
	}

	/// <summary>
	/// Updates only the active special buttons with their status at the same index in the report.
	/// Hidden buttons are skipped.
	/// </summary>
	void ResetupSpecialButtons() {
		for( int i = 0; i < specialButtonObjs.Length; i++ ) {
			if( !specialButtonObjs[i].activeSelf ) {
				continue;
			}
			ChallengeSpecialButton specialButton = specialButtonObjs[i].GetComponent<ChallengeSpecialButton>();

			if( repo.challengeSpecialStatuses != null && i < repo.challengeSpecialStatuses.Count ) {
				specialButton.SetBoostActive( repo.challengeSpecialStatuses[i] );
			}
		}
	}

	/// <summary>
	/// Lets Mode.Wait continue, and starts the tutorial guidance now that the scene is visible.
	/// </summary>
	protected override void FinishedFadeInScene() {
		bFadeInEnd = true;

		LoadTutorial();
	}

	/// <summary>
	/// The ChallengeRest, ChallengeTraining and ChallengeTrainingSelect destinations pass false as
	/// ChangeScene's second argument. Every other destination, such as Home, MatchSetting or Title,
	/// passes true.
	/// </summary>
	protected override void FinishScene() {
		bool notSetPrev = ( nextSceneName != Torravan.SceneManager.SceneName.ChallengeRest && nextSceneName != Torravan.SceneManager.SceneName.ChallengeTrainingSelect && nextSceneName != Torravan.SceneManager.SceneName.ChallengeTraining );
		Torravan.SingletonMono<Torravan.SceneManager>.instance.ChangeScene( nextSceneName, notSetPrev );
	}

	/// <summary>
	/// Handles both buttons of the quit dialog. Only the right button closes it, tears down the
	/// TrainingJuego manager and ends the scene toward Home; other buttons do nothing here.
	/// </summary>
	void OnClickQuitDialog( object param ) {
		DialogBase.ButtonPosition clickedButton = (DialogBase.ButtonPosition)param;

		switch( clickedButton ) {
		case DialogBase.ButtonPosition.Right:
			DialogBase.CurrentClose();
			if ( Torravan.SingletonMono<TrainingJuegoSceneManager>.instance != null )
			{
				TrainingJuegoSceneManager.Destroy();
			}
			isFinish = true;
			nextSceneName = Torravan.SceneManager.SceneName.Home;
			break;

		case DialogBase.ButtonPosition.Center:
		case DialogBase.ButtonPosition.Left:
		default:
			break;
		}

	}

	/// <summary>
	/// Quitting is refused once the scene is finishing or a training request is in progress;
	/// otherwise a yes/no dialog routes both answers to OnClickQuitDialog.
	/// </summary>
	void OnPressQuitButton( object param ) {
		if( isFinish || onTraining ) {
			Torravan.DebugUtils.Log( "CANCEL:OnPressQuitButton:isFinish=" + isFinish + " onTraining=" + onTraining, Torravan.DebugUtils.Hockey.SEND_NEVER );
			return;
		}

		// 確認ダイアログを表示
		DialogYesNo.InitParam quitConfirmDialog = DialogYesNo.InitParam.Create(
			DialogBase.InitParam.defaultSize,
			Torravan.SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.Training.Dialog.QuitTitle" ),		// タイトル
			Torravan.SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.Training.Dialog.QuitMessage" ),		// メッセージ
			OnClickQuitDialog,		// OKボタンのコールバック
			OnClickQuitDialog,		// Cancelボタンのコールバック
			null,
			null,
			"Normal"
			);
		DialogYesNo.Create( gameObject, quitConfirmDialog );

	}

	/// <summary>
	/// Blocks input and sends the shuffle request unless one is already pending. WaitShuffle then
	/// waits for the completion flag.
	/// </summary>
	void OnPressShuffleButton( object param ) {
		if( isFinish ) {
			return;
		}

		if( !bShuffleRquest ) {
			Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.On();
			bShuffleRquest = true;
			bShuffleCompleted = false;

			Torravan.SingletonMono<ChallengeProxy>.instance.SetFailedCallback( FailedCallbackForShuffle );
			Torravan.SingletonMono<ChallengeProxy>.instance.SetCompleteCallback( RequestCompletedForShuffle );

			Torravan.SingletonMono<ChallengeProxy>.instance.RequestShuffleChallenge();

			mode = Mode.WaitShuffle;

		}
	}

	/// <summary>
	/// Opens the special-info dialog for the story's special pattern. Its button only closes the
	/// dialog.
	/// </summary>
	void OnPressSpecialInfoButton( object param ) {
		ChallengeSpecialDialog.InitParam challengeSppecialInitParam = ChallengeSpecialDialog.InitParam.Create(
				Torravan.SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.TrainingSelect.Dialog.SpeicalTitle" ),		// タイトル
				nowStory.specialPatternCSV,
				OnClickDialogButton,			// コールバック
				"Normal"
				);

		ChallengeSpecialDialog.Create( gameObject, challengeSppecialInitParam );
	}

	/// <summary>
	/// Tears down the TrainingJuego manager and stores the first match turn's id, opponent, story
	/// and turn on MatchProxy as an exhibition match before moving to MatchSetting.
	/// </summary>
	void OnPressMatch( object param ) {
		if( isFinish ) {
			return;
		}

		if ( Torravan.SingletonMono<TrainingJuegoSceneManager>.instance != null )
		{
			TrainingJuegoSceneManager.Destroy();
		}
		Torravan.SingletonMono<MatchProxy>.instance.exhibitionMatchId = repo.matchTurns[0].id;			// exhibitionMatchIdを取得
		Torravan.SingletonMono<MatchProxy>.instance.exhibitionStoryId = nowStory.id;
		Torravan.SingletonMono<MatchProxy>.instance.exhibitionTurnNo = repo.turnSchedule.currentTurn;
		Torravan.SingletonMono<MatchProxy>.instance.exhibitionOpponent = repo.matchTurns[0].opponent;
		Torravan.SingletonMono<MatchProxy>.instance.matchType = MatchProxy.MatchTypes.Exhibition;
		nextSceneName = Torravan.SceneManager.SceneName.MatchSetting;
		isFinish = true;
	}

	/// <summary>
	/// Param is the plate index. At full power only a dialog is shown and no request is sent.
	/// Otherwise the plate slides out and the rest request is sent.
	/// </summary>
	void OnPressRest( object param ) {
		if( isFinish ) {
			return;
		}

		// 選んだ練習をセット
		selectedTrainingIndex = (int)param;
		FOX3api.TrainingOption option = repo.trainingMenu[selectedTrainingIndex];

		// パワー満タンチェック
		int maxPower = Torravan.SingletonMono<KadaiProxy>.instance.GetChallengeFullPower();
		// For example, with full power 100, a current power of 100 or more only brings up the
		// full-stamina dialog.
		if( repo.currentPower >= maxPower ) {
			// 体力が、満タン
			DialogOk.InitParam fullStaminaInitParam;
			fullStaminaInitParam = DialogOk.InitParam.Create(
				DialogBase.InitParam.defaultSize,
				Torravan.SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.TrainingSelect.Dialog.FullStaminaTitle" ),		// タイトル
				Torravan.SingletonMono<LocalizationProxy>.instance.GetKey( "Match.Challenge.TrainingSelect.Dialog.FullStaminaMessage" ),		// メッセージ
				OnClickDialogButton,			// コールバック
				null,
				"Normal"
				);
			DialogOk.Create( gameObject, fullStaminaInitParam );

		} else {
			trainingPlatewidgetTbl[selectedTrainingIndex].SlideOut();
			Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.On();

			FOX3api.RestChallengeInDto inDto = new FOX3api.RestChallengeInDto();
			inDto.storyId = nowStory.id;
			inDto.settingsId = option.id;

			Torravan.DebugUtils.Log( "SEND REST CHALLENGE", Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "storyId=" + inDto.storyId, Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "settingsId=" + inDto.settingsId, Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "trainingType=" + option.trainingType, Torravan.DebugUtils.Hockey.SEND_NEVER );

			bRestCompleted = false;

			// リクエスト
			Torravan.SingletonMono<ChallengeProxy>.instance.SetFailedCallback( FailedCallbackForRestChallenge );
			Torravan.SingletonMono<ChallengeProxy>.instance.SetCompleteCallback( RequestCompletedForRestChallenge );

			Torravan.SingletonMono<ChallengeProxy>.instance.RequestRestChallenge( inDto );

			// 完了待ち設定
			mode = Mode.WaitRestCompleted;
		}
	}

	/// <summary>
	/// Param is the plate index. It sets onTraining to refuse repeats, slides the plate out, and
	/// sends either the rest request or the kadai training request alongside the stamina animation.
	/// </summary>
	void OnPressTraining( object param ) {
		if( isFinish ) {
			return;
		}
		if( onTraining ) {
			return;
		}
		onTraining = true;

		// 選んだ練習をセット
		selectedTrainingIndex = (int)param;
		FOX3api.TrainingOption option = repo.trainingMenu[selectedTrainingIndex];

		// トレーニング中のボタンを塞ぐ
		if( IsTutorial() ) {
			Torravan.SingletonMono<TutorialHelper>.instance.HideAll();
		}
		trainingPlatewidgetTbl[selectedTrainingIndex].SlideOut();

		// A rest option reaching this handler goes to OnPressRest with the same index. There the
		// plate's SlideOut is called a second time.
		if( ChallengeUtil.IsTrainingTypeRest( option.trainingType )) {
			// 休憩
			OnPressRest( param );

		} else {
			// 練習
			Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.On();

			// 掛け合わせしたカダイID	ChallengeKadaiから
			FOX3api.KadaiTrainingInDto kadaiTrainingInDto = new FOX3api.KadaiTrainingInDto();
			// The kadai training request is built from the first selected challenge kadai, the
			// story and the current turn.
			kadaiTrainingInDto.selectedKadai = Torravan.SingletonMono<ChallengeProxy>.instance.MakeKadaiSelectedForTrainingFromChallengeKadai( Torravan.SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList[0] );
			kadaiTrainingInDto.storyId = nowStory.id;
			kadaiTrainingInDto.turn = repo.turnSchedule.currentTurn;
			kadaiTrainingInDto.settingsId = option.id;

			Torravan.DebugUtils.Log( "SEND KADAI TRAINING", Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "selectedKadai.kadaiSkillId=" + kadaiTrainingInDto.selectedKadai.kadaiSkillId, Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "selectedKadai.playerInvId=" + kadaiTrainingInDto.selectedKadai.playerInvId, Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "storyId=" + kadaiTrainingInDto.storyId, Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "settingsId=" + kadaiTrainingInDto.settingsId, Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "turn=" + kadaiTrainingInDto.turn, Torravan.DebugUtils.Hockey.SEND_NEVER );

			bCompletedForKadaiTraining = false;

			// ゲージアニメ開始
			StartStaminaAnimation( option.requiredPower );

			// リクエスト
			Torravan.SingletonMono<ChallengeProxy>.instance.SetFailedCallback( FailedCallbackForKadaiTraining );
			Torravan.SingletonMono<ChallengeProxy>.instance.SetCompleteCallback( RequestCompletedForKadaiTraining );

			Torravan.SingletonMono<ChallengeProxy>.instance.RequestKadaiTraining( kadaiTrainingInDto );
			// The chosen option is kept on ChallengeProxy, where other code can read it after the
			// scene changes.
			Torravan.SingletonMono<ChallengeProxy>.instance.selectedTrainingOption = option;
		}
	}

	/// <summary>
	/// Turns the mask on and sets the gauge to fall by the training's cost, but never below zero.
	/// With power 30 and a cost of 50, staminaDelta is -30 and the gauge ends at 0.
	/// </summary>
	void StartStaminaAnimation( float usePower ) {
		Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.On();

		staminaRate = 0f;
		if( usePower > repo.currentPower ) {
			staminaDelta = -repo.currentPower;
		} else {
			staminaDelta = -usePower;
		}
		preStamina = repo.currentPower;

		mode = Mode.StaminaAnimation;
	}

	/// <summary>
	/// Closes the error dialog and its spinner and ends the scene toward the Title scene.
	/// </summary>
	public void OnClickErrorDialogButton( System.Object param ) {
		Torravan.SingletonMono<CommMarkPanel>.instance.SetDisp( false );
		DialogBase.CurrentClose();
		isFinish = true;
		nextSceneName = Torravan.SceneManager.SceneName.Title;
	}

	/// <summary>
	/// Shared close handler for the info dialogs. Clearing onTraining re-enables training presses
	/// after the full-stamina dialog.
	/// </summary>
	public void OnClickDialogButton( System.Object param ) {
		DialogBase.CurrentClose();
		onTraining = false;
	}

	/// <summary>
	/// Takes repo from the proxy's status response. This is the arrival IsFinishInitScene waits
	/// for.
	/// </summary>
	public void RequestCompletedForChallengeStatus( HttpCommand command, System.Object result ) {
		if( command == HttpCommand.challenge_status ) {
			repo = Torravan.SingletonMono<ChallengeProxy>.instance.challengeStatusOutDto.report;
		}
	}


	/// <summary>
	/// Raises the flag WaitRestCompleted polls; other commands are ignored.
	/// </summary>
	public void RequestCompletedForRestChallenge( HttpCommand command, System.Object result ) {
		if( command == HttpCommand.rest_challenge ) {
			bRestCompleted = true;
		}
	 }

	/// <summary>
	/// Restores input and allows another training press after a failed rest or training request.
	/// </summary>
	public void FailedCallbackForRestChallenge( System.Object param ) {
		Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.Off();
		onTraining = false;
	 }

	public void FailedCallbackForKadaiTraining( System.Object param ) {
		Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.Off();
		onTraining = false;
	 }

	/// <summary>
	/// Raises the flag WaitShuffle polls, only for the shuffle command.
	/// </summary>
	public void RequestCompletedForShuffle( HttpCommand command, System.Object result ) {
		if( command == HttpCommand.challenge_shuffling ) {
			bShuffleCompleted = true;
		}
	}

	/// <summary>
	/// The special request is answered with the challenge_status command, so that command raises
	/// the special completion flag.
	/// </summary>
	public void RequestCompletedForSpecial( HttpCommand command, System.Object result ) {
		if( command == HttpCommand.challenge_status ) {
			bSpecialCompleted = true;
		}
	}

	/// <summary>
	/// Gives up the special request: input is restored, new presses are accepted again, and the
	/// scene returns to Normal without any animation.
	/// </summary>
	public void FailedCallbackForSpecial( System.Object param ) {
		Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.Off();
		bSpecialRquest = false;
		mode = Mode.Normal;
	}

	/// <summary>
	/// Cancels the shuffle: input is restored, the scene returns to Normal, both flags are cleared
	/// and every plate's slide is forced to its end.
	/// </summary>
	public void FailedCallbackForShuffle( System.Object param ) {
		Torravan.SingletonMono<Menu.MenuCollisionMask>.instance.Off();
		mode = Mode.Normal;
		bShuffleCompleted = false;
		bShuffleRquest = false;
		// スライドアウトを強制終了
		for( int i = 0; i < TRAINING_NUM; i++ ) {
			trainingPlatewidgetTbl[i].ForceSlideEnd();
		}
	}

	/// <summary>
	/// Processes the kadai_training response. It marks the trained plate to slide in on the next
	/// load, stores the trained kadai with its XP and achieved state from before the update, and
	/// builds ChallengeProxy.xpCalc from the updated kadai. The last step raises the completion
	/// flag.
	/// </summary>
	public void RequestCompletedForKadaiTraining( HttpCommand command, System.Object result ) {
		if( command == HttpCommand.kadai_training ) {
			FOX3api.KadaiTrainingOutDto	outDto = Torravan.SingletonMono<ChallengeProxy>.instance.kadaiTrainingOutDto;
			FOX3api.EndTrainingReport	reportObj = outDto.endTrainingReport;

			// 練習したあとの表示
			SetChallengeChangeTrainingIndex( selectedTrainingIndex );

			Torravan.DebugUtils.Log( "RECEIVED KADAI TRAINING", Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "balls=" + reportObj.balls, Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "successLevel=" + reportObj.successLevel, Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "tickets=" + reportObj.tickets, Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "trainee.kadaiSkillId=" + reportObj.trainee.kadaiSkillId, Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "trainee.playerInvId=" + reportObj.trainee.playerInvId, Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "trainingPts=" + reportObj.trainingPts, Torravan.DebugUtils.Hockey.SEND_NEVER );

			// The report's trainee is matched back to an entry of SelectedChallengeKadaiList, and
			// that entry becomes TrainingChallengeKadai.
			int index = Torravan.SingletonMono<ChallengeProxy>.instance.GetChallengeKadaiBySkillIdAndPlayerInvId( reportObj.trainee );
			Torravan.SingletonMono<ChallengeProxy>.instance.TrainingChallengeKadai = Torravan.SingletonMono<ChallengeProxy>.instance.SelectedChallengeKadaiList[index];
			KadaiProxy.PlayerKadai	playerKadai;
			playerKadai = Torravan.SingletonMono<ChallengeProxy>.instance.TrainingChallengeKadai.playerKadai;
			Torravan.SingletonMono<ChallengeProxy>.instance.TrainingChallengeKadai.preXp = ChallengeProxy.GetKadaiXpWithPsuedo( playerKadai );
			// The previous achieved state also counts psuedoXpAchieved. The post value logged
			// below uses achieved alone.
			Torravan.SingletonMono<ChallengeProxy>.instance.TrainingChallengeKadai.preAchieved = (playerKadai.kadai.achieved || playerKadai.kadai.psuedoXpAchieved);

			// The updated kadai replaces playerKadai. postXp and postAchieved are read from it
			// only for the log lines.
			playerKadai = ChallengeUtil.UpdatePlayerKadaiKadaiData( playerKadai );

			int	postXp = ChallengeProxy.GetKadaiXpWithPsuedo( playerKadai );
			bool postAchieved = playerKadai.kadai.achieved;
			Torravan.DebugUtils.Log( "XP: " + Torravan.SingletonMono<ChallengeProxy>.instance.TrainingChallengeKadai.preXp + " -> " + postXp, Torravan.DebugUtils.Hockey.SEND_NEVER );
			Torravan.DebugUtils.Log( "Achieved: " + Torravan.SingletonMono<ChallengeProxy>.instance.TrainingChallengeKadai.preAchieved + " -> " + postAchieved, Torravan.DebugUtils.Hockey.SEND_NEVER );

			// XpCalc is given the updated kadai, the training points from the report and the
			// stored previous XP and achieved state.
			Torravan.SingletonMono<ChallengeProxy>.instance.xpCalc = new ChallengeProxy.XpCalc( playerKadai, reportObj.trainingPts, Torravan.SingletonMono<ChallengeProxy>.instance.TrainingChallengeKadai.preXp, Torravan.SingletonMono<ChallengeProxy>.instance.TrainingChallengeKadai.preAchieved );

			bCompletedForKadaiTraining = true;

			// トレーニング完了時に状態更新
			Torravan.SingletonMono<TutorialHelper>.instance.ProgressMatchLeagueTutorialIfInTutorialMode();
		}
	}


}
