/*
 * Drives a match scene as a singleton component. Create attaches and initializes it, and Init
 * wires the playback, skip and ability buttons and spawns the scene managers, mostly under the
 * JuegoScene child. UpdateScene advances a state machine from Init through the advertise and
 * lineup screens to Start, WaitSkip and End, then checks for taps. A mouse press during the lineup
 * or play steps sets isSkip, which shortens the remaining steps. FinishMatch either returns at
 * once or reports the score over HTTP, and BackToPreviousScreen, reached directly or from the HTTP
 * callback, sets isFinish.
 */
using FOX3api;
using JuegoMatch.UI;
using Torravan;
using System;
using UnityEngine;

namespace JuegoMatch
{
	public class MatchManager : SingletonMono<MatchManager>
	{
		private enum Step
		{
			Init,
			Advertise,
			WaitAdvertise,
			StartingLineup,
			WaitStartingLineup,
			Start,
			WaitSkip,
			End
		}

		/// <summary>
		/// State of the UpdateScene machine; it starts at Init, the default enum value.
		/// </summary>
		private Step step;
		/// <summary>
		/// Becomes true only in BackToPreviousScreen.
		/// </summary>
		public bool isFinish;
		public UnityEngine.GameObject juegoScene;
		/// <summary>
		/// Latched true by TapHandler and never reset here; once set, the lineup and play steps
		/// fast-forward.
		/// </summary>
		private bool isSkip;
		private MatchSpeedPlaybackButton playbackButton;
		private SimpleSpriteButton skipButton;
		/// <summary>
		/// Created on the first ability click and kept, so later clicks don't create another.
		/// </summary>
		private InteractiveAvility interactiveAvility;
		/// <summary>
		/// Initializes right after adding the component, so the returned manager already has its
		/// buttons and scene managers.
		/// </summary>
		public static MatchManager Create(UnityEngine.GameObject go)
		{
			MatchManager matchManager = go.AddComponent<MatchManager>();
			matchManager.Init();
			return matchManager;
		}

		private void Init()
		{
			bool isDebugDisp = Torravan.Config.systemConfig.isDebugDisp;
			UnityEngine.GameObject nowSceneUI = SingletonMono<SceneManager>.instance.GetNowSceneUI();
			// When the match config hides UI, the UI camera is switched off; FinishMatch turns it
			// back on.
			if (!GameConfig.juegoMatchConfig.isDispUI)
			{
				UnityEngine.Camera component = SingletonMono<UIManager>.instance.uiCamera.gameObject.GetComponent<UnityEngine.Camera>();
				component.enabled = false;
			}
			// Passing false re-enables collisions between these layer pairs, undoing any earlier
			// ignore setting.
			UnityEngine.Physics.IgnoreLayerCollision(10, 10, false);
			UnityEngine.Physics.IgnoreLayerCollision(17, 10, false);
			UnityEngine.Physics.IgnoreLayerCollision(17, 12, false);
			this.InitPlaySpeedButton();
			this.InitAbilityButton();
			SingletonMono<MatchWork>.instance.UpdateDeck();
			UnityEngine.GameObject nowSceneGameObject = SingletonMono<SceneManager>.instance.GetNowSceneGameObject();
			// The current scene must contain a child named JuegoScene; its GameObject hosts the
			// managers created next.
			UnityEngine.Transform juegoSceneTransform = nowSceneGameObject.transform.FindChild("JuegoScene");
			base.transform.SetParent(base.gameObject.transform);
			this.CreateJuegoSceneObject(juegoSceneTransform.gameObject);
			this.juegoScene = juegoSceneTransform.gameObject;
			// MatchSceneManager goes on this manager's own GameObject rather than under
			// JuegoScene.
			MatchSceneManager.Create(base.gameObject);
		}

		/// <summary>
		/// All managers here except ChallengeEffectManager go under the given parent;
		/// JuegoSceneManager is created last, after the stadium and camera managers.
		/// </summary>
		private void CreateJuegoSceneObject(UnityEngine.GameObject parent)
		{
			PlayerModelManager.Create(parent);
			StadiumManager.Create(parent);
			StadiumDataManager.Create(parent);
			ChallengeEffectManager.Create(base.gameObject);
			JuegoCameraManager.Create(parent);
			FrameEventManager.Create(parent);
			CameraEventManager.Create(parent);
			JuegoSceneManager.Create(parent, null, null, false);
		}

		/// <summary>
		/// Expects UI children Playback/ButtonSpeed and Playback/ButtonSkip. The speed button
		/// starts at the stored MatchProxy speed index and reports changes to OnClickPlayback, and
		/// both buttons start hidden until the public setters show them.
		/// </summary>
		private void InitPlaySpeedButton()
		{
			UnityEngine.GameObject nowSceneUI = SingletonMono<SceneManager>.instance.GetNowSceneUI();
			UnityEngine.Transform playbackTransform = nowSceneUI.transform.FindChild("Playback");
			UnityEngine.GameObject go = playbackTransform.FindChild("ButtonSpeed").gameObject;
			int matchPlaySpeedIndex = SingletonMono<MatchProxy>.instance.MatchPlaySpeedIndex;
			this.playbackButton = MatchSpeedPlaybackButton.Create(go, matchPlaySpeedIndex, new Action<int>(this.OnClickPlayback));
			UnityEngine.GameObject go2 = playbackTransform.FindChild("ButtonSkip").gameObject;
			this.skipButton = go2.GetOrCreate<SimpleSpriteButton>(new SimpleButtonBase.buttonCallBack(this.OnClickSkip), null);
			this.SetPlaybackButtonVisible(false);
			this.SetSkipButtonVisible(false);
		}

		public void SetPlaybackButtonVisible(bool flag)
		{
            this.playbackButton.gameObject.SetActive(flag);
		}

		public void SetSkipButtonVisible(bool flag)
		{
            this.skipButton.gameObject.SetActive(flag);
		}

		public void SetSkipButtonEnabled(bool enabled)
		{
			this.skipButton.SetEnable(enabled, false, false);
		}

		/// <summary>
		/// Advances at most one step per call, and the Wait steps move on only when a UI callback
		/// or the skip flag changes step. Path without taps: Init, Advertise, WaitAdvertise until
		/// the advertise callback, StartingLineup, WaitStartingLineup until the list callback,
		/// Start, WaitSkip, and End once TurnSummary reaches scenario 1.
		/// </summary>
		public void UpdateScene()
		{
			switch (this.step)
			{
			case Step.Init:
				// Waits until both the scene and the stadium report ready, then hands the scene's
				// ball controller to the stadium.
				if (SingletonMono<JuegoSceneManager>.instance.isInit && SingletonMono<StadiumManager>.instance.isInit)
				{
					UnityEngine.GameObject gameObject = SingletonMono<JuegoSceneManager>.instance.GetBall().gameObject;
					SingletonMono<StadiumManager>.instance.SetBall(gameObject.GetComponent<BallController>());
					this.step = Step.Advertise;
				}
				break;
			case Step.Advertise:
			{
				string localClubName = SingletonMono<UserProxy>.instance.GetLocalClubName();
				PublicUser selectOpponent = SingletonMono<MatchProxy>.instance.GetSelectOpponent();
				// With no selected opponent, an empty name is passed instead of null.
				string text = (selectOpponent != null) ? selectOpponent.name : string.Empty;
				// The callback sets StartingLineup later; step is first set to WaitAdvertise
				// below, so this case runs only once.
				SingletonMono<MatchUIManager>.instance.ShowAdvertise(localClubName, text, delegate
				{
					this.step = Step.StartingLineup;
				});
				this.step = Step.WaitAdvertise;
				break;
			}
			case Step.WaitAdvertise:
				break;
			case Step.StartingLineup:
				// If a tap already came in, the lineup screen is never shown.
				if (this.isSkip)
				{
					this.step = Step.Start;
				}
				else
				{
					string localClubName2 = SingletonMono<UserProxy>.instance.GetLocalClubName();
					PublicUser selectOpponent2 = SingletonMono<MatchProxy>.instance.GetSelectOpponent();
					string text2 = (selectOpponent2 != null) ? selectOpponent2.name : string.Empty;
					SingletonMono<MatchUIManager>.instance.ShowPlayerList(localClubName2, text2, SingletonMono<MatchWork>.instance.matchPlayerData, delegate
					{
						this.step = Step.Start;
					});
					this.step = Step.WaitStartingLineup;
				}
				break;
			case Step.WaitStartingLineup:
				// A tap while the lineup is showing hides it and jumps ahead instead of waiting
				// for its callback.
				if (this.isSkip)
				{
					SingletonMono<MatchUIManager>.instance.HidePlayerList();
					this.step = Step.Start;
				}
				break;
			case Step.Start:
				this.ShowUI();
				SingletonMono<MatchSceneManager>.instance.StartScene();
				// With skip set, the scene is forced to transition at once and the machine ends
				// without waiting for TurnSummary.
				if (this.isSkip)
				{
					SingletonMono<JuegoSceneManager>.instance.ForceTransition();
					this.step = Step.End;
				}
				else
				{
					this.step = Step.WaitSkip;
				}
				break;
			case Step.WaitSkip:
				// Until TurnSummary exists, this step just waits. While currentScenario is below
				// 1, a set skip flag forces a transition on every call; at 1 or above the machine
				// ends.
				if (SingletonMono<TurnSummary>.instance != null)
				{
					if (SingletonMono<TurnSummary>.instance.currentScenario < 1)
					{
						if (this.isSkip)
						{
							SingletonMono<JuegoSceneManager>.instance.ForceTransition();
						}
					}
					else
					{
						this.step = Step.End;
					}
				}
				break;
			case Step.End:
				break;
			}
			// Taps are read after the step logic, so a tap takes effect on the next call.
			this.TapHandler();
		}

		/// <summary>
		/// Ignored in Edit play mode. Only a left-button press on this frame counts, and only in
		/// the lineup and play steps; taps during the init and advertise steps do nothing.
		/// </summary>
		private void TapHandler()
		{
			if (SingletonMono<MatchWork>.instance.playeMode == MatchWork.PlayMode.Edit)
			{
				return;
			}
			if (UnityEngine.Input.GetMouseButtonDown(0))
			{
				switch (this.step)
				{
				case Step.Init:
				case Step.Advertise:
				case Step.WaitAdvertise:
					break;
				case Step.StartingLineup:
				case Step.WaitStartingLineup:
				case Step.Start:
				case Step.WaitSkip:
					this.isSkip = true;
					break;
				case Step.End:
					break;
				}
			}
		}

		private void ShowUI()
		{
			string localClubName = SingletonMono<UserProxy>.instance.GetLocalClubName();
			PublicUser selectOpponent = SingletonMono<MatchProxy>.instance.GetSelectOpponent();
			string text = (selectOpponent != null) ? selectOpponent.name : string.Empty;
			SingletonMono<MatchUIManager>.instance.InitMatchFooter(localClubName, text);
		}

		/// <summary>
		/// A negative index leaves the stored index unchanged, and the current speed is then read
		/// back from MatchSceneManager. Edit mode forces speed 1, and the same value drives both
		/// playback and event speed.
		/// </summary>
		private void OnClickPlayback(int speedIndex)
		{
			if (0 <= speedIndex)
			{
				SingletonMono<MatchProxy>.instance.MatchPlaySpeedIndex = speedIndex;
			}
			float matchPlaySpeed = SingletonMono<MatchSceneManager>.instance.GetMatchPlaySpeed();
			if (SingletonMono<MatchWork>.instance.playeMode == MatchWork.PlayMode.Edit)
			{
				matchPlaySpeed = 1f;
			}
			SingletonMono<JuegoSceneManager>.instance.speedPlayback = matchPlaySpeed;
			SingletonMono<JuegoSceneManager>.instance.eventSpeedPlayback = matchPlaySpeed;
		}

		/// <summary>
		/// Disables the skip button first, so further clicks don't request the skip again.
		/// </summary>
		private void OnClickSkip(object param)
		{
			this.SetSkipButtonEnabled(false);
			SingletonMono<MatchSceneManager>.instance.ForceSkipJuegoScene();
		}

		/// <summary>
		/// Gives each camera a LightDisablerOnRender via TryAddComponent and sets the light on it;
		/// a null array does nothing.
		/// </summary>
		private void DisableLightForCameras(UnityEngine.Light light, UnityEngine.Camera[] cameras)
		{
			if (cameras == null)
			{
				return;
			}
			int num = cameras.Length;
			for (int i = 0; i < num; i++)
			{
				UnityEngine.Camera camera = cameras[i];
				LightDisablerOnRender lightDisablerOnRender = camera.gameObject.TryAddComponent<LightDisablerOnRender>();
				lightDisablerOnRender.SetLight(light);
			}
		}

		/// <summary>
		/// Stores a copy of the chosen deck in EndMatchCopy, then sends the end-of-match request
		/// that matches the current match type, with the scores. Each request's completion callback
		/// returns to the previous screen. Only Pvp passes the penalty-kick scores, and a match
		/// type with no case here sends nothing and does not set isFinish.
		/// </summary>
		private void SendHttpData(int homeScore, int awayScore, int homePkScore = 0, int awayPkScore = 0)
		{
			MatchProxy instance = SingletonMono<MatchProxy>.instance;
			MatchProxy.ResumeMode resumeMode = MatchProxy.ResumeMode.ON;
			SingletonMono<MatchProxy>.instance.EndMatchCopy = SingletonMono<DeckProxy>.instance.CloneDecks(SingletonMono<DeckProxy>.instance.GetChosenLocalDeck(SingletonMono<MatchProxy>.instance.ChosenDeckId));
			switch (SingletonMono<MatchProxy>.instance.matchType)
			{
			case MatchProxy.MatchTypes.Exhibition:
				instance.EndExhibitionDivisionMatch(homeScore, awayScore, delegate(HttpCommand endCommand, object endResult)
				{
					this.BackToPreviousScreen();
				}, resumeMode, false);
				break;
			case MatchProxy.MatchTypes.QuestLeague:
				instance.EndOfficialDivisionMatch(homeScore, awayScore, delegate(HttpCommand endCommand, object endResult)
				{
					this.BackToPreviousScreen();
				}, resumeMode, false);
				break;
			case MatchProxy.MatchTypes.Friendly:
				instance.EndFriendlyDivisionMatch(homeScore, awayScore, delegate(HttpCommand endCommand, object endResult)
				{
					this.BackToPreviousScreen();
				}, resumeMode, false);
				break;
			case MatchProxy.MatchTypes.Special:
				instance.EndSpecialDivisionMatch(homeScore, awayScore, delegate(HttpCommand endCommand, object endResult)
				{
					this.BackToPreviousScreen();
				}, resumeMode, false);
				break;
			case MatchProxy.MatchTypes.Pvp:
				instance.EndPvpLeagueMatch(homeScore, awayScore, homePkScore, awayPkScore, delegate(HttpCommand endCommand, object endResult)
				{
					this.BackToPreviousScreen();
				}, MatchProxy.ResumeMode.ON, false);
				break;
			case MatchProxy.MatchTypes.Divergence:
				instance.EndDivergenceMatch(homeScore, awayScore, delegate(HttpCommand endCommand, object endResult)
				{
					this.BackToPreviousScreen();
				}, resumeMode, false);
				break;
			case MatchProxy.MatchTypes.Adventure:
				instance.EndAdventureMatch(homeScore, awayScore, delegate(HttpCommand endCommand, object endResult)
				{
					this.BackToPreviousScreen();
				}, resumeMode, false);
				break;
			}
		}

		/// <summary>
		/// Sets the background camera to clear to a solid colour and the UI camera to clear
		/// nothing, then marks the match finished.
		/// </summary>
		private void BackToPreviousScreen()
		{
			UIManager instance = SingletonMono<UIManager>.instance;
            instance.bgCamera.cachedCamera.clearFlags = CameraClearFlags.SolidColor;
            instance.uiCamera.cachedCamera.clearFlags = CameraClearFlags.Nothing;
			this.isFinish = true;
		}

		/// <summary>
		/// Reads the home and away scores first. A previous scene value of 0 skips the server
		/// report and finishes at once; otherwise the scores go to SendHttpData with zero penalty
		/// scores. Either way, the UI camera is re-enabled and the BGM fades over 1 second.
		/// </summary>
		public void FinishMatch()
		{
			MatchSceneManager instance = SingletonMono<MatchSceneManager>.instance;
			int score = instance.GetScore(MatchDef.Side.Home);
			int score2 = instance.GetScore(MatchDef.Side.Away);

			if (SingletonMono<SceneManager>.instance.GetPrevSceneName() == 0)
			{
				this.BackToPreviousScreen();
			}
			else
			{
				this.SendHttpData(score, score2, 0, 0);
			}
			UnityEngine.Camera component = SingletonMono<UIManager>.instance.uiCamera.gameObject.GetComponent<UnityEngine.Camera>();
			component.enabled = true;
			SingletonMono<SoundManager>.instance.FadeOutBgm(1f);
		}

		public void DispPlayTime(float totalPlayTime, string sceneName, float scenePlayTime)
		{
		}

		/// <summary>
		/// The ability button is optional: without a ButtonAbility child nothing happens, otherwise
		/// the button is wired to OnClickAbility and hidden.
		/// </summary>
		private void InitAbilityButton()
		{
			UnityEngine.GameObject nowSceneUI = SingletonMono<SceneManager>.instance.GetNowSceneUI();
			UnityEngine.Transform transform = nowSceneUI.transform.FindChild("ButtonAbility");
			if (transform != null)
			{
				transform.gameObject.GetOrCreate<SimpleSpriteButton>(new SimpleButtonBase.buttonCallBack(this.OnClickAbility), null);
				transform.gameObject.SetActive(false);
			}
		}

		private void OnClickAbility(object param)
		{
			if (this.interactiveAvility == null)
			{
				this.interactiveAvility = InteractiveAvility.Create(base.gameObject);
			}
		}
	}
}
