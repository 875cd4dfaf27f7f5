/*
 * Shows the status strip for a kadai: its item icon, its name, an ability-type icon and effects
 * for either a drop or a completion. Show fills these from the kadai config, turns on the Drop or
 * Complete sub-object and slides the strip in. When the slide ends, the tween's finish handler
 * fires the appearanced callback and starts the effect for that type. ShowDropIcon and
 * ShowCompletionTrailEffect create effects under m_DropAndCompletionEffect, and a forced Hide
 * destroys them.
 */
using UnityEngine;
using FOX3api;
using Torravan;
using System;

namespace JuegoMatch
{
	public class MatchKadaiStatus : GameBehaviour
	{
		[SerializeField]
		private TweenPosition					m_TweenPosition;				// ポジション変更
		[SerializeField]
		private Transform						m_KadaiItemBase;				// 課題アイテムベース
		[SerializeField]
		private TweenScale						m_KadaiItemTweenScale;			// スケール変更(課題アイテム用)
		[SerializeField]
		private Transform						m_DropAndCompletionEffect;		// ドロップ完了エフェクト
		[SerializeField]
		private UISprite						m_AbilityTypeIcon;				// 能力タイプアイコン
		[SerializeField]
		private Transform						m_Drop;							// ドロップ
		[SerializeField]
		private UILabel							m_DropKadaiName;				// ドロップ課題名
		[SerializeField]
		private GameObject						m_DropStartEffectPrefab;		// ドロップ開始エフェクトプレハブ
		[SerializeField]
		private Transform						m_Complete;						// 完了
		[SerializeField]
		private UILabel							m_CompleteKadaiName;			// 完了課題名
		[SerializeField]
		private Transform						m_LineEffect;					// ラインエフェクト
		[SerializeField]
		private UITweener[]						m_LineCompleteTweens;			// ライン完了トゥイーン

		/**
		 * フィールド
		 */
		private KadaiItem						m_KadaiItem					= default(KadaiItem);

		#region Public method
		/// <summary>
		/// 生成
		/// </summary>
		public static MatchKadaiStatus Create(GameObject go)
		{
			var instance = go.GetComponent<MatchKadaiStatus>();

			instance.Init();

			return instance;
		}
		#endregion

		#region Private method
		private void Init()
		{
			// 課題アイテム
			m_KadaiItem = KadaiItem.Create(m_KadaiItemBase.gameObject);
			m_KadaiItem.AdjustDepth(10);

			// アニメーションの開始値を初期化
			m_TweenPosition.ResetToBeginning();
			// The line tweens start disabled at their beginning values; ShowCompletionLineEffect
			// is what enables them.
			foreach (var tween in m_LineCompleteTweens)
			{
				tween.ResetToBeginning();
				tween.enabled = false;
			}
		}

		private void Reset()
		{
		}

		/// <summary>
		/// プリレンダリング
		/// </summary>
		public void PreRender()
		{
			// Each call creates new effect instances under m_DropAndCompletionEffect and
			// prerenders them.
			var dropStartEffect = MatchKadaiDropStartEffect.Create(m_DropAndCompletionEffect.gameObject, m_DropStartEffectPrefab); 
			dropStartEffect.PreRender();

			var dropAndCompletionEffect = MatchKadaiDropAndCompletionEffect.Create(m_DropAndCompletionEffect.gameObject); 
			dropAndCompletionEffect.PreRender();
		}

		/// <summary>
		/// 表示
		/// </summary>
		public void Show(int kadaiId, MatchKadaiProgressTypes type, KadaiItem.ShowType showType, Action appearancedCallback)
		{
			gameObject.SetActive(true);

			var kadai = SingletonMono<KadaiProxy>.instance.GetConfigKadaiItemById(kadaiId);

			var isDrop = false;
			var isComplete = false;

			switch (type)
			{
				case MatchKadaiProgressTypes.Drop:
				{
					// For drops, when the slide-in ends, the appearanced callback runs first and
					// then a new drop start effect plays.
					m_TweenPosition.SetOnFinished(delegate()
					{
						if (appearancedCallback != null)
						{
							appearancedCallback();
						}
						var dropStartEffect = MatchKadaiDropStartEffect.Create(m_DropAndCompletionEffect.gameObject, m_DropStartEffectPrefab); 
						dropStartEffect.PlayAnimation();
					});
					isDrop = true;
					m_DropKadaiName.text = kadai.name;
					break;
				}
				case MatchKadaiProgressTypes.Complete:
				{
					// For completions, the line effect appears after the appearanced callback,
					// which MatchKadaiPlate uses to start the trail effect.
					m_TweenPosition.SetOnFinished(delegate()
					{
						if (appearancedCallback != null)
						{
							appearancedCallback();
						}

						ShowCompletionLineEffect();
					});
					isComplete = true;
					m_CompleteKadaiName.text = kadai.name;

					// 再利用の関係上、アニメーションが完了するまでは非表示状態から開始
					m_LineEffect.gameObject.SetActive(false);
					break;
				}
				default:
				{
					// Any other type asserts, yet still runs the shared setup below with both
					// sub-objects turned off.
					DebugUtils.Assert(false, "Unknown type: " + type, DebugUtils.Hockey.SEND_ALWAYS);
					break;
				}
			}

			// The same KadaiItem is reused for every show, so it is given the new kadai and show
			// type each time.
			m_KadaiItem.SetKadai(kadai);
			m_KadaiItem.SetupShow(showType, true);

			m_Drop.gameObject.SetActive(isDrop);
			m_Complete.gameObject.SetActive(isComplete);
			m_AbilityTypeIcon.spriteName = AbilityTypeSprite.ToSpriteName(kadai.category);
			// Starts the slide-in; the finish handler set above fires when it completes.
			m_TweenPosition.PlayForward();
		}

		/// <summary>
		/// ドロップアイコンを表示
		/// </summary>
		public void ShowDropIcon(Transform to, bool isMatch, Action effectCallback, Action completeCallback)
		{
			// The drop effect is created only when the item's scale-in finishes, so a forced Hide
			// that clears this handler before then prevents it.
			m_KadaiItemTweenScale.SetOnFinished(delegate()
			{
				var dropAndCompletionEffect = MatchKadaiDropAndCompletionEffect.Create(m_DropAndCompletionEffect.gameObject);
				dropAndCompletionEffect.PlayDropAnimation(to, isMatch, effectCallback, completeCallback); 
			});
			// Restarting from the beginning replays the scale-in even if a previous drop left it
			// at its end.
			m_KadaiItemTweenScale.ResetToBeginning();
			m_KadaiItemTweenScale.PlayForward();
		}

		/// <summary>
		/// 完了アイコンを表示
		/// </summary>
		public void ShowCompletionIcon()
		{
			// Uses the tween's target scale so the completion icon matches the size a drop reaches
			// at the end of its scale-in.
			m_KadaiItemBase.localScale = m_KadaiItemTweenScale.to;
			m_KadaiItemBase.gameObject.SetActive(true);
		}

		/// <summary>
		/// 完了のライン演出を表示
		/// </summary>
		private void ShowCompletionLineEffect()
		{
			m_LineEffect.gameObject.SetActive(true);
			// Each tween restarts from its beginning, so repeated completions replay the lines.
			foreach (var tween in m_LineCompleteTweens)
			{
				tween.ResetToBeginning();
				tween.enabled = true;
			}
		}

		/// <summary>
		/// 完了の軌跡演出を表示
		/// </summary>
		public void ShowCompletionTrailEffect(Transform from, bool isMatch, Action completeCallback)
		{
			var dropAndCompletionEffect = MatchKadaiDropAndCompletionEffect.Create(m_DropAndCompletionEffect.gameObject);
			dropAndCompletionEffect.PlayCompletionAnimation(from, isMatch, delegate() {
				// 消える前に達成表示をする
				m_KadaiItem.AchievedIcon();
	
				// 終了通知
				if (completeCallback != null)
				{
					completeCallback();
				}
			}); 
		}

		/// <summary>
		/// 非表示
		/// </summary>
		public void Hide(bool isForce)
		{
			if (!isForce)
			{
				m_TweenPosition.SetOnFinished(delegate()
				{
					gameObject.SetActive(false);
				});
				m_TweenPosition.PlayReverse();
			}
			else
			{
				// A forced hide clears the pending scale handler, removes all spawned effects and
				// snaps the strip back before deactivating it.
				m_KadaiItemTweenScale.onFinished.Clear();
				m_DropAndCompletionEffect.DestroyAllChildren();
				m_TweenPosition.ResetToBeginning();
				transform.localPosition = m_TweenPosition.from;
				gameObject.SetActive(false);
			}
		}
		#endregion
	}
}
