/*
 * Runs each scene through a per-frame step machine, with the scene's own work supplied by
 * overridable hooks. Update starts in Init (or ReInit after StartReInit) and waits for the
 * TransitionManager and SceneManager before calling the init hooks and starting the scene's BGM.
 * It then moves through FadeIn, UpdateScene, FadeOut and Finish, and parks in End. JumpScene and
 * ForceJumpScene set the next scene, which also selects the transition. StopSceneBGM and
 * PlaySceneBGM decide from scene-to-BGM labels whether music carries over between scenes.
 */
using System;
using UnityEngine;

/// <summary>
/// シーンの一番上
/// </summary>
namespace Torravan {
	/// <summary>
	/// Derived scenes override the hooks below; Awake from SingletonMono publishes the instance, so
	/// a derived Awake must call base.Awake.
	/// </summary>
	public class SceneTop<T> : SingletonMono<T> where T : Component
	{
		/// <summary>
		/// Update only moves forward through these values with step++, so their declared order is
		/// the scene's lifecycle order.
		/// </summary>
		private enum Step {
			Init,
			ReInit,
			FadeIn,
			UpdateScene,
			FadeOut,
			Finish,
			End,
		}

		/// <summary>
		/// Left unassigned, so it starts at Init, the first enum value.
		/// </summary>
		private SceneTop<T>.Step		            step;
		/// <summary>
		/// Set by ForceJumpScene during UpdateScene so the next Update ends the scene even when
		/// UpdateScene returns false; cleared once the transition starts.
		/// </summary>
		protected bool                              isForceFinish;
		protected bool								isFinish;		///< シーンを終了するかどうか(呼ばれるたびにリセットが必要)
        private SceneManager.SceneName _nextSceneName;
        protected bool				isBGMForceFadeOut;		///< BGM強制フェードアウト
        protected bool              isBGMNotStart;
		/// <summary>
		/// Makes the FadeIn step wait on IsFinishReInitScene instead of IsFinishInitScene.
		/// </summary>
		private bool                                isReInit;
        /// <summary>
        /// Each assignment also switches the transition type, so the transition is chosen before
        /// StartTransition runs.
        /// </summary>
        protected SceneManager.SceneName            nextSceneName {
            get { return _nextSceneName; }
            set {
                _nextSceneName = value;
                TransitionManager.instance.ChangeTransitionByScene(_nextSceneName);
            }
	    }
        private const float                         FADE_OUT_SCENE_TIME = 0.3f;

		public	SceneTop() : base() {}

        public override void Awake() {
            base.Awake();
        }

        public virtual void Start() {}

		/// <summary>
		/// Each frame runs the current step only; a step that is not ready breaks without advancing
		/// and is retried on the next frame.
		/// </summary>
		public virtual void Update()
		{
			switch( this.step ) {
			case Step.Init :
                ProfilerUtility.BeginSample("SceneTop::Update() Init");
                this.isReInit = false;
                // Init only proceeds once the transition is in its loop or finished and the scene
                // change is complete; until then the step stays at Init.
                if (TransitionManager.instance.GetTransitionStatus() == TransitionBase.Status.TransitionLoop
                    || TransitionManager.instance.GetTransitionStatus() == TransitionBase.Status.TransitionFinish) {
                        if (SceneManager.instance.IsFinishChangeScene()) {
                            EnvironmentLighting.SetLighting(EnvironmentLightingType.DEFAULT_LIGHTING);
                            this.InitScene();
                            this.FadeInScene();
                            this.PlaySceneBGM();
                            this.step = Step.FadeIn;
                        }
                }
                ProfilerUtility.EndSample();
				break;
            // Same gate as Init, but calls ReInitScene in place of InitScene.
            case Step.ReInit:
                ProfilerUtility.BeginSample("SceneTop::Update() ReInit");
                this.isReInit = true;
                if (TransitionManager.instance.GetTransitionStatus() == TransitionBase.Status.TransitionLoop
                    || TransitionManager.instance.GetTransitionStatus() == TransitionBase.Status.TransitionFinish)
                {
                        if (SceneManager.instance.IsFinishChangeScene()) {
                            EnvironmentLighting.SetLighting(EnvironmentLightingType.DEFAULT_LIGHTING);
                            this.ReInitScene();
                            this.FadeInScene();
                            this.PlaySceneBGM();
                            this.step = Step.FadeIn;
                        }
                }
                ProfilerUtility.EndSample();
                break;
			case Step.FadeIn :
                ProfilerUtility.BeginSample("SceneTop::Update() FadeIn");
                // FadeInScene runs every frame of this step, and it was already called once on
                // entry from Init or ReInit.
                this.FadeInScene();
                bool isFinishInit = (!this.isReInit && this.IsFinishInitScene()) || (this.isReInit && this.IsFinishReInitScene());
                if (isFinishInit) {
                    // Called on every frame after init finishes, until the transition itself
                    // reports TransitionFinish.
                    TransitionManager.instance.FinishInitScene();
                }
                if (isFinishInit
                    && TransitionManager.instance.GetTransitionStatus() == TransitionBase.Status.TransitionFinish)
                {
                    GlobalSceneTopCallbacks.EndTransition();

                    this.FinishedFadeInScene();
                    // Moves FadeIn to UpdateScene.
                    this.step++;
                }
                ProfilerUtility.EndSample();
				break;
			case Step.UpdateScene :
                ProfilerUtility.BeginSample("SceneTop::Update() UpdateScene");
                // UpdateScene is not called on the frame it returns true; the force flag ends the
                // scene whatever UpdateScene returns.
                if (this.UpdateScene() || this.isForceFinish) {
                    GlobalSceneTopCallbacks.StartTransition();

                    TransitionManager.instance.StartTransition();

                    // シーンのBGMを止める
                    this.StopSceneBGM();

					// Moves to FadeOut.
					this.step++;
                    this.isForceFinish = false;
                }
                ProfilerUtility.EndSample();
				break;
			case Step.FadeOut:
                ProfilerUtility.BeginSample("SceneTop::Update() FadeOut");
                // Waits for both the scene's cleanup and the transition reaching its loop state.
                if (this.IsFinishCleanupScene() && TransitionManager.instance.GetTransitionStatus() == TransitionBase.Status.TransitionLoop) {
                    this.step++;
                }    
                ProfilerUtility.EndSample();
				break;
			case Step.Finish :
                ProfilerUtility.BeginSample("SceneTop::Update() Finish");
                this.FinishScene();
                CheckOpenedPlayerDetail();
                // If FinishScene called StartReInit, the step is already ReInit and stays there,
                // so the scene restarts instead of ending.
                if (this.step != Step.ReInit)
                {
                    this.step = Step.End;
                }
                ProfilerUtility.EndSample();
				break;
            case Step.End:
                break;
			}
		}

        /// <summary>
        /// Clears isFinish and sends the next Update back through the ReInit step.
        /// </summary>
        public virtual void StartReInit()
        {
            this.isFinish = false;
            this.step = Step.ReInit;
        }

		// 再起動なし
		public virtual void ReInitScene()
		{
		}

        protected virtual bool IsFinishReInitScene() { return true; }
		// シーンの初期化
		protected virtual void InitScene() {}

		// シーンの初期化完了チェック
		protected virtual bool IsFinishInitScene() { return true; }

		// シーンの終了完了チェック
		protected virtual bool IsFinishCleanupScene() { return true; }

		// シーン開始時のカーテン開け
		protected virtual void FadeInScene() {}

		// シーン開始時のカーテン開け完了時
		protected virtual void FinishedFadeInScene() {}

		// シーンのupdate
		protected virtual bool UpdateScene() { return false; }

		// シーンの終了処理
		protected virtual void FinishScene() {}
		/// <summary>
		/// シーンのBGMを止める
		/// </summary>
		public void StopSceneBGM()
		{
            // Both singletons are needed to look up BGM labels; if either is missing, nothing is
            // stopped.
            if (SceneManager.instance == null)
            {
                return;
            }
            if (SoundProxy.instance == null)
            {
                return;
            }
			SoundLabel.BGMLabel sceneNameBGMLabel = SoundProxy.instance.GetSceneNameToBGMLabel (SceneManager.instance.GetNowSceneName ());
			SoundLabel.BGMLabel nextSceneNameBGMLabel = SoundProxy.instance.GetSceneNameToBGMLabel (this.nextSceneName);
			// The current music is kept when both scenes share a label or the next has none.
			// Example: current none and next BGM_A: fade out unless BGM_A's clip is already
			// playing. Current BGM_A and next BGM_B: fade out over 0.3 s.
			if (this.isBGMForceFadeOut) {
				SoundManager.instance.FadeOutBgm (FADE_OUT_SCENE_TIME);
			} else {
				if (sceneNameBGMLabel == nextSceneNameBGMLabel) {
				} else if (nextSceneNameBGMLabel == SoundLabel.BGMLabel.BGM_NONE) {
				} else if (sceneNameBGMLabel == SoundLabel.BGMLabel.BGM_NONE) {
                    if (SoundManager.instance.IsBgmPlaying(SoundLabel.GetBgmClipName(nextSceneNameBGMLabel)) == true) {
					} else {
						SoundManager.instance.FadeOutBgm (FADE_OUT_SCENE_TIME);
					}
				}
				else {
					SoundManager.instance.FadeOutBgm (FADE_OUT_SCENE_TIME);
				}
			}
		}

		/// <summary>
		/// シーンのBGMを流す
		/// </summary>
		public void PlaySceneBGM()
		{
            if (SceneManager.instance == null) {
                return;
            }
            if (SoundProxy.instance == null) {
                return;
            }
			// Labels are looked up before the isBGMNotStart check, so a missing sound setup still
			// returns early at the guards above.
			SoundLabel.BGMLabel prevSceneNameBGMLabel = SoundProxy.instance.GetSceneNameToBGMLabel (SceneManager.instance.GetPrevSceneName ());
			SoundLabel.BGMLabel nowSceneNameBGMLabel = SoundProxy.instance.GetSceneNameToBGMLabel (SceneManager.instance.GetNowSceneName ());

            // 再生しない
            if (isBGMNotStart) {
                return;
            }

			// Plays the now-scene label if it is not playing. If it is playing, PlayBgm is called
			// again only when the previous scene had a different label, e.g. previous BGM_A and
			// now BGM_B.
			var isPlaying = SoundManager.instance.IsBgmPlaying (nowSceneNameBGMLabel);
			if (isPlaying == false) {
				if (nowSceneNameBGMLabel != SoundLabel.BGMLabel.BGM_NONE) {
					SoundManager.instance.PlayBgm (nowSceneNameBGMLabel, false);
				}
			} else {
				if (prevSceneNameBGMLabel == nowSceneNameBGMLabel) {
				} else if (nowSceneNameBGMLabel == SoundLabel.BGMLabel.BGM_NONE) {
				} else {
					SoundManager.instance.PlayBgm (nowSceneNameBGMLabel, false);
				}
			}
		}

		/// <summary>
		/// Only records the request; the scene ends when UpdateScene returns true, which subclasses
		/// can base on isFinish.
		/// </summary>
		public void JumpScene(SceneManager.SceneName sceneName)
		{
			this.isFinish = true;
            nextSceneName = sceneName;
		}

		/// <summary>
		/// 強制遷移
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		public void ForceJumpScene(SceneManager.SceneName sceneName)
		{
            nextSceneName = sceneName;
			// ループ中は更新終了フラグを立てる
			if (this.step == Step.UpdateScene)
            {
				this.isForceFinish = true;
			}
			// ループ中でなければ開始
			else {
                TransitionManager.instance.StartTransition();

				// シーンのBGMを止める
				this.StopSceneBGM();
				// Skips straight to FadeOut, so Finish and FinishScene still run after cleanup.
				step = Step.FadeOut;
                ProfilerUtility.BeginSample("SceneTop::Update() UpdateScene");
			}
		}

        /// <summary>
        /// プレイヤー詳細画面をチェックして閉じる
        /// </summary>
        private void CheckOpenedPlayerDetail()
        {
            //ロード中に広場に飛ばされた時に、開いていたプレイヤー詳細を閉じる
            if (WidgetPlayerListDetail.IsActive())
            {
                // Runs in the Finish step after FinishScene, so the widget is destroyed before the
                // scene reaches End.
                UnityEngine.Object.Destroy(WidgetPlayerListDetail.CurrentWidget);
            }
        }
	}
}
