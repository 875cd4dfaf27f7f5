/*
 * Drives the match-summary playback: it builds the UI and 3D managers, places 3D player markers
 * and substitute icons from the first scenario's turn data, then steps through turns on a
 * per-frame state machine until it hands off to the next scene. Callers create it with Create,
 * call LoadObjects (which runs PreLoad once) and Create2DPlayerItems, then StartSummary, which
 * waits, plays the opening telops and enters the wide-scene step. Update switches from the wide
 * view to the ball-following zoomed view after one scaled second, then calls NextTurn whenever
 * TurnSummary and the 3D view are idle. Matchup results arrive through OnMatchUpCallback and play
 * a chain of card animations that pause playback. RestartSummary then resumes and finishes any
 * turn end that was held back, while m_Step and m_LastStep let unpausing return to the running
 * step and a force-skip flag ends the summary early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FOX3api;
using Torravan;

namespace JuegoMatch.MatchSummary {

	/// <summary>
	/// サマリーを管理するクラス
	/// SingletonMonoなので、Awakeは未使用
	/// </summary>
	public class MatchSummaryManager : SingletonMono<MatchSummaryManager> {

		/// <summary>
		/// Set by PreLoad so that LoadObjects builds the shared objects only on its first call.
		/// </summary>
		bool isLoaded = false;

		/// <summary>
		/// The UI manager is created in Init under the current scene's UI; the other managers are
		/// created in PreLoad, so they stay null until LoadObjects has run once.
		/// </summary>
		MatchSummaryUIManager mUIManager = null;
		PlayerMatchUpManager mMatchUpManager = null;
		MatchSummary3DManager m3DManager = null;
		SummaryBallManager mBallManager = null;
		SummaryPlayerManager mPlayerManager = null;

		/// <summary>
		/// Stored by StartSummary and invoked by ChangeScene when the summary ends, whether
		/// normally or through force-skip.
		/// </summary>
		Action m_OnFinishedCallback = null;

		public MatchSummaryManager() {
		}

		/// <summary>
		/// Adds the component to the given GameObject and runs Init at once, since Awake is not
		/// used for setup.
		/// </summary>
		public static MatchSummaryManager Create ( GameObject go ) {
			MatchSummaryManager comp = go.AddComponent< MatchSummaryManager >();
			comp.Init();
			return comp;
		}

		void Init () {
			// The UI manager is parented under the scene UI, while the 3D manager lives on this
			// component's own GameObject.
			var nowScene = Torravan.SceneManager.instance.GetNowSceneUI();

			// Contents等の親を生成して、それぞれ設定する
			mUIManager = MatchSummaryUIManager.Create( nowScene );
			m3DManager = MatchSummary3DManager.Create( this.gameObject );
		}


		//-------------------------------------------------------------------------------------
		// Method
		//-------------------------------------------------------------------------------------

		Step m_Step;
		/// <summary>
		/// The step to return to after a pause; ChangeStep never records Init or Pause here, so
		/// SetPause(false) resumes real playback.
		/// </summary>
		Step m_LastStep;

		/// <summary>
		/// Ignores a change to the step already set, so repeated pauses do not overwrite
		/// m_LastStep, and one SetPause(false) ends any number of nested pauses. Example:
		/// WideSceneUpdate then Pause stores WideSceneUpdate; unpausing returns to it. From Init,
		/// Pause leaves m_LastStep unchanged, which is Init (the enum's default) if no other step
		/// has run.
		/// </summary>
		void ChangeStep( Step nextStep ) {
			if ( m_Step == nextStep ) {
				return;
			}

			if ( m_Step != Step.Init
				&& m_Step != Step.Pause ) {
				m_LastStep = m_Step;
			}

			m_Step = nextStep;
		}


		/// <summary>
		/// The flag is set first, so a second LoadObjects call never rebuilds these objects.
		/// </summary>
		void PreLoad() {
			isLoaded = true;

			Resources.UnloadUnusedAssets();

			// チャンスゲージ
			MatchSummaryPlayerMaterial.Create( this.gameObject );
			// The match-up list goes under the UI contents, while the ball and 3D player managers
			// go under the 3D manager, which must already have run its own PreLoad.
			JuegoChanceGaugeManager.Creator( this.gameObject );

			mUIManager.PreLoad();
			m3DManager.PreLoad();

			// Contents-PlayerMatchUpList
			mMatchUpManager = PlayerMatchUpManager.Create( mUIManager.Contents.gameObject );

			// Ball
			mBallManager = SummaryBallManager.Create( m3DManager.gameObject );

			// 3D選手
			mPlayerManager = SummaryPlayerManager.Create( m3DManager.gameObject );

			var playerIconPrefab = BundleResource.Load<GameObject>( "Init/MatchBundles/MatchSummary/Prefabs/Player/MatchSummary_PlayerIcon.prefab" );

			// Both teams are built from the same initial scenario index so their starting
			// positions come from one turn.
			int firstScenarioNo = SingletonMono< TurnSummary >.instance.GetInitialTurnScenarioIndex(  );

			InitPlayers( MatchDef.TeamSide.Player, SingletonMono< MatchProxy >.instance.GetChosenDeck( ), firstScenarioNo, playerIconPrefab );
			InitPlayers( MatchDef.TeamSide.Opponent, SingletonMono< MatchProxy >.instance.GetOpponentDeck( ), firstScenarioNo, playerIconPrefab );

			// While the substitution screen is up, playback is paused with the camera and the 3D
			// players are hidden; the matching hide hook reverses both in the opposite order.
			mUIManager.OnPreShowSubstitutionScreen = () => {
				// 勝負中で出てきてるVSなどを非表示にする
				MatchTutorialManager.HideOverlay();

				SetPause( true, true );

				// 3D選手を非表示にする
				m3DManager.SetActiveOnSubstitution( false );
			};

			mUIManager.OnHideSubstitutionScreen = () => {
				// 3D選手を表示させる
				m3DManager.SetActiveOnSubstitution( true );

				SetPause( false, true );
			};
		}

		/// <summary>
		/// Creates one 3D SummaryPlayer per entry in turn 0 of the given scenario for that side,
		/// placed at the transform TurnSummary keeps for its position id, then one icon per
		/// substitute in the deck. Every player and substitute starts with stamina 100 until
		/// LoadObjects applies the current turn's values.
		/// </summary>
		void InitPlayers ( MatchDef.TeamSide side, Deck deck, int firstScenario, GameObject prefab ) {
			// プレイヤー初期化
			var scenario = SingletonMono< TurnSummary >.instance.turnData[ firstScenario ][ 0 ];

			foreach ( KeyValuePair< int, TurnSummary.PlayerInfo > keyPair in scenario.playerInfo[ side ]) {
				TurnSummary.PlayerInfo playerInfo = keyPair.Value;

				Transform playerTransform = SingletonMono< TurnSummary >.instance.playerData[ side ][ playerInfo.positionId ].playerTransform;

				SummaryPlayer summaryPlayer = SummaryPlayer.Create( prefab, playerTransform, side, m3DManager.Camera );

				// 初期化
				summaryPlayer.InventoryId = playerInfo.InventoryId;
				summaryPlayer.PositionId = playerInfo.positionId;
				summaryPlayer.Stamina = 100;
				summaryPlayer.SetSceneType( side, MatchSummarySceneTypes.Wide );

				mPlayerManager.AddPlayer( summaryPlayer );
			}

			// 交代選手のアイコンを生成
			foreach ( int inventoryId in deck.substitutesByInvId ) {
				mPlayerManager.AddSubPlayer( side, inventoryId, 100 );
			}
		}

		/// <summary>
		/// Tears down the UI, 3D, player and ball objects and also clears the TurnSummary and
		/// camera singletons, so turn data must be reloaded before another summary.
		/// </summary>
		public void Clear () {
			mUIManager.Clear();
			m3DManager.Clear();
			mPlayerManager.Clear();

			mBallManager.Clear();

			SingletonMono< TurnSummary >.instance.Clear();
			SingletonMono<MatchSummaryCameraManager >.instance.Clear();
		}

		/// <summary>
		/// Pausing freezes TurnSummary, stops the match clock and pauses the 3D view; withCamera is
		/// passed through so NextTurn can pause playback while leaving the camera free to move.
		/// </summary>
		public void SetPause( bool isPause, bool withCamera = true ) {
			if ( isPause ) {
				SingletonMono< TurnSummary >.instance.SetPause( true );
				SingletonMono<MatchUIManager>.instance.StopTime();

				m3DManager.SetPause( true, withCamera );

				ChangeStep( Step.Pause );
			} else {
				SingletonMono< TurnSummary >.instance.SetPause( false );
				SingletonMono<MatchUIManager>.instance.ContinueTime();
				m3DManager.SetPause( false, withCamera );

				// Returns to the step saved by ChangeStep rather than a fixed one, so pausing
				// during either the wide or the zoomed step resumes where it was.
				ChangeStep( m_LastStep );
			}
		}


		/// <summary>
		/// プレイヤーアイコン以外のオブジェクトを生成
		/// </summary>
		public void LoadObjects () {
			// 初回だけ実行
			if ( ! isLoaded ) {
				PreLoad();
			}	

			// Restarting the timer gives each summary a fresh one-second wide view before Update
			// zooms in.
			m_WideSceneTimer = 0.0f;

			mBallManager.SetSceneType( MatchSummarySceneTypes.Wide );
			mPlayerManager.SetPlayersTexture( mUIManager.PlayerItemsTexture );

			// The 3D players take the wide layout for whichever side has the current turn.
			var side = SingletonMono<TurnSummary>.instance.GetCurrentTurnSide();
			mPlayerManager.SetSceneType( side, MatchSummarySceneTypes.Wide );

			mUIManager.Show( m3DManager.Camera );
			m3DManager.Show();

			mMatchUpManager.SetScenarioCount( SingletonMono< TurnSummary >.instance.maxScenario );
			mMatchUpManager.Camera = m3DManager.Camera;

			// Registers OnMatchUpCallback so TurnSummary reports each matchup result back here
			// during playback.
			SingletonMono< TurnSummary >.instance.SetCallback( OnMatchUpCallback );


			// Stamina is taken from the current turn of the current scenario, replacing the 100
			// set in InitPlayers.
			var scenarioTurnData = SingletonMono< TurnSummary >.instance.currentScenarioTurnData;

			var turnData = scenarioTurnData[ SingletonMono< TurnSummary >.instance.currentTurn ];

			// 選手のスタミナ値をセット
			mPlayerManager.SetAllPlayersStamina( turnData.playerInfo );
		}

		/// <summary>
		/// CollectionCell上の2D選手アイコン情報が生成された後に呼ぶこと
		/// 1度セットした後に、アイコン情報が更新された場合には、もう一度呼ぶ必要がある
		/// </summary>
		/// <param name="completeCallback">Set complete callback.</param>
		public void Create2DPlayerItems( Action completeCallback ) {
			// The texture is applied again inside the callback because the 2D icons are only
			// rendered once CreatePlayerItems finishes; the caller's callback may be null.
			mUIManager.CreatePlayerItems( ( ) => {
				mPlayerManager.SetPlayersTexture( mUIManager.PlayerItemsTexture );

				if ( completeCallback != null ) {
					completeCallback();
				}
			});
		}

		public void StartSummary( Action callback ) {
			// Step is set directly instead of through ChangeStep, so m_LastStep keeps its previous
			// value.
			m_OnFinishedCallback = callback;

			m_Step = Step.Init;

			// Update runs the Init case during the half-second wait, so a force-skip can end the
			// summary before any telop appears.
			StartCoroutine( WaitForStart( 0.5f ) );
		}

		/// <summary>
		/// Runs the opening sequence as nested callbacks: substitution display, reset of the stored
		/// substitutions, the scene-begin telop, enabling the skip button, the start effect and the
		/// group kadai display, and only then shows the timeout button and enters WideSceneUpdate.
		/// </summary>
		IEnumerator WaitForStart( float duration ) {
			yield return new WaitForSeconds( duration );

			MatchDef.TeamSide side = SingletonMono< TurnSummary >.instance.GetCurrentTurnSide(  );
			// The user's side attacking gives Offense; the opponent's side gives Defense.
			MatchDef.MatchPhase phase = (side == MatchDef.TeamSide.Player) ? MatchDef.MatchPhase.Offense : MatchDef.MatchPhase.Defense;

			Dictionary<int, int> userPlayers = SingletonMono<MatchSummaryProxy>.instance.LastSubstitutedPlayers;
			List<OpponentSub> opponentPlayers = SingletonMono<TurnSummary>.instance.GetOpponentSubs();

			mUIManager.ShowSubstitutions(
				userPlayers,
				opponentPlayers,
				() => {
					Torravan.SingletonMono<MatchSummaryProxy>.instance.ResetLastSubstitutedPlayers();
					mUIManager.ShowSceneChangeBeginTelop(
						SingletonMono< TurnSummary >.instance.currentScenarioTime,
						phase,
						SingletonMono< TurnSummary >.instance.ballTransform,
						() => {
						SingletonMono< MatchManager >.instance.SetSkipButtonEnabled(true);

						OnSummaryStart(
							() => {
								mUIManager.ShowGroupKadai(
									SingletonMono<TurnSummary>.instance.GetGroupKadais(),
									() => {
										mUIManager.SetVisibleTimeoutButton( true );
										ChangeStep( Step.WideSceneUpdate );
									}
								);
							}
						);
					});
				}
			);
		}

		/// <summary>
		/// サマリー表示中のカメラをボールを追尾するカメラにする
		/// </summary>
		void ChangeCameraToFollowingBall () {
			// Called once by Update when leaving the wide view; it zooms, switches players and
			// ball to the Normal scene type and pushes the current scenario time to the match
			// clock with the force flag.
			m3DManager.Zoom();

			var side = SingletonMono<TurnSummary>.instance.GetCurrentTurnSide();

			mPlayerManager.SetSceneType( side, MatchSummarySceneTypes.Normal );

			SingletonMono<SummaryBallManager>.instance.SetSceneType( MatchSummarySceneTypes.Normal );

			//残り時間を強制的に再設定する
			var time = SingletonMono<TurnSummary>.instance.currentScenarioTime;
			SingletonMono<MatchUIManager>.instance.SetTime( time.MatchPeriod, time, true );
		}

		/// <summary>
		/// The matchup data's scenarioNo is read into turnNo and its turnNo into scenario, and
		/// these are passed in that order to the match-up list.
		/// </summary>
		void OnMatchUpCallback( TurnSummary.MatchupData matchUpData ) {

			int turnNo = matchUpData.scenarioNo;
			int scenario = matchUpData.turnNo;

			DebugUtils.Log( "OnMatchUpCallback:" + turnNo + " - " + scenario, DebugUtils.Hockey.SEND_NEVER );

			SingletonMono< TurnSummary >.instance.MoveMatchupPlayer( matchUpData );

			// 結果
			bool result = matchUpData.IsSuccess;

			// KEEP actions draw no matchup marker; the card chain below still runs for them.
			if ( matchUpData.matchUp.action != PlayerActionType.KEEP ) {
				MatchDef.TeamSide side = MatchDef.TeamSide.Player;

				int userPosId = matchUpData.UserPlayerPositionId;
				int opponentPosId = matchUpData.OpponentPlayerPositionId;

				// 攻撃側の位置に表示する
				Transform t = SingletonMono< TurnSummary >.instance.playerData[ side ][ userPosId ].playerTransform;

				// マッチアップを表示する。
				mMatchUpManager.AddMatchUp( turnNo, scenario, side, userPosId, opponentPosId, t, matchUpData.SuccessRate );

				// マッチアップの結果を設定
				mMatchUpManager.SetResult( turnNo, scenario, userPosId, opponentPosId, result );
			}

			// カードを表示する
			var dropKadai = matchUpData.DroppedKadai;
			var upgradedKadais = matchUpData.UpgradedKadais;
			var userKadaiIds = matchUpData.PlayerKadaiIds;
			var opponentKadaiIds = matchUpData.OpponentKadaiIds;

			// Plays card animations in sequence: drop, then progress (which returns at once), then
			// each completed card, then invoked cards, and finally RestartSummary, which clears
			// icons, unpauses and resumes any held turn end.
			ShowKadaiDrop(
				matchUpData.UserPlayerPositionId,
				dropKadai,
				() => {
					// 進捗表示
					ShowKadaiProgress( matchUpData.UserPlayerPositionId, upgradedKadais );

					// 完成演出
					ShowKadaiComplete(
						matchUpData.UserPlayerPositionId,
						upgradedKadais,
						0,
						() => {

							// 発動ポップアップ
							ShowKadaiInvoke(
								userKadaiIds, matchUpData.UserPlayerPositionId,
								opponentKadaiIds, matchUpData.OpponentPlayerPositionId,
								() => {

									RestartSummary();
								}
							);
						}
					);
				}
			);
		}


		/// <summary>
		/// With no dropped card the callback runs at once and playback is not paused. Otherwise
		/// playback stays paused and the footer hidden until the drop popup finishes; the footer is
		/// shown again by its own callback, and the last callback unpauses and continues the chain.
		/// </summary>
		void ShowKadaiDrop( int positionId, MatchUpDroppedKadai kadai, Action callback ) {
			if ( kadai == null ) {
				callback();
				return;
			}

			SetPause( true, true );

			var playerItem = mPlayerManager.GetPlayerByPositionId( MatchDef.TeamSide.Player, positionId );
			mPlayerManager.ShowKadaiDrop( playerItem.InventoryId, kadai.kadaiId );

			SingletonMono< MatchUIManager >.instance.SetVisibleFooter( false, true );

			SingletonMono< MatchUIManager >.instance.ShowSummaryKadaiDrop(
				kadai.kadaiId,
				playerItem.KadaiInvokeIconsRoot,
				0.0f,
				( ) => {
					// Runs from the popup's callback, so the dropped card icon is attached to the
					// user player's item with its config.
					var player = MatchDef.GetPlayer( MatchDef.TeamSide.Player, playerItem.InventoryId );
					var item = SingletonMono<KadaiProxy>.instance.GetConfigKadaiItemById( kadai.kadaiId );

					playerItem.ShowDropKadaiIcon( player, item );
				},
				null,
				true,
				( ) => { SingletonMono<MatchUIManager>.instance.SetVisibleFooter( true, true ); },
				( ) => {
					SetPause( false, true );
					callback();
				}
			);
		}

		/// <summary>
		/// Only cards not yet achieved get a progress display. Example: [A achieved, B not
		/// achieved] gives [B]; if none qualify, nothing is shown. This call does not pause or
		/// wait.
		/// </summary>
		void ShowKadaiProgress( int positionId, List<MatchUpUpgradedKadai> kadais ) {
			if ( kadais == null || kadais.Count == 0 ) {
				return;
			}

			var kadaiIds = new List<int>();
			for ( int i = 0, n = kadais.Count; i < n; i++ ) {
				if ( kadais[ i ].achieved == false ) {
					kadaiIds.Add( kadais[ i ].kadaiId );
				}
			}

			if ( kadaiIds.Count == 0 ) {
				return;
			}

			var playerItem = mPlayerManager.GetPlayerByPositionId( MatchDef.TeamSide.Player, positionId );
			mPlayerManager.ShowKadaiProgress( playerItem.InventoryId, kadaiIds );
		}


		// カードの効果演出
		void ShowKadaiComplete( int positionId, List<MatchUpUpgradedKadai> kadais, int index, Action callback ) {

			if ( kadais == null || kadais.Count <= index ) {
				// 完了
				callback();
				return;
			}

			var kadai = kadais[ index ];

			if ( kadai.achieved == false ) {
				// 達成していない場合
				ShowKadaiComplete( positionId, kadais, index + 1, callback );
				return;
			}

			var playerItem = mPlayerManager.GetPlayerByPositionId( MatchDef.TeamSide.Player, positionId );
			var player = MatchDef.GetPlayer( MatchDef.TeamSide.Player, playerItem.InventoryId );

			SetPause( true, true );

			mPlayerManager.ShowKadaiCompletion( playerItem.InventoryId, kadai.kadaiId );

			// A card that is a unique ability of this player uses the UniqueAchieved style; any
			// other uses OrderAchieved.
			var type = SingletonMono<KadaiProxy>.instance.IsUniqueAbility( player, kadai.kadaiId )
				? KadaiItem.ShowType.UniqueAchieved
				: KadaiItem.ShowType.OrderAchieved;

			SingletonMono<MatchUIManager>.instance.ShowSummaryKadaiComplete(
				kadai.kadaiId, type, playerItem.KadaiInvokeIconsRoot, 0.0f, null,
				true,
				( ) => { SingletonMono<MatchUIManager>.instance.SetVisibleFooter( true, true ); },
				( ) => {
					SetPause( false, true );

					ShowKadaiComplete( positionId, kadais, index + 1, callback );
				}
			);

			// The footer is hidden after the popup call is made and is shown again by the popup's
			// footer callback.
			SingletonMono<MatchUIManager>.instance.SetVisibleFooter( false, true );
		}


		//カードの発動演出
		void ShowKadaiInvoke( List<int> userKadaiIds, int userPositionId, List<int> opponentKadaiIds, int opponentPositionId, Action callback ) {

			if ( userKadaiIds == null && opponentKadaiIds == null ) {
				callback();
				return;
			}

			SetPause( true, true );

			if ( userKadaiIds != null ) {
				mPlayerManager.ShowKadaiInvoke( MatchDef.TeamSide.Player, userPositionId, userKadaiIds, callback );
			} else if ( opponentKadaiIds != null ) {
				mPlayerManager.ShowKadaiInvoke( MatchDef.TeamSide.Opponent, opponentPositionId, opponentKadaiIds, callback );
			}
		}
		

		/// <summary>
		/// Ends the matchup card chain. When the summary has reached Finish it stops before
		/// touching icons or pause state; otherwise it clears the card icons, unpauses and, if
		/// NextTurn deferred a turn end, runs it now with the saved turn data.
		/// </summary>
		void RestartSummary() {

			// 強制スキップを実行中の場合はもう実行しない
			if ( m_Step == Step.Finish ) {
				return;
			}

			// 全てのカードアイコンを非表示にする
			mPlayerManager.HideAllKadaiIcons();

			SetPause( false, true );

			// 再始動
			if ( m_IsWaitingTurnEnd ) {
				// 再開させる
				m_IsWaitingTurnEnd = false;
				OnTurnEnd( m_CurrentTurnData );
			}
		}

		/// <summary>
		/// Scaled seconds spent in WideSceneUpdate; reaching 1.0 switches to the zoomed view.
		/// </summary>
		float m_WideSceneTimer = 0.0f;

		/// <summary>
		/// Set when a turn's ball line finishes while matchup data exists for both teams; the saved
		/// turn data then waits for RestartSummary.
		/// </summary>
		bool m_IsWaitingTurnEnd = false;
		TurnSummary.TurnData m_CurrentTurnData;

		/// <summary>
		/// Called from Update every frame in the zoomed step, so it returns while TurnSummary or
		/// the 3D view is still moving. Otherwise it advances one turn, hides card icons and old
		/// lines, moves the camera toward the ball target and draws the ball line, whose completion
		/// ends the turn. It then draws support and positioning lines and updates chance gauges for
		/// both sides.
		/// </summary>
		void NextTurn() {
			bool isFinishSummary = SingletonMono<TurnSummary>.instance.IsMove();
			if ( isFinishSummary || m3DManager.IsMoving()) {
				return;
			}

			// 該当のシナリオが済んでる場合、次のシナリオに進む/アイテムを保持させたままボールを発射
			SingletonMono<TurnSummary>.instance.AdvanceTurn();

			// すぐに再生すると最初の動きがおかしくなるので少し待つ
			SetPause( true, false );


			// 攻撃側を決める
			var scenarioTurnData = SingletonMono<TurnSummary>.instance.currentScenarioTurnData;

			var currentTurnData = scenarioTurnData[ SingletonMono<TurnSummary>.instance.currentTurn ];

			// The ball's position is captured before the line is drawn, so the line runs from
			// where the ball was to the new target.
			Vector3 prePos = SingletonMono<TurnSummary>.instance.ballTransform.localPosition;

			// ボールの目標位置
			var ballInfo = scenarioTurnData[ SingletonMono<TurnSummary>.instance.currentTurn ].ballInfo;
			// When the ball was stolen the line ends at the steal position instead of the normal
			// target.
			var drawBallTarget = ballInfo.isSteal ? ballInfo.stealPos : ballInfo.pos;

			// 攻撃側(プレイヤー/敵)
			var offenseSide = SingletonMono<TurnSummary>.instance.GetCurrentTurnSide();
			var defenseSide = MatchDef.GetOtherTeamSide( offenseSide );

			// カードアイコンを非表示にする
			mPlayerManager.HideAllKadaiIcons();

			// 前のボールの位置を削除する
			m3DManager.CleanAllLines();

			var matchUpPlayers = MatchUpTarget.FindMatchUpPlayers( currentTurnData, offenseSide );

			OnTurnStart( currentTurnData );

			// 位置修正
			m3DManager.MoveCamera(
				SingletonMono< TurnSummary >.instance.ballTransform,
				drawBallTarget,
				null
			);

			// ボールの線を描く
			var actionType = matchUpPlayers.ActivePlayer.status.active.action;

			// This completion callback unpauses without touching the camera, clears the lines and
			// updates the gauge for the active player before ending or deferring the turn.
			m3DManager.DrawActionLine( offenseSide, actionType, prePos, drawBallTarget, ( ) => {
				SetPause( false, false );

				m3DManager.CleanAllLines();

				// ゲージの増減表示
				int juegoPercentage = SingletonMono<TurnSummary>.instance.GetCurrentChanceGaugeRate( offenseSide );
				SingletonMono<JuegoChanceGaugeManager>.instance.SetJuegoPercentage( offenseSide, matchUpPlayers.ActivePlayer.InventoryId, juegoPercentage );


				// ターン終了の通知(マッチアップがあった場合、マッチアップ終了まで次のシナリオに行かないようにしている)
				if ( SingletonMono<TurnSummary>.instance.HasMatchUpDataBothTeam() ) {
					m_IsWaitingTurnEnd = true;
					m_CurrentTurnData = currentTurnData;
				} else {
					OnTurnEnd( currentTurnData );
				}

			});


			// The previous turn's positions are the start points for the support and matchup lines
			// below.
			var prevTurnData = scenarioTurnData[ SingletonMono< TurnSummary >.instance.currentTurn - 1 ];

			// サポート選手の線を描く
			for ( int i = 0, n = matchUpPlayers.ActiveSupportPlayers.Count; i < n; i++ ) {
				// Each support player's line goes from their own previous position to the previous
				// position of the defending player they target.
				var player = matchUpPlayers.ActiveSupportPlayers[ i ];

				var type = player.status.matchUp.action;

				var pos = prevTurnData.playerInfo[ offenseSide ][ player.positionId ].pos;
				var target = prevTurnData.playerInfo[ defenseSide ][ player.status.matchUp.target ].pos;

				m3DManager.DrawActionLine( offenseSide, type, pos, target,
					( ) => {
						// なし。何もすることはないので
					}
				);

				// チャンスゲージ
				int juegoRate = SingletonMono<TurnSummary>.instance.GetCurrentChanceGaugeRate( offenseSide );
				SingletonMono<JuegoChanceGaugeManager>.instance.SetJuegoPercentage( offenseSide, player.InventoryId, juegoRate );
			}

			// ポジションの線を描く
			for ( int i = 0, n = matchUpPlayers.MatchUpPlayers.Count; i < n; i++ ) {
				// Each matchup player's line is drawn for the defending side, from the defender's
				// previous position at the same position id to this player's current position.
				var player = matchUpPlayers.MatchUpPlayers[ i ];

				var type = player.status.matchUp.action;

				// 相手プレイヤーの1ターン前の位置を求める
				var target = prevTurnData.playerInfo[ defenseSide ][ player.positionId ].pos;

				var draw = player.pos;

				m3DManager.DrawActionLine( defenseSide, type, target, draw,
					( ) => {
						// なし。何もすることはないので
					}
				);

				// チャンスゲージ
				int juegoRate = SingletonMono<TurnSummary>.instance.GetCurrentChanceGaugeRate( defenseSide );
				SingletonMono<JuegoChanceGaugeManager>.instance.SetJuegoPercentage( defenseSide, player.InventoryId, juegoRate );
			}
		}


		// サマリー開始演出
		void OnSummaryStart( Action onCompleteCallback ) {
			if ( SingletonMono<MatchSceneManager>.instance.isForceSkip ) {
				return;
			}

			// Zoomの演出を入れる
			m3DManager.ShowBallPositionEffect( () => {

				// ホックベーダーの表示、ボタンの有効化
				if ( ! SingletonMono<MatchSceneManager>.instance.isForceSkip ) {
					MatchTutorialManager.CheckNavigatorOnSummaryBegin( SingletonMono< TurnSummary >.instance.GetCurrentSceneNavigatorDetails(), onCompleteCallback );
				}
			});
		}


		/// <summary>
		/// Turn-start navigator checks are skipped under force-skip.
		/// </summary>
		void OnTurnStart( TurnSummary.TurnData turnData ) {
			if ( SingletonMono<MatchSceneManager>.instance.isForceSkip ) {
				return;
			}

			MatchTutorialManager.CheckNavigatorOnSummaryTurnStart( turnData.navigatorDetailIds, turnData, null );
		}

		// 戦況報告の1ターンの終了を通知
		void OnTurnEnd( TurnSummary.TurnData turnData ) {

			// 選手のスタミナ値をセット
			mPlayerManager.SetAllPlayersStamina( turnData.playerInfo );

			// ボールのエフェクトを破棄
			SingletonMono<SummaryBallManager>.instance.HideEffect();


			// ホックベーダーの表示
			if ( ! SingletonMono<MatchSceneManager>.instance.isForceSkip) {
				MatchTutorialManager.CheckNavigatorOnSummaryTurnEnd( turnData.navigatorDetailIds, turnData, null );
			}
		}

		public int GetPlayerStamina ( MatchDef.TeamSide side, int inventoryId ) {
			return mPlayerManager.GetStaminaByInventoryId( side, inventoryId );
		}

		/// <summary>
		/// Applies substitutions from outside: the user's players are rebuilt from the chosen deck
		/// when requested, each opponent substitution is recorded in the proxy's deck and then
		/// applied to the 3D players, and the 2D icons are rebuilt, with completeCallback running
		/// after their texture is applied.
		/// </summary>
		public void ModifyPlayers( bool withUserPlayers, List<OpponentSub> opponentSubs, Action completeCallback ) {

			if ( withUserPlayers ) {
				// 選手入れ替え
				Deck deck = SingletonMono< MatchProxy >.instance.GetChosenDeck();
				mPlayerManager.ModifyUserPlayers( deck );
			}

			if ( opponentSubs != null ) {
				SingletonMono<MatchSummaryProxy>.instance.ReplaceOpponentDeckSubstitutePlayers( opponentSubs );

				for ( int i = 0, n = opponentSubs.Count; i < n; i++ ) {
					// SubstituteOpponentPlayer gets inInvId as its first argument and outInvId as its
					// second.
					int inInventoryId = opponentSubs[ i ].inInvId;
					int outInventoryId = opponentSubs[ i ].outInvId;
					mPlayerManager.SubstituteOpponentPlayer( inInventoryId, outInventoryId );
				}
			}

			// Clearing the pending substitution players in MatchUIManager follows the 2D rebuild
			// request.
			SingletonMono<MatchSummaryManager>.instance.Create2DPlayerItems( completeCallback );
			SingletonMono<MatchUIManager>.instance.SetSubstitutionPlayers( null );
		}


		/// <summary>
		/// サマリーの再生を停止する
		/// </summary>
		public void Hide() {
			// Entering Finish stops Update's playback and makes RestartSummary return early.
			ChangeStep( Step.Finish );

			mUIManager.Hide();
			m3DManager.Hide();
		}


		/// <summary>
		/// Init covers the start delay and telops, WideSceneUpdate the one-second overview,
		/// ZoomSceneUpdate turn playback, WaitForJuegoScene the closing telop and zoom, and Finish
		/// the end state.
		/// </summary>
		private enum Step {
			Init,
			Pause,
			WideSceneUpdate,
			ZoomSceneUpdate,
			WaitForJuegoScene,
			Finish,
		}

		/// <summary>
		/// Runs the finish callback before entering Finish, and is reached either from the
		/// force-skip checks or after the closing zoom.
		/// </summary>
		private void ChangeScene () {
			if ( m_OnFinishedCallback != null ) {
				m_OnFinishedCallback();
			}

			ChangeStep( Step.Finish );
		}


		//-------------------------------------------------------------------------------------
		// UnityEventFunction
		//-------------------------------------------------------------------------------------

		void Update () {
			// Every step before WaitForJuegoScene checks force-skip first; when set it hides the
			// timeout button and calls ChangeScene, which moves to Finish so the check runs once.
			switch( m_Step ) {
				case Step.Init: {
					if ( SingletonMono< MatchSceneManager >.instance.isForceSkip ) {
						mUIManager.SetVisibleTimeoutButton( false );

						ChangeScene();
					}
				}
					break;
				case Step.Pause: {
					if ( SingletonMono< MatchSceneManager >.instance.isForceSkip ) {
						mUIManager.SetVisibleTimeoutButton( false );

						ChangeScene();
					}
				}
					break;
				case Step.WideSceneUpdate: {
					if ( SingletonMono< MatchSceneManager >.instance.isForceSkip ) {
						mUIManager.SetVisibleTimeoutButton( false );

						ChangeScene();
					} else {
						float playbackSpeed = SingletonMono<JuegoSceneManager>.instance.speedPlayback;
						// The timer scales with playback speed. Example: at speed 2 the wide view
						// lasts half a real second.
						m_WideSceneTimer += Time.deltaTime * playbackSpeed;

						if ( 1.0f <= m_WideSceneTimer ) {
							// カメラを元の位置に戻す
							SingletonMono< MatchSummaryCameraManager >.instance.InitLookat();

							ChangeCameraToFollowingBall();

							ChangeStep( Step.ZoomSceneUpdate );
						}
					}
				}
					break;
				case Step.ZoomSceneUpdate: {
					if ( SingletonMono< MatchSceneManager >.instance.isForceSkip ) {
						mUIManager.SetVisibleTimeoutButton( false );

						ChangeScene();
					} else {
						// 一定時間ごとに次のシナリオへ行く
						if ( ! SingletonMono< TurnSummary >.instance.IsFinishTurn() &&
						     ! SingletonMono< TurnSummary >.instance.IsMove() &&
						     ! mUIManager.IsShowingSubstitutionScreen() ) {

							// NextTurn is requested only while turns remain, TurnSummary is idle,
							// the substitution screen is closed and the 3D view is still.
							if ( ! m3DManager.IsMoving() ) {
								NextTurn();
							}
						}


						// 終了
						if ( m3DManager.IsFinished() && ! mUIManager.IsShowingSubstitutionScreen() ) {
							// ジュエゲームに遷移できるようにフラグを立てる
							SingletonMono< MatchManager >.instance.SetSkipButtonEnabled( false );

							mUIManager.SetVisibleTimeoutButton( false );

							var side = SingletonMono< TurnSummary >.instance.GetLastTurnSide(  );
							MatchDef.MatchPhase phase = ( side == MatchDef.TeamSide.Player ) ? MatchDef.MatchPhase.Offense : MatchDef.MatchPhase.Defense;

							mUIManager.ShowSceneChangeEndTelop(
								phase,
								SingletonMono< JuegoChanceGaugeManager >.instance.ChanceGauge.transform,
								SingletonMono< TurnSummary >.instance.ballTransform,
								() => {

									// サマリーシーンズーム時
									m3DManager.ZoomForJuegoScene(
										SingletonMono< TurnSummary >.instance.ballTransform.localPosition,
										ChangeScene
									);
								}
							);

							// Moving to WaitForJuegoScene keeps this end sequence from starting
							// again on later frames.
							ChangeStep( Step.WaitForJuegoScene );
						}
					}
					
					
				}
					break;
				case Step.WaitForJuegoScene:
					break;
				case Step.Finish:
					break;
			}
		}
	}
}
