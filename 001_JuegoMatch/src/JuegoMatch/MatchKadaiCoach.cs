/*
 * Drives a pooled overlay that shows a kadai either dropping or completing, using a coach image, a
 * kadai plate and, for drops, an ability-get widget. Create spawns the object and initialises it.
 * ShowDrop or ShowCompletion waits for the given delay, then Show resets the timers and starts the
 * step machine that Update advances. After an ignore window, a tap or a timeout calls Hide when
 * auto-hide is on. A normal Hide asks each child to animate out, and Update waits until the image
 * and plate have deactivated before running OnFinishAnimation and the full-complete callback; a
 * forced Hide skips both the wait and that callback.
 */
using System;
using System.Collections;
using Torravan;
using FOX3api;
using UnityEngine;

namespace JuegoMatch
{
	public class MatchKadaiCoach : GameBehaviour, ISpawnable
	{
		/// <summary>
		/// Steps advance Init, WaitTapIgnore, WaitTapDetection, WaitFinish, Finished; a forced Hide
		/// jumps straight to Finished, and a later Show restarts at WaitTapIgnore.
		/// </summary>
		private enum Step
		{
			Init,                           // 初期化中
			WaitTapIgnore,                  // タップ無視待ち
			WaitTapDetection,               // タップ検出待ち
			WaitFinish,                     // フィニッシュ待ち
			Finished,                       // 完了
		};

		/// <summary>
		/// Used as the time PreRender keeps the contents active before switching them off again.
		/// </summary>
		private const float DropCompleteAnimationMinTime			= 1.0f;						// ドロップアニメーション完了の最低時間
		/// <summary>
		/// Passed to Show as the detection window, so at playback speed 1 an auto-hiding display
		/// closes itself about 5 seconds after its 1 second ignore window ends.
		/// </summary>
		private const float DropCompleteAnimationMaxTime			= 5.0f;						// ドロップアニメーション完了の最大時間
		private const float ProgressAnimationTime					= 2.5f;						// 進捗を表すアニメーション時間

		#region Field
		/**************************************************
		 * SerializeField
		 **************************************************/
		[SerializeField]
		private Transform			m_Contents;						// コンテンツの配置場所
		[SerializeField]
		private UIWidget			m_Anchor;						// アンカー配置
		[SerializeField]
		private Collider			m_Collider;						// コライダー
		[SerializeField]
		private Transform			m_KadaiManagerImageTransform;	// カイダーマネージャー画像
		[SerializeField]
		private Transform			m_KadaiPlateTransform;			// 課題プレート
		[SerializeField]
		private GameObject			m_WidgetAbilityGetPrefab;		// アビリティ獲得プレハブ

		/**
		 * フィールド
		 */
		private	bool					m_IsAutoHide				= true;		// 自動で非表示にするかのフラグ
		private MatchKadaiCoachImage	m_KadaiManagerImage			= null;		// カイダーマネージャー画像
		private MatchKadaiPlate			m_KadaiPlate				= null;		// 課題プレート
		private WidgetAbilityGet		m_WidgetAbilityGet			= null;		// アビリティ獲得
		private float					m_PlaybackSpeed				= 0f;		// 再生速度
		private float					m_TapIgnoreTime				= 0f;		// タップを無視する時間[秒]
		private float					m_TapIgnoreTimer			= 0f;		// タップを無視する用のタイマー
		private float					m_TapDetectionTime			= 0f;		// タップを検出する時間[秒]
		private float					m_TapDetectionTimer			= 0f;		// タップを検出する用のタイマー
		private Action					m_BeginHideCallback			= null;		// 非表示を開始するコールバック
		private Action					m_FullCompleteCallback		= null;		// 全てが完了したコールバック
		/// <summary>
		/// Starts at Init, where Update does nothing and Hide returns early.
		/// </summary>
		private MatchKadaiCoach.Step	m_Step						= default (MatchKadaiCoach.Step);
		#endregion

		#region ISpawnable interface implement
		void ISpawnable.Despawn()
		{
			SpawnPoolUtility.DespawnUI("MainUIPool", m_transform);
		}
		#endregion

		#region Public method
		/// <summary>
		/// 生成する
		/// </summary>
		public static MatchKadaiCoach Create(GameObject parent)
		{
			// Each call spawns from the pool and runs Init, which creates the image and plate
			// wrappers and adds a new ability-get child.
			var resource = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneJuegoMatch/KadaiCoach/MatchKadaiCoach.prefab");
			var transform = SpawnPoolUtility.SpawnUI("MainUIPool", resource, parent.transform);
			var instance = transform.GetComponent<MatchKadaiCoach>();
			instance.Init();

			return instance;
		}

		/// <summary>
		/// カイダーマネージャードロップ表示開始
		/// </summary>
		public void ShowDrop(int kadaiId, Transform effectTo, bool isMatch, float delay, Action effectCallback, Action appearancedCallback, bool isAutoHide, Action beginHideCallback, Action fullCompleteCallback)
		{
			// The coroutine runs on this component, so it stops if the object is deactivated or
			// despawned before the delay ends.
			StartCoroutine(ShowDropCoroutine(kadaiId, effectTo, isMatch, delay, effectCallback, appearancedCallback, isAutoHide, beginHideCallback, fullCompleteCallback));
		}

		/// <summary>
		/// カイダーマネージャー完了表示開始
		/// </summary>
		public void ShowCompletion(int kadaiId, KadaiItem.ShowType showType, Transform effectFrom, bool isMatch, float delay, Action appearancedCallback, bool isAutoHide, Action beginHideCallback, Action fullCompleteCallback)
		{
			StartCoroutine(ShowCompletionCoroutine(kadaiId, showType, effectFrom, isMatch, delay, appearancedCallback, isAutoHide, beginHideCallback, fullCompleteCallback));
		}

		/// <summary>
		/// 非表示を開始する
		/// </summary>
		public void Hide(bool isForce)
		{
			// Hide has no effect before the first Show and after finishing, so a repeated forced
			// hide or a hide on a fresh instance does nothing.
			if (m_Step == Step.Init || m_Step == Step.Finished)
			{
				return;
			}

			// A normal hide moves to WaitFinish so Update can wait for the children's reverse
			// tweens; a forced one goes to Finished because the children switch off within this
			// call.
			m_Step = (isForce) ? Step.Finished : Step.WaitFinish;

			// 表示物に通達
			m_KadaiManagerImage.Hide(isForce);
			m_KadaiPlate.Hide(isForce);

			// ShowDropCoroutine activates the ability widget and ShowCompletionCoroutine does not,
			// so completion displays normally skip this branch.
			if (m_WidgetAbilityGet.gameObject.activeInHierarchy)
			{
				if (!isForce)
				{
					// アニメーションを再生する
					m_WidgetAbilityGet.PlayOutAnimation(m_PlaybackSpeed);
				}
				else
				{
					// アニメーションを再生せず即座に非表示する
					m_WidgetAbilityGet.Hide(true);
				}
			}

			// 非表示が開始されたコールバック
			if (!isForce && m_BeginHideCallback != null)
			{
				// Runs for normal hides whether they come from a tap, a timeout or an outside
				// call.
				m_BeginHideCallback();
			}

			if (isForce)
			{
				// A forced hide finishes here in the same call, and passing true keeps
				// OnFinishAnimation from calling the full-complete callback.
				OnFinishAnimation(isForce);
			}
		}
		#endregion

		#region Private method
		private void Init()
		{
			// Anchors the widget to the UI camera before any contents are shown.
			NGUIUtil.SetAnchor(m_Anchor, SingletonMono<UIManager>.instance.uiCamera.transform);

			// The collider stays disabled except between Show and OnFinishAnimation.
			m_Collider.enabled = false;
			m_PlaybackSpeed = 1.0f;

			// カイダーマネージャー画像
			m_KadaiManagerImage = MatchKadaiCoachImage.Create(m_KadaiManagerImageTransform.gameObject);

			// 課題プレート
			m_KadaiPlate = MatchKadaiPlate.Create(m_KadaiPlateTransform.gameObject);

			// アビリティ獲得
			var go = NGUITools.AddChild(gameObject, m_WidgetAbilityGetPrefab);
			m_WidgetAbilityGet = go.GetComponent<WidgetAbilityGet>();
			// The widget is kept inactive until a drop display plays its in animation.
			m_WidgetAbilityGet.gameObject.SetActive(false);

			// 非表示状態で初期化
			m_Contents.gameObject.SetActive(false);
		}

		private void Reset()
		{
		}

		/// <summary>
		/// プリレンダリング
		/// </summary>
		public void PreRender()
		{
			// Activates the contents and runs each child's PreRender, then a coroutine switches
			// the contents off after DropCompleteAnimationMinTime (1 second); m_Step is not
			// changed.
			m_Contents.gameObject.SetActive(true);
			m_KadaiManagerImage.PreRender();
			m_KadaiPlate.PreRender();
			m_WidgetAbilityGet.PreRender();

			StartCoroutine(WaitForPreRender((DropCompleteAnimationMinTime)));
		}
		private IEnumerator WaitForPreRender(float duration)
		{
			yield return  new WaitForSeconds(duration);
			m_Contents.gameObject.SetActive(false);
		}

		/// <summary>
		/// カイダーマネージャードロップ表示開始
		/// </summary>
		private IEnumerator ShowDropCoroutine(int kadaiId, Transform effectTo, bool isMatch, float delay, Action effectCallback, Action appearancedCallback, bool isAutoHide, Action beginHideCallback, Action fullCompleteCallback)
		{
			// Even with a delay of zero, the display starts on a later frame, not within the
			// calling one.
			yield return new WaitForSeconds(delay);

			// 表示開始
			Show(1.0f, DropCompleteAnimationMaxTime, isAutoHide, beginHideCallback, fullCompleteCallback);

			// 各表示開始
			m_KadaiManagerImage.Show();
			// For drops, the coach's appearanced callback reaches the plate's drop icon as its
			// complete callback, and effectCallback is passed on to the effect that moves toward
			// effectTo.
			m_KadaiPlate.ShowDrop(kadaiId, effectTo, isMatch, effectCallback, appearancedCallback);
			MatchKadaiSoundPlayer.PlayDropSound();

			// Only the drop path plays the ability widget, at m_PlaybackSpeed, which Init sets to
			// 1.
			m_WidgetAbilityGet.PlayInAnimation(m_PlaybackSpeed);
		}

		/// <summary>
		/// カイダーマネージャー完了表示開始
		/// </summary>
		private IEnumerator ShowCompletionCoroutine(int kadaiId, KadaiItem.ShowType showType, Transform effectFrom, bool isMatch, float delay, Action appearancedCallback, bool isAutoHide, Action beginHideCallback, Action fullCompleteCallback)
		{
			yield return new WaitForSeconds(delay);

			// 表示開始
			Show(1.0f, DropCompleteAnimationMaxTime, isAutoHide, beginHideCallback, fullCompleteCallback);

			// 各表示開始
			m_KadaiManagerImage.Show();
			// Here appearancedCallback is passed on so that it fires after the trail effect from
			// effectFrom ends, not when the plate first appears.
			m_KadaiPlate.ShowCompletion(kadaiId, showType, effectFrom, isMatch, appearancedCallback);
			MatchKadaiSoundPlayer.PlayCompletionSound();
		}

		/// <summary>
		/// 表示開始
		/// </summary>
		private void Show(float ignoreTime, float detectionTime, bool isAutoHide, Action beginHideCallback, Action fullCompleteCallback)
		{
			// 変数初期化
			m_TapIgnoreTime = ignoreTime;
			m_TapDetectionTime = detectionTime;
			m_IsAutoHide = isAutoHide;
			m_BeginHideCallback = beginHideCallback;
			m_FullCompleteCallback = fullCompleteCallback;
			// The timers restart from zero on every Show, so a second Show during a running
			// display restarts both windows and replaces the stored callbacks.
			m_TapIgnoreTimer = 0.0f;
			m_TapDetectionTimer = 0.0f;

			// オブジェクトを有効化
			m_Contents.gameObject.SetActive(true);

			// タップ無視待ち開始
			m_Step = Step.WaitTapIgnore;
			m_Collider.enabled = true;
		}

		private void Update()
		{
			switch (m_Step)
			{
			case Step.Init:
				break;
			case Step.WaitTapIgnore:
				// With an ignore time of 1.0 at 60 frames per second and speed 1, the timer gains
				// about 0.0167 per frame, so the step changes after roughly 60 frames.
				if (!UpdateWaitTapIgnore())
				{
					m_Step = Step.WaitTapDetection;
				}
				break;
			// Without auto-hide this step lasts until an outside Hide call, and the detection
			// timer does not advance; with it, a press of mouse button 0 anywhere counts as a tap.
			case Step.WaitTapDetection:

				// 自動で非表示にする場合のみアニメーション
				if (m_IsAutoHide)
				{
					// 何かのタップorタイムオーバー
					if (Input.GetMouseButtonDown(0) || !UpdateWaitTapDetection())
					{
						// アニメーション開始
						Hide(false);
					}
				}

				break;
			// The image deactivates at the end of its reverse tween, and the plate deactivates in
			// its own Update once its status and description are off.
			case Step.WaitFinish:
				// 管理画像と課題プレート表示物が非表示になったら
				if (!m_KadaiManagerImage.gameObject.activeInHierarchy && !m_KadaiPlate.gameObject.activeInHierarchy)
				{
					// 終了処理
					m_Step = Step.Finished;
					OnFinishAnimation(false);
				}
				break;
			case Step.Finished:
				break;
			}
		}

		/// <summary>
		/// タップを無視する時間待ち中の更新
		/// </summary>
		/// <returns>継続するならtrue, タイムオーバーならfalse</returns>
		private bool UpdateWaitTapIgnore()
		{
			// Scaled by m_PlaybackSpeed, so a speed of 2 halves the real-time ignore window.
			m_TapIgnoreTimer += Time.deltaTime * m_PlaybackSpeed;
			return m_TapIgnoreTimer < m_TapIgnoreTime;
		}

		/// <summary>
		/// タップを検出する時間待ち中の更新
		/// </summary>
		/// <returns>継続するならtrue, タイムオーバーならfalse</returns>
		private bool UpdateWaitTapDetection()
		{
			// Returns false once the timer reaches m_TapDetectionTime, for example after 5.0
			// scaled seconds on the drop and completion paths.
			m_TapDetectionTimer += Time.deltaTime * m_PlaybackSpeed;
			return m_TapDetectionTimer < m_TapDetectionTime;
		}

		/// <summary>
		/// アニメーション完了時の処理
		/// </summary>
		private void OnFinishAnimation(bool isForce)
		{
			// The collider and contents are turned off for both forced and normal endings; only a
			// normal ending reports completion.
			m_Collider.enabled = false;
			m_Contents.gameObject.SetActive(false);
			if (!isForce && m_FullCompleteCallback != null)
			{
				m_FullCompleteCallback();
			}
		}
		#endregion
	}
}
