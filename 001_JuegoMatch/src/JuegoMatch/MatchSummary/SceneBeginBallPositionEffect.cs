namespace JuegoMatch.MatchSummary
{
using UnityEngine;

/// <summary>
/// サマリーシーン開始時のボール位置を指し示すエフェクト.
/// </summary>
public class SceneBeginBallPositionEffect : MonoBehaviour
{
	/// <summary>
	/// ステップ.
	/// </summary>
	private enum Step
	{
		Init,
		Animation,
		Finish
	}

	/// <summary>
	/// エフェクトアニメーションの名前.
	/// </summary>
	private const string AnimationStateRingEffect = "RingEffect";

	/// <summary>
	/// 演出用アニメーション.
	/// </summary>
	[SerializeField]
	private Animator m_Animator = null;

	/// <summary>
	/// アニメーション終了時のコールバック.
	/// </summary>
	private System.Action m_CompleteCallback;
	
	/// <summary>
	/// ステップ.
	/// </summary>
	private Step m_Step = Step.Init;

	/// <summary>
	/// インスタンス生成.
	/// </summary>
	/// <param name="parent">The parent.</param>
	public static SceneBeginBallPositionEffect Create(GameObject parent)
	{
		var prefab = Torravan.BundleResource.Load<GameObject>("Init/MatchBundles/MatchSummary/Prefabs/Field/SceneBeginBallPositionEffect.prefab");

		// The prefab's local transform is copied after reparenting, so the effect keeps its
		// authored offset under the parent.
		var go = Object.Instantiate(prefab) as GameObject;
		go.transform.SetParent(parent.transform);
		go.transform.localPosition = prefab.transform.localPosition;
		go.transform.localRotation = prefab.transform.localRotation;
		go.transform.localScale = prefab.transform.localScale;

		var effect = go.GetComponent<SceneBeginBallPositionEffect>();
		effect.Init();
		return effect;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Init()
	{
	}

	/// <summary>
	/// コンポーネントをセットする.
	/// </summary>
	private void Reset()
	{
		var tran = transform;
		m_Animator = tran.GetComponent<Animator>();
	}

	/// <summary>
	/// アニメーションを再生します.
	/// </summary>
	/// <param name="ball">Ball.</param>
	/// <param name="callback">Callback.</param>
	public void PlayAnimation(Transform ball, System.Action callback)
	{
		// ボールの位置に移動させる.
		transform.position = ball.position;
		m_CompleteCallback = callback;

		m_Step = Step.Animation;
		// The speed is set before Play so the first frame already runs at the playback speed.
		ChangeAnimatorSpeed();
		// Playback restarts from normalized time 0 on layer 0.
		m_Animator.Play(AnimationStateRingEffect, 0, 0f);
	}

	/// <summary>
	/// アニメーションが終了したか.
	/// </summary>
	/// <returns><c>true</c>, if finished animation, <c>false</c> otherwise.</returns>
	/// <param name="animator">Animator.</param>
	/// <param name="stateName">State name.</param>
	private bool IsFinishedAnimation(Animator animator, string stateName)
	{
		var current = animator.GetCurrentAnimatorStateInfo(0);

		// 今の状態が再生すべき状態で正規化時間が1.0以上であればアニメーション終了.
		return (1.0f <= current.normalizedTime) && current.IsName(stateName);
	}

	/// <summary>
	/// アニメ―ション終了時のコールバック.
	/// </summary>
	private void OnFinishedAnimation()
	{
		if (null != m_CompleteCallback)
		{
			// The callback runs before the object is destroyed.
			m_CompleteCallback();
		}

		// オブジェクト破棄.
		Object.Destroy(gameObject);
	}

	/// <summary>
	/// アニメーターの進行速度を変更.
	/// </summary>
	private void ChangeAnimatorSpeed()
	{
		var scaleSpeed = Torravan.SingletonMono<JuegoSceneManager>.instance.speedPlayback;
		m_Animator.speed = scaleSpeed;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		switch (m_Step)
		{
			case Step.Init:
				break;

			case Step.Animation:
				// The speed is reapplied each frame so changes to playback speed take effect
				// mid-animation.
				ChangeAnimatorSpeed();

				if (IsFinishedAnimation(m_Animator, AnimationStateRingEffect))
				{
					// The step stays at Animation, but Destroy removes the object at the end of
					// the frame.
					OnFinishedAnimation();
				}
				break;

			case Step.Finish:
				break;
		}
	}
}
}
