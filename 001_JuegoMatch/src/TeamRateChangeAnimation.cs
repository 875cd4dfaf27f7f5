/*
 * Plays a team-rating change effect. PlayOpenAnimation picks the up or down set of Animator states
 * depending on whether the new rating is higher, and Update polls the Animator every frame. When
 * the open state ends, a NumberChangingAnimation counts the after label from the old rating to the
 * new one while the loop state plays. When counting ends the close state plays, and once that
 * finishes the object destroys itself. The caller's callback runs only from the Animator event
 * OnAnimationEventCloseTrigger.
 */
using System;
using UnityEngine;
using Torravan;

/// <summary>
/// <para>アニメーションを更新する際に、NumberChangingAnimationクラスと組み合わせて使用して下さい。</para>
/// <para>アニメーションを作り変えた際は、「Init/AnimationData/FormationTop/TeamRateChange.prefab」を更新して下さい。</para>
/// <para>更新していない場合、実際のアプリに反映されません。</para>
/// </summary>
public class TeamRateChangeAnimation : MonoBehaviour
{
    /// <summary>
    /// Animator state names; they must match the states in the prefab's controller.
    /// </summary>
    private const string UpOpenAnimation = "TeamRateUp_Open";
    private const string UpLoopAnimation = "TeamRateUp_Loop";
    private const string UpCloseAnimation = "TeamRateUp_Close";
    private const string DownOpenAnimation = "TeamRateDown_Open";
    private const string DownLoopAnimation = "TeamRateDown_Loop";
    private const string DownCloseAnimation = "TeamRateDown_Close";

	// 1秒間に増減する数値
	[SerializeField] float m_RateAnimationPerSeconds;

	// アニメーターコンポーネント
	[SerializeField] Animator m_Animator;
	// TeamRatingの増減を伝えるラベル
	[SerializeField] UILabel m_ChangeLabel;
	// 現在の形成レート
	[SerializeField] UILabel m_BeforeRateLabel;
	// 変化後の形成レート
	[SerializeField] UILabel m_AfterRateLabel;

	// 現在の形成レート
	private int m_BeforeRate;
	// 変化後の形成レート
	private int m_AfterRate;
	// 再生中のアニメーション名
	private string m_PlayingStateName;
	// 閉じるトリガーを呼び出せる状態になった時の処理
	private Action m_OnCloseTriggerCallback;
	// 処理ステップ
	private Step m_Step;

	// レートが上がったか下がったか
	private bool m_IsUpAnimation = true;

	/// <summary>
	/// オープンアニメーションのインスタンスを生成します
	/// </summary>
	/// <returns>生成したインスタンス</returns>
	public static TeamRateChangeAnimation Create(GameObject parent)
	{
		GameObject animationData = BundleResource.Load<GameObject>("Init/AnimationData/FormationTop/TeamRateChange.prefab");
		GameObject animationObject = NGUITools.AddChild(parent, animationData);
		TeamRateChangeAnimation instance = animationObject.GetComponent<TeamRateChangeAnimation>();
		instance.Init();
		return instance;
	}

	private void Init()
	{
	}

	/// <summary>
	/// プロパティを初期化する為の処理
	/// </summary>
	private void Reset()
	{
		// Unity calls Reset in the editor when the component is added or reset, so these lookups
		// depend on the prefab's child names.
		Transform cacheTransform = transform;

		// 1秒間に増減する回数の初期化
		m_RateAnimationPerSeconds = 400.0f;

		// アニメーター変数の初期化
		m_Animator = cacheTransform.GetComponent<Animator>();

		// 説明変数の初期化
		m_ChangeLabel = cacheTransform.FindChild("Label_Title").GetComponent<UILabel>();

		// 現在のレートの初期化
		Transform presentRateTrans = cacheTransform.FindChild("PresentRate");
		m_BeforeRateLabel = presentRateTrans.FindChild("Label_Rate").GetComponent<UILabel>();

		// 変化後のレートの初期化
		Transform changeRateTrans = cacheTransform.FindChild("ChangeRate");
		m_AfterRateLabel = changeRateTrans.FindChild("Label_Rate").GetComponent<UILabel>();
	}

	/// <summary>
	/// オープンアニメーションを開始します
	/// </summary>
	/// <param name="onCloseTriggerCallback">閉じるトリガのコール処理</param>
	public void PlayOpenAnimation(int beforeRate, int afterRate, Action onCloseTriggerCallback)
	{
		m_BeforeRate = beforeRate;
		m_AfterRate  = afterRate;
		m_BeforeRateLabel.text = beforeRate.ToString();
		// The after label starts at the old value; the counting animation later moves it to
		// afterRate.
		m_AfterRateLabel.text  = beforeRate.ToString();

		m_OnCloseTriggerCallback = onCloseTriggerCallback;
		Step currentStep = Step.OpenAnimation;

		// Equal ratings take the down branch.
		if (beforeRate < afterRate)
		{
			m_IsUpAnimation = true;
			m_ChangeLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey ("Formation.TeamRating.Up");
			PlayAnimation(UpOpenAnimation, currentStep);
		}
		else
		{
			m_IsUpAnimation = false;
			m_ChangeLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey ("Formation.TeamRating.Down");
			PlayAnimation(DownOpenAnimation, currentStep);
		}
	}

	/// <summary>
	/// ループアニメーションを開始します
	/// </summary>
	private void PlayLoopAnimation()
	{
		Step currentStep = Step.LoopAnimation;

		if (m_IsUpAnimation)
		{
			PlayAnimation(UpLoopAnimation, currentStep);
		}
		else
		{
			PlayAnimation(DownLoopAnimation, currentStep);
		}
	}

	/// <summary>
	/// クローズアニメーションを開始します
	/// </summary>
	private void PlayCloseAnimation()
	{
		Step currentStep = Step.CloseAnimation;

		if (m_IsUpAnimation)
		{
			PlayAnimation(UpCloseAnimation, currentStep);
		}
		else
		{
			PlayAnimation(DownCloseAnimation, currentStep);
		}
	}

	private void PlayAnimation(string stateName, Step step)
	{
		m_Step = step;
		m_PlayingStateName = stateName;
		// Restarts the state from normalized time 0 on layer 0.
		m_Animator.Play(stateName, 0, 0.0f);
	}

	// 指定されたAniamatorのアニメーションが終了しているかを調べます
	private bool IsFinishedAnimation(Animator animator, string stateName)
	{
		// 指定されたアニメーションの進行具合を取得
		AnimatorStateInfo animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
		// normalizedTime reaches 1 at the end of the first play-through. The name check keeps a
		// previous state's finished time from counting right after Play.
		return (1.0f <= animatorStateInfo.normalizedTime) && animatorStateInfo.IsName(stateName);
	}

	/// <summary>
	/// 'Close Trigger'と呼ばれるAnimatorのイベント
	/// </summary>
	private void OnAnimationEventCloseTrigger()
	{
		if (m_OnCloseTriggerCallback != null)
		{
			m_OnCloseTriggerCallback();
		}
	}

	/// <summary>
	/// アニメーションを非表示にする
	/// </summary>
	private void Hide()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// m_Step changes only through PlayAnimation, so the open branch runs once and moves straight
	/// on to LoopAnimation. Example at 400 per second: counting from 75 to 79 takes about 0.01 s.
	/// </summary>
	private void Update()
	{
		switch (m_Step)
		{
		case Step.Init:
			break;

		case Step.OpenAnimation:
			if (IsFinishedAnimation(m_Animator, m_PlayingStateName))
			{
				NumberChangingAnimation updateRateAnimation = NumberChangingAnimation.Create(m_AfterRateLabel.gameObject);
				updateRateAnimation.RunAnimationWithPerSeconds(m_RateAnimationPerSeconds, m_BeforeRate, m_AfterRate, () => 
				{
					PlayCloseAnimation();
				});

				PlayLoopAnimation();
			}
			break;

		case Step.LoopAnimation:
			break;

		case Step.CloseAnimation:
			if (IsFinishedAnimation(m_Animator, m_PlayingStateName))
			{
				Hide();
			}
			break;

		case Step.Finish:
			break;
		}
	}

	/// <summary>
	/// Init is the default value of m_Step, so Update does nothing until PlayOpenAnimation is
	/// called.
	/// </summary>
	private enum Step
	{
		Init, OpenAnimation, LoopAnimation, CloseAnimation, Finish
	}

}
